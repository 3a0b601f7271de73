/*
 * Turns a dragged NGUI product thumbnail into a text command for the scene manager. Start builds a
 * SignalSends with one receiver, the OnDragDrop action of the object named "Manager". At drag
 * start the description pop-up is closed. On release, the drop is dropped if a hovered NGUI
 * element left Database.nguiEventIntercept set. Otherwise the image data is read from the product
 * controller named by parentID, and a "command=...;key=value" string is built by a Put method
 * chosen from the view mode and image type, then sent with that controller as the source.
 */
using UnityEngine;
using System.Collections;

public class NGUIDargController : UIDragDropItem {
    public SignalSends sendManager;
    public string parentID;

    private HomeTypeCore.ImageData ida;
    private MonoBehaviour source;
    private NGUIDescribeController dc;
    private string comm = string.Empty;

    void Start()
    {
        // Any sendManager set in the inspector is replaced here, so commands go only to the object
        // named Manager with action OnDragDrop.
        sendManager = new SignalSends();
        sendManager.receives = new ReceiverItem[1];
        sendManager.receives[0] = new ReceiverItem();
        sendManager.receives[0].receiver = GameObject.Find("Manager");
        sendManager.receives[0].action = "OnDragDrop";

        dc = transform.root.GetComponent<NGUIDescribeController>();
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        // The describe controller is read again from the current root, and its pop-up is closed so
        // it does not stay open while dragging.
        dc = transform.root.GetComponent<NGUIDescribeController>();
        Debug.Log("?????????????" + dc);

        if (dc != null)
        {
            dc.Stop();
        }
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        // A release over nothing, or over an object whose layer name lacks "NGUI", clears the flag
        // that NGUIEventMask.OnHover sets. Only a drop onto an NGUI layer while hovering a mask
        // keeps the drop off the scene.
        if (surface == null) {
            Database.nguiEventIntercept = false;
        } else {
            string name = LayerMask.LayerToName(surface.gameObject.layer);

            if (name.IndexOf("NGUI") < 0) {
                Database.nguiEventIntercept = false;
            }
        }
        if (!Database.nguiEventIntercept)
        {
            // source and ida are refreshed on every drop, because each Put method and the later
            // SendSigna read these fields.
            source = GameObject.Find(parentID).GetComponent<NGUIProductUIController>();
            ida = (source as NGUIProductUIController).ida;
            Debug.Log(parentID + "," + source);
            Debug.Log("IDAIDAIDA......" + ida);

            // Scene drop case: for example, a surface on layer "Default" gives IndexOf("NGUI") ==
            // -1, so OnMouseUp builds and sends the command.
            if (surface != null && sendManager != null && ! string.IsNullOrEmpty(parentID) && LayerMask.LayerToName(surface.layer).IndexOf("NGUI") == -1 )
            {
                OnMouseUp();
            }           
            else if (surface == null && ida.type == HomeTypeCore.ImageDataType.BackgroundSkin)
            {
                // Only a background skin reacts to a drop on empty space (a null surface), and it
                // does so by changing the cubemap.
                string curComm = PutBackgroundSkin();

                if (curComm != string.Empty && sendManager != null)
                {
                    sendManager.SendSigna(source, curComm);
                }
            } 
        }
        // The dragged copy is destroyed at the end of every release, whether or not a command was
        // sent.
        NGUITools.Destroy(gameObject);
    }

    /// <summary>
    /// In AloneView every image type goes through PutMaterial. In other modes the type picks the
    /// builder, and a type not listed in the switch leaves comm empty, so nothing is sent. comm is
    /// cleared first so an earlier command is not sent again.
    /// </summary>
    private void OnMouseUp()
    {
        if (ida == null) { return; }
        comm = string.Empty;

        if (Database.state.curViewMode == ViewModeName.AloneView) {
            comm = PutMaterial();
        } else {
            #region 放置类型方法
            switch (ida.type)
            {
                case HomeTypeCore.ImageDataType.ModelObject:
                    comm = PutModelObject();
                    break;
                case HomeTypeCore.ImageDataType.FixedMterial:
                    comm = PutFixedMaterial();
                    break;
                case HomeTypeCore.ImageDataType.GroupModel:
                    comm = PutGroupModels();
                    break;
                case HomeTypeCore.ImageDataType.Window:
                    comm = PutWindow();
                    break;
                case HomeTypeCore.ImageDataType.Door:
                    comm = PutDoor();
                    break;
            }
            #endregion
        }
        
        Debug.Log(comm);
        if (comm != string.Empty && sendManager != null)
        {
            sendManager.SendSigna(source, comm);
        }
    }

    private string PutModelObject() {
        string str = string.Empty;

        if (ida.modelURL.IndexOf("http://") >= 0)
        {
            str = "command=LoadObject;mid=" + ida.modelId + ";productId=" + ida.productId + ";url=" + ida.modelURL + ";createTime=" + ida.createTime + ";title=" + ida.title + 
                ";update=" + ida.update + ";posFlag=" + ida.posFlag + ";type=" + ida.type + ";modelFlag=" + ida.modelFlag;
            if (Database.selectedObjects.Count > 0 && Input.GetKey(KeyCode.T)) {
                str += ";replace=true";
            }
        }
        else
        {            
            str = "command=LoadObject;mid=" + ida.modelId + ";productId=" + ida.productId + ";url=" + ida.modelURL + ";createTime=" + ida.createTime +
                ";title=" + ida.title + ";posFlag=" + ida.posFlag + ";type=" + ida.type + ";modelFlag=" + ida.modelFlag;
        }

        return str;
    }

    private string PutMaterial() {
        string str = string.Empty;

        if (ida.modelURL.IndexOf("http://") >= 0)
        {
            // Without a selected object that has at least one material there is nothing to
            // replace, so nothing is sent.
            if (Database.selectedObjects.Count == 0 || Database.selectedObjects[0].matList.Count == 0) { return str; }
            string maturlName = Database.selectedObjects[0].matList[0].name;
            str = "command=ReplaceMaterial;maturl=" + ida.modelURL + ";maturlName=" + maturlName + ";";
        } else {
            str = "command=LoadObject;mid=abcde-12345;url=http://assets.example/upload/unity3d/demo/model3dfile/" + ida.modelURL;
        }
        
        return str;
    }

    //替换可见墙体材质
    private string PutFixedMaterial()
    {
        string str = string.Empty;
        // This reads matURL rather than modelURL, and keys the wall material by modelId.
        str = "command=ReplaceFixedMaterial;maturl=" + ida.matURL + ";mid=" + ida.modelId;
        return str;
    }

    private string PutGroupModels()
    {
        // An inline groupString is sent at once as BatchLoad. Otherwise a groupUrl is fetched, and
        // LoadGroupUrl sends the command itself later. The empty return makes OnMouseUp send
        // nothing now.
        if (ida.groupString != null && ida.groupString != string.Empty) {
            return "command=BatchLoad;" + ida.groupString;
        } else if (ida.groupUrl != null) {
            // The coroutine runs on source, not on this component, so it keeps running after this
            // GameObject is destroyed at the end of OnDragDropRelease.
            source.StartCoroutine(LoadGroupUrl(ida.groupUrl));
        }
        return string.Empty;
    }

    //从图库放置纸窗
    private string PutWindow()
    {
        // Windows reuse the door command, and the trailing type key is what tells a Window from a
        // Door.
        return PutDoor();
    }

    //根据html页面参数封装成模型
    private string PutDoor()
    {
        string str = string.Empty;
        // size joins width, height and rise with commas. For example, 90, 210 and 0 give
        // "size=90,210,0". animType is always REVOLVE and objLayer is always Building.
        str = "command=PutDoor;url=" + ida.modelURL + ";createTime=" + ida.createTime + ";mid=" + ida.modelId + ";size=" + ida.modelWidth + "," + ida.modelHeight + "," + ida.modelRise;
        str += ";animType=" + HomeTypeCore.FurnitureAnimType.REVOLVE + ";objLayer=" + HomeTypeCore.LayerName.Building;
        str += ";dirction=" + ida.dirction.ToString();
        str += ";holeType=" + ida.holeType.ToString();
        str += ";iconMatResource=" + ida.iconMatResource;
        str += ";type=" + ida.type;

        return str;
    }

    /// <summary>
    /// Sent with the product controller as source, as the dragged copy is destroyed after the drop,
    /// and only when the download had no error.
    /// </summary>
    IEnumerator LoadGroupUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null && sendManager != null)
        {
            // The downloaded body is sent in the same "command=BatchLoad;..." form as an inline
            // groupString.
            sendManager.SendSigna(source, "command=BatchLoad;" + www.text);
        }
        www = null;
    }

    void OnPress()
    {
        Debug.Log("Press");
    }

    void OnClick()
    {
        Debug.Log("Click");
        // Clicking refreshes source and ida, then asks the pop-up to open. The pop-up only appears
        // after openDelay inside dc.Open.
        source = GameObject.Find(parentID).GetComponent<NGUIProductUIController>();
        ida = (source as NGUIProductUIController).ida;

        Debug.Log(transform.parent.name + "==Hover==");
        if (dc != null && ida != null)
        {
            StartCoroutine(dc.Open(ida, transform.position));
        }
    }

    void OnHover(bool isOver)             
    {
        // Any hover change, in or out, asks the pop-up to close. Stop clears isEnable, so an Open
        // still waiting out its delay will not show the panel.
        if (dc != null) {
            dc.Stop();
        }
    }

    private string PutBackgroundSkin()
    {
        // productId, not modelId, is what goes into mid here.
        string str = "command=ChangeCubemap;mid=" + ida.productId + ";url=" + ida.modelURL;

        return str;
    }
}
