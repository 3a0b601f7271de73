/*
 * Polls the server for pending render results. Update starts a round when ids are pending, no
 * round is running, and more than interval seconds have passed since the last round ended. It
 * sends one request per id. Each GetComplete removes a finished id and counts num down. When num
 * reaches zero, Report stamps lasttime and allows the next round.
 */
using UnityEngine;
using HomeTypeCore;
using System.Collections.Generic;

public class NGUIDetectRenderResult : MonoBehaviour
{
    private JSonManager jsonManager;
    private NGUICommUIController commController;    
    private float lasttime;
    /// <summary>
    /// Seconds between rounds. lasttime starts at 0, so the first round begins once Time.time
    /// passes 300.
    /// </summary>
    private float interval = 300f;
    private bool doing;
    private int num;
    // Use this for initialization
	void Awake () {
        jsonManager = transform.FindChild("DetectRender").GetComponent<JSonManager>();
        commController = FindObjectOfType<NGUICommUIController>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Database.userInfo.curRenderIDs != null && Database.userInfo.curRenderIDs.Count > 0 && Time.time - lasttime > interval && !doing)
        {
            doing = true;
            num = Database.userInfo.curRenderIDs.Count;
            Debug.Log("Stat");
            foreach (string id in Database.userInfo.curRenderIDs) {
                StartDetect(id);
            }
        }       
	}

    //调用web接口，获取创意图的渲染结果
    private void StartDetect(string id)
    {
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingImage);        
        form.AddField("renderingId", id);
        // The id is passed as the request parameter, and GetComplete reads it back as
        // jsonManager.param to know which id to remove.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete", id));
    }

    private void GetComplete() {
        if (jsonManager.jsonData!=null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // flag is true when the server returned at least one image for this id.
            bool flag = jsonManager.jsonData["imageList"].Count > 0;
            if (jsonManager.param != null) {
                Database.userInfo.curRenderIDs.Remove(jsonManager.param as string);

                Database.isNewRenderResult = flag;
                commController.showResult = flag;
            }
            Debug.Log("Count============ " + jsonManager.jsonData["imageList"].Count);
            Debug.Log(jsonManager.param); 
        }

        // A failed or unsuccessful response still counts down num, so the round can end and
        // polling resumes after the interval.
        num--;
        Report();
    }

    private void Report() {
        if (num == 0) {
            lasttime = Time.time;
            doing = false;
        }
    }	
}
