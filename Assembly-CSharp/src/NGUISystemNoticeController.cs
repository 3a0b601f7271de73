/*
 * Shows a paged list of system notices fetched from the server. OnEnable requests the current page
 * through the base list maker; GetComplete parses the reply, sets the page counters and builds one
 * item per notice. Ids stored in the local T_Proclamation table mark notices as already read, so
 * unread ones get the new-notice icon. Clicking a link records the notice as read, advances the
 * latest read time in PlayerPrefs and opens the URL.
 */
using System;
using System.Collections.Generic;
using HomeTypeCore;
using Mono.Data.Sqlite;
using UnityEngine;

public class NGUISystemNoticeController : NGUIListMaker
{
    private List<ImageData> list;
    public bool noResult = false;

    string contentPrefeb = "UI_ProclamationItem";
    string newNotice = "公告_";
    string oldNotice = "公告";

    void OnEnable()
    {
        ConditionSearch(pageController.curPage, null);
    }

    void ConditionSearch(int page, params string[] list)
    {
        ClearContainer();
        pageController.ClearPageCodeObj();
        // The loading indicator shown here is hidden again in GetComplete and in OnDisable.
        Database.commLoading.OnChange(1, " ");
        WWWForm from = new WWWForm();
        from.AddField("tradeId", Database.tradeId_queryClientMessageList);
        from.AddField("currPage", page);
        ConditionSearchForm(from);
    }

    public override void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // ParseProclamationList also writes the total page count and the current page into
            // pageController.
            list = (List<ImageData>)JSonManager.ParseProclamationList(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            CreateList();
        }
        // noResult is true when no notices are held after the reply, for example on an empty page.
        noResult = (list == null || list.Count == 0) ? true : false;
    }

    void CreateList()
    {
        if (list == null)
            return;

        // Column 0 of each stored row is the notice id, which is matched against productId below.
        SqliteDataReader reader = Database.sqlite.db.ReadFullTable("T_Proclamation");
        List<string> ids = new List<string>();
        while (reader.Read())
        {
            ids.Add(reader.GetString(0));
        }

        foreach (ImageData data in list)
        {
            GameObject content = NGUITools.AddChild(listContainer, Resources.Load(contentPrefeb) as GameObject);
            UILabel titleLabel = content.transform.FindChild("Title").GetComponent<UILabel>();
            UILabel timeLabel = content.transform.FindChild("Time").GetComponent<UILabel>();
            UILabel IDLabel = content.transform.FindChild("Id").GetComponent<UILabel>();
            UIButton button = content.GetComponent<UIButton>();
            UISprite sprite = content.transform.FindChild("Icon").GetComponent<UISprite>();

            if (!ids.Contains(data.productId))
            {
                sprite.spriteName = newNotice;
            }

            // Wrapping the title in a url tag lets OnOpenURL find the link from the click
            // position.
            titleLabel.text = "[url=" + data.gotoURL + "]" + data.title + "[/url]";
            timeLabel.text = data.createTime;
            IDLabel.text = data.productId;
            EventDelegate ed = new EventDelegate(this, "OnOpenURL");
            EventDelegate.Parameter parm = new EventDelegate.Parameter();
            parm.obj = content;
            ed.parameters = new EventDelegate.Parameter[] { parm };
            button.onClick.Add(ed);
        }
        listContainer.GetComponent<UIGrid>().Reposition();
    }

    public void OnOpenURL(object obj)
    {
        UILabel titleLabel = (obj as GameObject).transform.FindChild("Title").GetComponent<UILabel>();
        // A click that misses the link text yields an empty url, and then nothing happens.
        string url = titleLabel.GetUrlAtPosition(UICamera.lastHit.point);
        UILabel timeLabel = (obj as GameObject).transform.FindChild("Time").GetComponent<UILabel>();
        UILabel IDLabel = (obj as GameObject).transform.FindChild("Id").GetComponent<UILabel>();
        if (!string.IsNullOrEmpty(url))
        {
            //设置查看公告时间
            string oldRead = PlayerPrefs.GetString("readProclamationTime");
            // The stored read time only moves forward: it is replaced when none is stored or when
            // this notice's time is later, so opening an older notice keeps the newer stored time.
            bool replace = false;
            if (string.IsNullOrEmpty(oldRead))
            {
                replace = true;
            }
            else if (Convert.ToDateTime(oldRead) < Convert.ToDateTime(timeLabel.text))
            {
                replace = true;
            }

            if (replace)
            {
                PlayerPrefs.SetString("readProclamationTime", timeLabel.text);
            }
            // Storing the id makes CreateList show this notice as read next time; the row holds
            // the id, the clicked word, 1 and the time.
            Database.sqlite.db.ReplacetInto("T_Proclamation",
              new string[] { IDLabel.text, titleLabel.GetWordAtPosition(UICamera.lastHit.point), "1", timeLabel.text });
            UISprite sprite = (obj as GameObject).transform.FindChild("Icon").GetComponent<UISprite>();
            sprite.spriteName = oldNotice;
            Application.OpenURL(url);
        }
    }

    void OnDestroy()
    {
        Debug.Log("OnDestroy()");
    }

    void OnDisable()
    {
        Debug.Log("OnDisable()");
        this.StopAllCoroutines();
        ClearContainer();
        pageController.ClearPageCodeObj();
        Database.commLoading.OnChange(1, string.Empty);
        // This runs after the list is cleared, so the assets of the destroyed items can be
        // released.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
