/*
 * A test component that, five seconds after start, replaces the sibling UIPopupList's items with
 * three fixed strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestPopupList : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Change());
    }

    IEnumerator Change()
    {
        yield return new WaitForSeconds(5);
        UIPopupList popuplist = GetComponent<UIPopupList>();
        List<string> item = new List<string>() { "a", "bbbbbbb", "c" };
        popuplist.RefreshContent(item);
    }
}
