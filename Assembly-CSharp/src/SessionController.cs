/*
 * Sends login and follow-up form POSTs with Unity's WWW class and reports each outcome through an
 * OnNetResult callback. Login posts tradeId, userName and password. On a reply starting with '{',
 * it stores the rest of the text and the jsessionid segment of the Set-Cookie header in the nested
 * Game object. NormalRequest and NormalRequest__ send that object's table as request headers, so a
 * login must set the cookie before they carry a session. All three are coroutines and only wait
 * for the response when run through StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using LitJson;

public class SessionController : MonoBehaviour 
{
    /// <summary>
    /// Receives a ReturnCode plus either a message or the raw response text.
    /// </summary>
    public delegate void OnNetResult(ReturnCode code, string result);
	
	private string errmsg;
	
    public enum ReturnCode
    {
        Failed = -1,
        Error = 0,
        OK = 1
    }

    class Game
    {
        public string name;
        /// <summary>
        /// Passed directly as the request header table. Cookie is the only key this class sets.
        /// </summary>
        Hashtable session_ident = new Hashtable();

        public void ClearSessionCookie()
        {
            // Sets the value to null rather than removing the key, so SessionCookieIsSet reads
            // false.
            session_ident["Cookie"] = null;
        }
        public void SetSessionCookie(string s)
        {
            session_ident["Cookie"] = s;
        }
        public Hashtable SessionCookie
        {
            get
            {
                return session_ident;
            }
        }
        public string GetSessionCookie()
        {
            return session_ident["Cookie"] as string;
        }
        public bool SessionCookieIsSet
        {
            get
            {
                return session_ident["Cookie"] != null;
            }
        }
    }

    Game gameInstance = new Game();

    /// <summary>
    /// 登录
    /// </summary>
    public IEnumerator Login(OnNetResult callback, string nm, string pw,string tradeId ,string url)
    {
        WWWForm form = new WWWForm();
        form.AddField("tradeId", tradeId);
        form.AddField("userName", nm);
        form.AddField("password", pw);

        WWW www = new WWW(url, form);
        yield return www;
        
        // A transport error or an empty body counts as Failed. The empty-body check also keeps the
        // text[0] reads below from throwing.
        if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))     // 加载不成功
        {
			errmsg = "Network communication error.1";
            if (callback != null)
                callback(ReturnCode.Failed, errmsg);
        }
        else
        {
			Debug.Log(www.text[0] == '{');
			
            errmsg = "Network communication error.2";
            if (www.text[0] == '{')
            {
                try
                {
                    // The stored name is the body minus its first character.
                    gameInstance.name = www.text.Substring(1);
                    gameInstance.ClearSessionCookie();
                    if (www.responseHeaders.ContainsKey("SET-COOKIE")) 
                    {
                        char[] splitter = { ';' };
                        string[] session = www.responseHeaders["SET-COOKIE"].Split(splitter);

                        foreach (string s in session)
                        {
                            if (string.IsNullOrEmpty(s))
                                continue;
                            // The header is split on ';', and the first segment whose first ten
                            // characters read jsessionid in any case is stored whole. For example,
                            // "JSESSIONID=abc" is kept as is.
                            if (s.Length >= 10 && "jsessionid" == s.Substring(0, 10).ToLower())
                            {
                                gameInstance.SetSessionCookie(s);
                                break;
                            }
                        }
                    } 
                }
                catch
                {
					// An exception while parsing reports Failed here, and the outcome checks below
					// still run afterwards.
					if (callback != null)
						callback(ReturnCode.Failed, "Network communication error.3");
					
                }
            }


			if (callback != null)
			{
                Debug.Log("@@@" +  gameInstance.SessionCookieIsSet);
                // '{' with a cookie set is OK. A reply starting with '0', or any reply without a
                // cookie, is Error, with the text after the first character as the message; "0Bad
                // password" gives Error with "Bad password". The last branch runs only when a
                // cookie from an earlier login is still set and the reply starts with neither '{'
                // nor '0'.
                if (www.text[0] == '{' && gameInstance.SessionCookieIsSet)
                {
                    callback(ReturnCode.OK, "Login ok");
                }
                else if (www.text[0] == '0' || !gameInstance.SessionCookieIsSet)
                {
                    errmsg = "Invalid login name or password.";
					
					if (www.text.Length > 1)
					{
						errmsg = www.text.Substring(1);
					}
					
					callback(ReturnCode.Error, errmsg);
                }
                else
                {
					errmsg = "Network communication error.4";
					
                    callback(ReturnCode.Failed, errmsg);
                }
            }
        }
        Debug.Log("?????" + www.text);
    }

    public IEnumerator NormalRequest(string url, OnNetResult callback, WWWForm form)
    {
        WWW www;
        // Only the form bytes are sent, with gameInstance's table as the request headers.
        www = new WWW(url, form.data, gameInstance.SessionCookie);
        yield return www;
        Debug.Log(www.text);
        if (callback != null)
        {
            // Any non-empty error is Failed. Otherwise the raw body is returned as OK, whatever it
            // contains.
            if (!string.IsNullOrEmpty(www.error))
                callback(ReturnCode.Failed, www.error);
            else
                callback(ReturnCode.OK, www.text);
        }
    }

    public IEnumerator NormalRequest__(string url, OnNetResult callback ,Dictionary<string ,string> p)
    {
        // Works like NormalRequest but builds the form from a dictionary. A null dictionary sends
        // an empty form.
        WWWForm form = new WWWForm();
        
        if (p != null)
        {
            foreach (KeyValuePair<string,string> kv in p)
            {
                form.AddField(kv.Key, kv.Value);   
            }
        }

        WWW www;
        www = new WWW(url, form.data, gameInstance.SessionCookie);
        yield return www;
        if (callback != null)
        {
            if (!string.IsNullOrEmpty(www.error))
                callback(ReturnCode.Failed, www.error);
            else
                callback(ReturnCode.OK, www.text);
        }
    }
}
