// The old (tk2d) drop-down list: Open shows the container with one item per entry; a picked entry goes to the receiver.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DorpListController : MonoBehaviour
{
    public GameObject container;
    // Copied once per entry; it carries a tk2dButton and a tk2dTextMesh.
    public GameObject itemPrefab;
    public float itemHeight = 20f;
    // Shows the picked entry on the closed list.
    public tk2dTextMesh selectedText;
    // Gets selectFunction(ListData) on a pick and dropFunction(container) on Open, so that it can
    // close its other lists.
    public GameObject receiver;
    public string selectFunction;
    public string dropFunction;
    // Set by ListBackgroundScript while the pointer is over the open list.
    public bool isOver;

    private List<ListData> datas = new List<ListData>();
    private List<GameObject> items = new List<GameObject>();
    private bool closeOnUp;

    public void CreateList(ListDataCollection collection)
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
        datas = collection.GetByPos(0, -1);
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject item = (GameObject)Instantiate(itemPrefab);
            item.name = i.ToString();
            item.transform.parent = container.transform;
            item.transform.localPosition = new Vector3(0, -itemHeight * i, 0);
            tk2dTextMesh text = item.GetComponentInChildren<tk2dTextMesh>();
            text.text = datas[i].content;
            text.ForceBuild();
            item.GetComponent<tk2dButton>().ButtonUpEvent += OnItemClick;
            items.Add(item);
        }
    }

    public void SelectChangeEvent(int index)
    {
        if (selectedText != null)
        {
            selectedText.text = datas[index].content;
            selectedText.ForceBuild();
        }
        Close();
        receiver.SendMessage(selectFunction, datas[index]);
    }

    private void OnItemClick(tk2dButton source)
    {
        SelectChangeEvent(int.Parse(source.name));
    }

    // Scene-wired to the list's own button.
    public void Open()
    {
        container.SetActive(true);
        if (!string.IsNullOrEmpty(dropFunction))
        {
            receiver.SendMessage(dropFunction, container);
        }
    }

    public void Close()
    {
        container.SetActive(false);
        isOver = false;
    }

    // A press that starts outside the open list closes it a frame after the release, so that a
    // release on an item or on the list's button is handled first.
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            closeOnUp = container.activeSelf && !isOver;
        }
        if (closeOnUp && Input.GetMouseButtonUp(0))
        {
            closeOnUp = false;
            StartCoroutine(CloseLater());
        }
    }

    private IEnumerator CloseLater()
    {
        yield return null;
        Close();
    }
}
