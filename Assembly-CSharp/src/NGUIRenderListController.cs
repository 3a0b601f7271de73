/*
 * Shows one page of the pending render list from the server. ConditionSearch clears the list and
 * requests a page; GetComplete parses the reply, adds one UI_RenderItem per entry with Title and
 * Time labels and three NGUIRenderButtonInfo buttons, and updates the page codes. A button click
 * stores what the viewer needs in static fields of NGUIRenderViewList or NGUIOggController and
 * switches the parent NGUICommUIController to Normal and then to the matching state. Page clicks
 * and the goto box request another page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIRenderListController : MonoBehaviour
{

    public GameObject listContainer;
    public GameObject pageContainer;

    string prefab = "UI_RenderItem";

    JSonManager jsonManager;
    List<RenderListInfo> list;

    NGUIPageCodeMaker pageController;

    /// <summary>
    /// Each name must be both a child object of the item prefab and a RenderButtonType member,
    /// since SetButton finds the child by it and Enum.Parse converts it.
    /// </summary>
    string[] buttons = { "Ogg", "Static", "Pano" };

    public bool noResult;

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        pageController = new NGUIPageCodeMaker(pageContainer, this, "OnPageClick", 3);
        pageController.useGoto = true;
        pageController.onGoto = "OnGoto";
    }

    void OnDisable()
    {
        StopAllCoroutines();

        ClearContainer();
        pageController.ClearPageCodeObj();

        list = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

    }

    void OnEnable()
    {
        // Requests pageController.curPage, so showing the list again returns to the page last
        // shown.
        ConditionSearch(pageController.curPage);

    }

    void ConditionSearch(int page, params string[] list)
    {
        ClearContainer();
        pageController.ClearPageCodeObj();
        noResult = false;
        Database.commLoading.OnChange(1, " ");
        WWWForm form = new WWWForm();
        form.AddField("tradeId", Database.tradeId_queryPendingRenderingList);//队列渲染列表
        form.AddField("currPage", page.ToString());
        // GetComplete is passed by name as the reply handler.
        StartCoroutine(jsonManager.SendRequest(Database.jsonURL, form, this, "GetComplete"));
    }

    void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            Debug.Log("OK");
            // Writes totalPage and curPage straight into pageController through the out
            // parameters.
            list = JSonManager.ParseRenderLists(jsonManager.jsonData, out pageController.totalPage, out pageController.curPage);
            ClearContainer();
            SetImage(list);
            pageController.SetPageCodes(pageController.totalPage, pageController.curPage);
            // noResult is true both for a failed reply and for an empty page.
            noResult = list.Count == 0;
        }
        else
        {
            noResult = true;
        }
    }

    void ClearContainer()
    {
        int count = listContainer.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            // Always destroys child 0, since DestroyImmediate removes it at once and the next
            // child moves to index 0.
            DestroyImmediate(listContainer.transform.GetChild(0).gameObject);
        }
    }

    public void SetImage(List<RenderListInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(listContainer, Resources.Load(prefab) as GameObject);

            SetButton(list[i], obj);

            Transform tf = obj.transform.FindChild("Title");
            tf.GetComponent<UILabel>().text = list[i].roomName;
            Transform tfTime = obj.transform.FindChild("Time");
            tfTime.GetComponent<UILabel>().text = list[i].addTime;
        }
        // Lays the new items out after all have been added.
        listContainer.GetComponent<UIGrid>().Reposition();

    }

    private void SetButton(RenderListInfo info, GameObject obj)
    {
        foreach (var item in buttons)
        {
            Transform tf = obj.transform.FindChild(item);
            // Start of the added component runs later, so the fields set below are in place when
            // it decides whether to show the button.
            NGUIRenderButtonInfo btninfo = tf.gameObject.AddComponent<NGUIRenderButtonInfo>();
            btninfo.info = info;
            btninfo.type = (RenderButtonType)Enum.Parse(typeof(RenderButtonType), item);
            btninfo.receiver = this;
            btninfo.callback = "OnButtonClick";
        }
    }

    public void OnButtonClick(GameObject obj)
    {
        NGUIRenderButtonInfo info = obj.GetComponent<NGUIRenderButtonInfo>();
        if (info != null)
        {
            Debug.Log(info.type);
            // RenderOgg is the default and covers the Ogg button, which sets only
            // NGUIOggController's fields.
            NGUICommUIController.UIState state = NGUICommUIController.UIState.RenderOgg;

            if (info.type == RenderButtonType.Static)
            {
                state = NGUICommUIController.UIState.RenderStatic;
                NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingImage;
                NGUIRenderViewList.renderingId = info.info.renderingId;
            }
            else if (info.type == RenderButtonType.Pano)
            {
                state = NGUICommUIController.UIState.RenderPano;
                NGUIRenderViewList.tradeId_query = Database.tradeId_queryPendingRenderingSolidImage;
                NGUIRenderViewList.renderingId = info.info.renderingId;
            }
            else
            {
                NGUIOggController.oggPath = info.info.videoOggUrl;
                NGUIOggController.oggLength = info.info.videoOggLenght;
            }
            NGUIRenderViewList.type = info.type;
            // Always passes through Normal before entering the chosen state.
            transform.parent.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
            transform.parent.GetComponent<NGUICommUIController>().SetState(state);
        }
    }

    public void OnPageClick(GameObject obj)
    {
        int page = int.Parse(obj.name);
        ConditionSearch(page);
    }

    public void OnGoto(GameObject obj)
    {
        UIInput input = obj.transform.FindChild("Page").GetComponent<UIInput>();
        if (!string.IsNullOrEmpty(input.value))
        {
            int page = int.Parse(input.value);
            // Pages outside 1 to totalPage are ignored; with 5 pages an entry of 7 requests
            // nothing.
            if (page > 0 && page <= pageController.totalPage)
            {
                ConditionSearch(page);
            }
        }
    }
}
