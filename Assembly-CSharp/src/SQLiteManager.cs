/*
 * Opens a SQLite database file by path through SqliteDBHelper and holds CREATE statements for four
 * tables, running only the T_Proclamation one at construction. Any exception there is logged and
 * swallowed, so db or tableDefinition may be left null.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using UnityEngine;
using AutoUpdate;

public class SQLiteManager {

    private bool _enabled = false;

    private SqliteConnection conn;

    public SqliteDBHelper db;
    
    private Dictionary<string, string> tableDefinition;
    
    public SQLiteManager( string database, string[] tables){
        try{
			string connectionString="";				
			
			// FailIfMissing=false lets the data source create the file when it does not exist.
			connectionString= "Data Source=" + database + ";" + "Pooling=true;"+"FailIfMissing=false";
		
            db = new SqliteDBHelper(connectionString);
            tableDefinition = new Dictionary<string, string>();            
      
            // Keys are the table names that callers use to look up each CREATE statement.
            tableDefinition.Add("T_MainUpgrade","CREATE TABLE T_MainUpgrade ( M_UID        VARCHAR( 100 )  UNIQUE,M_VersionTime DATETIME,M_CreateTime   DATETIME );");
            tableDefinition.Add("T_HelpUpgrade","CREATE TABLE T_HelpUpgrade ( H_UID        VARCHAR( 100 )  UNIQUE,H_VersionTime DATETIME,H_CreateTime   DATETIME );");
            tableDefinition.Add("T_UserInfo","CREATE TABLE T_UserInfo ( U_UID        VARCHAR( 100 )  UNIQUE,U_Login      VARCHAR( 20 )   UNIQUE,U_LoginTime DATETIME,U_CreateTime   DATETIME );");
            tableDefinition.Add("T_Proclamation","CREATE TABLE T_Proclamation ( P_UID        VARCHAR( 100 )  UNIQUE,P_Title    VARCHAR( 100 ),P_Read      INTEGER( 1 ), P_Time DATETIME );");
            
            db.ExecuteQuery(tableDefinition["T_Proclamation"]);  
            
        }
        catch(Exception ex){
            Debug.Log(ex.ToString());
        }      

    }
    

    public bool Enabled {
        get {
            return _enabled; 
        }
    }

    public SqliteDataReader InsertInto(string tableName,string[] values){
        // Each value is wrapped in double quotes and joined with commas, so {"a","b"} gives INSERT
        // INTO T VALUES ( "a", "b").
        string query="INSERT INTO "+tableName+" VALUES ( ";
        query+="\""+values[0]+"\"";
        for(int i=1;i<values.Length;i++){
            query+=", \""+values[i]+"\"";
        }
        query+=")";
		Debug.Log(query);
		return null;
    }

}
