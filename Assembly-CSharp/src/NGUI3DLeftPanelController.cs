/*
 * Drives the left-hand panel. A numbered tag toggle selects a big class on the sibling
 * NGUIClassShowController, and a type string switches between the product and material panels.
 * Material requests are forwarded to the NGUIMaterialsListController below this object. When that
 * controller is not yet among the active children, the title toggle is switched on and a coroutine
 * polls each frame until the controller appears, then replays the request. Awake must run before
 * any tag change, since it finds the class controller and resets lastTag.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUI3DLeftPanelController : MonoBehaviour
{
    public UIToggle switchTitle;

    public GameObject productPanel;
    public GameObject materialPanel;

    private TagType defaultTag = TagType.Furnishing;
    private JSonManager jsonManager;
    private NGUIClassShowController csController;
    private TagType lastTag;
    private TagType _currentTag;
    private string returnClassId;
    private int returnPage;
    private static Dictionary<string, int> hf;
    public string paneType = "Class";

    public NGUILoadingController commLoadingProduct;

    /// <summary>
    /// Assigning a tag that differs from lastTag stores it in both lastTag and _currentTag and
    /// pushes it to the class controller; assigning the same tag again does nothing.
    /// </summary>
    private TagType CurrentTag
    {
        get
        {
            return _currentTag;
        }
        set
        {
            if (lastTag != value)
            {
                lastTag = _currentTag = value;
                SetPopupList();
            }
        }
    }

    void Awake()
    {
        jsonManager = transform.root.GetComponent<JSonManager>();
        csController = GetComponent<NGUIClassShowController>();
        // Starting from TagType.Empty makes the first assignment of any other tag differ from
        // lastTag, so it reaches SetPopupList.
        lastTag = TagType.Empty;

        Database.commLoadingProduct = commLoadingProduct;
        Database.commLoadingProduct.OnChange(1, string.Empty);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        Debug.Log("???");
    }

    void SetPopupList()
    {
        Debug.Log(" SetPopupList SetPopupList SetPopupList SetPopupList");
        // The tag's enum value is passed on as the big-class number.
        csController.ChangeBigClass((int)_currentTag);
    }

    public void OnTagChange(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (toggle.value)
        {
            // Only the last character of the toggle's name is read as the tag number, e.g. a
            // toggle named Tab3 selects (TagType)3; a non-digit last character makes int.Parse
            // throw.
            int i = int.Parse(obj.name.Substring(obj.name.Length - 1, 1));
            CurrentTag = (TagType)i;
        }
    }

    public void OnOpenPanel(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();

        if (toggle.value)
        {
        }
    }

    public void SwitchClassAndMaterial(string type)
    {
        Debug.Log("==============>>>>SwitchClassAndMaterialSwitchClassAndMaterial" + type);
        paneType = type;

        // Any other type string only updates paneType and leaves both panels as they are.
        switch (type)
        {
            case "Class":
                NGUITools.SetActive(productPanel, true);
                NGUITools.SetActive(materialPanel, false);

                // The products list controller is looked up on the product panel's parent, not on
                // the panel itself.
                productPanel.transform.parent.GetComponent<NGUIProductsListController>().Refresh();
                break;

            case "Material":
                NGUITools.SetActive(productPanel, false);
                NGUITools.SetActive(materialPanel, true);

                break;
        }
    }

    /// <summary>
    /// 获取材料列表
    /// </summary>
    public void GetPartList(HomeTypeCore.SelectedObject sel)
    {
        // GetComponentInChildren finds only active components, so a result here means the material
        // list is showing and the request can go straight to it.
        NGUIMaterialsListController mc = GetComponentInChildren<NGUIMaterialsListController>();
        if (mc != null)
        {
            GetComponentInChildren<NGUIMaterialsListController>().GetPartList(sel);
        }
        else
        {
            Debug.Log("面板没打开");
            ForceOpenPanel(sel, string.Empty, "GetPartList");
        }
    }

    /// <summary>
    /// 根据被选中ui设定显示的mericals分类
    /// </summary>
    /// <param name="subName"></param>
    public void ChangeMaterialList(string subName)
    {
        NGUIMaterialsListController mc = GetComponentInChildren<NGUIMaterialsListController>();
        if (mc != null)
        {
            GetComponentInChildren<NGUIMaterialsListController>().ChangeMaterialList(subName, 1);
        }
        else
        {
            Debug.Log("面板没打开");
            ForceOpenPanel(null, subName, "ChangeMaterialList");
        }
    }

    private void ForceOpenPanel(HomeTypeCore.SelectedObject sel, string subName, string type)
    {
        // The request is not sent here; the coroutine below replays it once the material list
        // controller can be found.
        UIToggle t = transform.FindChild("TitleButton").GetComponent<UIToggle>();
        t.value = true;

        StartCoroutine(DelayGetPartList(sel, subName, type));
    }

    private System.Collections.IEnumerator DelayGetPartList(HomeTypeCore.SelectedObject sel, string subName, string type)
    {
        NGUIMaterialsListController mc = null;
        // Each pass waits one frame, and the loop keeps polling until the material list is active,
        // with no limit on the wait.
        while (mc == null)
        {
            mc = GetComponentInChildren<NGUIMaterialsListController>();
            yield return mc;
        }
        // type selects which of the two calls to replay; any other value ends the coroutine
        // without a call.
        if (type == "GetPartList")
        {
            mc.GetPartList(sel);
        }
        else if (type == "ChangeMaterialList")
        {
            mc.ChangeMaterialList(subName, 1);
        }
    }
}
