/*
 * Loads a scene description XML from a url and hands its model entries to LoadObjectController as
 * a batch load. A command dictionary enters through LOADSCENEXML, which optionally clears the
 * scene and then starts the LoadSceneXML coroutine. While the download runs, Update copies its
 * progress into Database.loadProgress. The shared xmlwww field goes back to null when the
 * coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadXMLController : MonoBehaviour
{
    //comm
    public SignalSends sendComm;
	
    LoadObjectController loadObjectController;
	LoadHomeTypeController loadHomeTypeController;
    private WWW xmlwww;

    void Update()
    {
        if (xmlwww != null)
            Database.loadProgress = xmlwww.progress;
    }

    void Awake()
    {        
        loadObjectController = (LoadObjectController)GameObject.FindObjectOfType(typeof(LoadObjectController));
		loadHomeTypeController = (LoadHomeTypeController)GameObject.FindObjectOfType(typeof(LoadHomeTypeController));
    }   

    public void LOADSCENEXML(object obj)
    {
        // Only this admin-less entry point sets the batch return text before delegating.
        Database.batchReturnInfo = "LoadObjects_Success_Batch=ok";
        LOADSCENEXML(obj, false);
    }

    public void LOADSCENEXML(object obj, bool admin)
    {
        if (!Utility.ActionPermit(admin, obj))
            return;

        Dictionary<string, List<string>> keyValue = obj as Dictionary<string, List<string>>;
        if (keyValue != null && keyValue.ContainsKey("url"))
        {
            Database.state.busy = true;
            Database.loadHint = "xml加载进度 ... ";
            // type=new clears the scene before loading; any other type adds to what is already
            // there.
            string type = keyValue.ContainsKey("type") ? keyValue["type"][0] : string.Empty;
            if (type == "new")
                loadObjectController.FastDeleteAll(admin); //clear scene         
            StartCoroutine(LoadSceneXML(keyValue["url"][0]));
        }
    }

    IEnumerator LoadSceneXML(string url)
    {
        xmlwww = new WWW(Utility.GetPath(url));
        yield return xmlwww;
        if (xmlwww.error == null)
        {
			string models = string.Empty;
			string homeType = string.Empty;
            Database.xmlManager.ParseSceneObjectsXML(xmlwww.text, out models, out homeType);
            // The error signal and clearing busy happen only when both models and homeType come
            // back empty.
            if(models !=string.Empty || homeType != string.Empty)
			{
				// The models text gets a command=BatchLoad; prefix, is reparsed into a command
				// dictionary and is loaded with admin set. busy is not cleared here on this path.
				if(models != string.Empty)
					loadObjectController.BATCHLOAD(HomeTypeCore.Utility.ParseKeyValueRegex("command=BatchLoad;" + models),true);
			}
			else
			{
                Debug.Log("xml Error!" + Utility.GetPath(url));
                sendComm.SendSigna(this,"XML_Error=" + url);
                Database.state.busy = false;	
			}         
        }
        else
        {
            Debug.Log("file URL Error!" + Utility.GetPath(url));
            sendComm.SendSigna(this,"File_URL_Error=" + url);
            Database.state.busy = false;	
        }
        xmlwww = null;
    }
}//class end
