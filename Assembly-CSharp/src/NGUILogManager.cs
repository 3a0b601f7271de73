/*
 * Appends error-level log messages to log.txt in the folder above the data path; each log type
 * name is also appended to Database.info.
 */
using UnityEngine;

public class NGUILogManager : MonoBehaviour
{
	private string path;
	
	void Awake ()
	{
		Application.RegisterLogCallback (OnLog);
		path = Application.dataPath + "/../log.txt";
	}
	
	private void OnLog (string logString, string stackTrace, LogType type)
	{
		Database.info += type.ToString ();
		if (type == LogType.Error) {
			SaveLog (logString, stackTrace, type);
		}
	}
	
	void OnDisable ()
	{
		// Unregisters the callback so that disabled instances stop receiving log messages.
		Application.RegisterLogCallback (null);
	}
	
	private void SaveLog (string logString, string stackTrace, LogType type)
	{
		System.IO.FileStream fs = new System.IO.FileStream (path, System.IO.FileMode.Append);
		System.IO.StreamWriter sw = new System.IO.StreamWriter (fs);
		// Each line is local time, type, message and stack trace joined by "::".
		sw.WriteLine (System.DateTime.Now.ToLocalTime ().ToString () + "::" + type.ToString () + "::" + logString + "::" + stackTrace);
		sw.Close ();
		fs.Close ();
	}
}
