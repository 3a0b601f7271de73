/*
 * Fills one row of a purchase list from bd, shows either a count or an area input to match the
 * item type, and loads the item's image in the background. Each toggle, count or area change
 * starts manager.Statistics on this component, so the manager can recompute totals from the
 * getters here. Delete passes the whole row GameObject to manager.DeleteItem. bd and manager must
 * be set before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIBuyItem : MonoBehaviour
{
    public BuyData bd;
    public NGUIBuyManager manager;

    private UIToggle selectToggle;
    private UIInput number;
    private UIInput area;
    private UILabel productId;

    // Use this for initialization
    void Start()
    {
        // With no data the labels stay unfilled, and the toggle, inputs and productId fields stay
        // unassigned.
        if (bd == null)
        {
            return;
        }

        UILabel brand = transform.FindChild("Brand").GetComponent<UILabel>();
        brand.text = bd.brand;

        UILabel pN = transform.FindChild("ProductName").GetComponent<UILabel>();
        pN.text = bd.productName;

        UILabel price = transform.FindChild("Price").GetComponent<UILabel>();
        // Price is shown with two decimals, e.g. 12.5 becomes "12.50".
        price.text = bd.price.ToString("f2");

        productId = transform.FindChild("ProductId").GetComponent<UILabel>();
        productId.text = bd.productId;

        number = transform.FindChild("Number").GetComponent<UIInput>();
        area = transform.FindChild("Area").GetComponent<UIInput>();

        Transform ln = transform.FindChild("LabelNumber");
        Transform la = transform.FindChild("LabelArea");

        Debug.LogError(bd.type);

        // Furniture is bought by count and fixed material by area; only the matching input is
        // shown and watched.
        if (bd.type == BuyData.ObjectType.Furniture)
        {
            NGUITools.SetActive(area.gameObject, false);
            NGUITools.SetActive(la.gameObject, false);
            NGUITools.SetActive(number.gameObject, true);
            NGUITools.SetActive(ln.gameObject, true);

            // A type that is neither Furniture nor FixMaterial gets no change handler, and both
            // inputs keep their prefab state.
            number.value = bd.number.ToString();
            EventDelegate ev = new EventDelegate(OnNumberChange);
            number.onChange.Add(ev);
        }
        else if (bd.type == BuyData.ObjectType.FixMaterial)
        {
            NGUITools.SetActive(area.gameObject, true);
            NGUITools.SetActive(la.gameObject, true);
            NGUITools.SetActive(number.gameObject, false);
            NGUITools.SetActive(ln.gameObject, false);

            area.value = bd.area.ToString("f2");
            EventDelegate ev = new EventDelegate(OnAreaChange);
            area.onChange.Add(ev);
        }

        selectToggle = transform.FindChild("Select").GetComponent<UIToggle>();
        // Every item starts selected, so new lists count all items in the totals.
        selectToggle.value = true;
        EventDelegate et = new EventDelegate(OnSelectChange);
        selectToggle.onChange.Add(et);

        UIButton del = transform.FindChild("Del").GetComponent<UIButton>();
        EventDelegate ed = new EventDelegate(OnDelete);
        del.onClick.Add(ed);

        StartCoroutine(LoadImage(bd.image));
    }

    private IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download leaves the prefab's texture in place.
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            UITexture texture = transform.FindChild("Texture").GetComponent<UITexture>();
            texture.mainTexture = tex;
        }
        www = null;
    }

    public bool GetSelect()
    {
        return selectToggle.value;
    }

    /// <summary>
    /// Rows that are not furniture report 0; text that does not parse, such as an empty box, also
    /// gives 0 instead of throwing.
    /// </summary>
    public int GetNumber()
    {
        if (bd.type == BuyData.ObjectType.Furniture)
        {
            int n;
            return int.TryParse(number.value, out n) ? n : 0;
        }
        return 0;
    }

    public float GetArea()
    {
        if (bd.type == BuyData.ObjectType.FixMaterial)
        {
            float a;
            // Same rule for area: 0 for other types or for text that does not parse.
            return float.TryParse(area.value, out a) ? a : 0;
        }
        return 0;
    }

    public string GetProductId()
    {
        // Reads the label, which Start set to bd.productId.
        return productId.text;
    }

    public float GetPrice()
    {
        return bd.price;
    }

    public void OnSelectChange()
    {
        // Because the coroutine runs on this component, destroying the row stops any statistics
        // pass it started.
        StartCoroutine(manager.Statistics());
    }

    public void OnNumberChange()
    {
        StartCoroutine(manager.Statistics());
    }

    public void OnAreaChange()
    {
        StartCoroutine(manager.Statistics());
    }

    public void OnDelete()
    {
        manager.DeleteItem(gameObject);
    }

    void OnDestroy()
    {
    }
}
