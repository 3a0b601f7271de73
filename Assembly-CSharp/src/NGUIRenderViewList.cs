/*
 * Requests one page of render results from the server and fills a grid with one entry per result.
 * Enabling the object calls ConditionSearch for the current page, which clears the old entries,
 * shows the loading indicator and posts a form built from the static tradeId_query and
 * renderingId. GetComplete hides the indicator and parses the reply with the parser chosen by the
 * static type. That parser also writes the total and current page into pageController, and the
 * parsed list then goes to SetImage.
 */
using UnityEngine;

public class NGUIRenderViewList : NGUIListMaker
{
    /* 参数 */
    public static string tradeId_query;
    public static string renderingId;
    /// <summary>
    /// Static, so every instance shares it; it is read when the reply arrives, so changing it
    /// between request and reply changes which parser runs.
    /// </summary>
    public static RenderButtonType type;
    public GameObject sample;
    public Texture2D uv;

    /* 变量 */
    private string prefab = "UI_RenderStitc";
    private System.Collections.Generic.List<RenderStaticListInfo> list;

    /// <summary>
    /// 重载准备给服务器发送请求
    /// </summary>
    private void OnEnable()
    {
        this.ConditionSearch(this.pageController.curPage);
    }

    /// <summary>
    /// 开始向服务器端发送请求
    /// </summary>
    /// <param name="page"></param>
    /// <param name="list"></param>
    private void ConditionSearch(int page, params string[] list)
    {
        this.ClearContainer();
        this.pageController.ClearPageCodeObj();
        // 加载中
        Database.commLoading.OnChange(1, " ");

        WWWForm form = new WWWForm();
        form.AddField("tradeId", NGUIRenderViewList.tradeId_query);
        form.AddField("currPage", page.ToString());
        form.AddField("renderingId", NGUIRenderViewList.renderingId);
        this.ConditionSearchForm(form);
    }

    /// <summary>
    /// 收到服务器消息响应
    /// </summary>
    public override void GetComplete()
    {
        Database.commLoading.OnChange(1, string.Empty);
        // Any other retCode, or no jsonData, leaves the grid empty, because ConditionSearch
        // already cleared it.
        if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
        {
            // A type that is neither Static nor Pano leaves list at its previous value, and
            // SetImage still runs.
            if (NGUIRenderViewList.type == RenderButtonType.Static) {
                this.list = JSonManager.ParseRenderStaticLists(jsonManager.jsonData,out pageController.totalPage,out pageController.curPage);
            }
            else if (NGUIRenderViewList.type == RenderButtonType.Pano) {
                this.list = JSonManager.ParseRenderPanoLists(jsonManager.jsonData,out pageController.totalPage,out pageController.curPage);
            }
            this.SetImage();
        }
    }

    /// <summary>
    /// 异步加载图片
    /// </summary>
    public void SetImage()
    {
        // Each result instantiates the prefab under listContainer and receives its info, the list
        // type, sample and uv; the grid is repositioned once, after all entries exist.
        foreach (RenderStaticListInfo info in this.list) {
            GameObject go = NGUITools.AddChild(this.listContainer, Resources.Load(this.prefab) as GameObject);
            NGUIStaticObjectImageController item = go.AddComponent<NGUIStaticObjectImageController>();
            item.ida = info;
            item.type = NGUIRenderViewList.type;
            item.sample = this.sample;
            item.uv = this.uv;
        }
        this.listContainer.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 返回至渲染浏览
    /// </summary>
    public void ReturnToList()
    {
        // The state passes through Normal before RenderBrowse is set.
        this.transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
        this.transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.RenderBrowse);
    }
}
