/*
 * Shows a right-click popup for a foot-line collider or a placed model and turns the user's choice
 * into command strings sent through sendComm. PopRightMenu picks the panel via GetType, remembers
 * the clicked object in currentObj, blocks events on the intercept-layer camera, moves the popup
 * onto the shield layer and places it at the mouse. The submit handlers build commands from
 * currentObj and close the popup through DelayClose, which calls OnClickTitle to restore both
 * camera masks. Tiling also subscribes to CommScript's ceiling tiling event, so the source model
 * is deleted once the batch load reports back.
 */
using UnityEngine;
using System.Collections;
using HomeTypeCore;
using System;

public class NGUIRightMenuController : MonoBehaviour
{
	/* 公开变量 */
	public UICamera uiCamera;
	public Camera camera;
	public GameObject panelCeiling;
	public GameObject panelWallHeight;
	public SignalSends sendComm;
	/// <summary>
	/// Foot height of the clicked wall multiplied by 100, as text, filled by PopRightMenu; for
	/// example 0.5 becomes "50".
	/// </summary>
	public string currentWallHeight;
	public enum PopType
	{
		Empty = 0,
		ModifyFootLineHeight,
		Ceiling,
	}

	/* 私有变量 */
	private PopType type;
	private GameObject currentObj;
	private UICamera otherUICamera;
	/// <summary>
	/// Set by GetType to match the panel it activates.
	/// </summary>
	public string windowTitle = string.Empty;
	/// <summary>
	/// 返回弹出菜单类型
	/// </summary>
	/// <param name="gameObject"></param>
	/// <returns></returns>
	public PopType GetType(Collider collider)
	{
		// A foot-line collider gives the wall-height menu, a placed model (a ceiling panel) the
		// tiling menu.
		PopType r = PopType.Empty;
		// 判断墙线
        if (collider.name.IndexOf("wall_footLine") >= 0)
        {
			r = PopType.ModifyFootLineHeight;
			windowTitle = "修改脚线高度";
			NGUITools.SetActive(this.panelCeiling, false);
			NGUITools.SetActive(this.panelWallHeight, true);
        }
		else {
			// A collider without a parent throws inside the try; the exception is logged and Empty
			// is returned, so PopRightMenu shows nothing.
			try {
                ObjectData data = collider.transform.parent.GetComponent<ObjectData>();
                if (data != null)
                {
					r = PopType.Ceiling;
					windowTitle = "平铺天花板";
					NGUITools.SetActive(this.panelCeiling, true);
					NGUITools.SetActive(this.panelWallHeight, false);
                }
			}
			catch (Exception exception) {
				Debug.Log(exception);
			}
		}
		return r;
	}

	void Start()
	{
        // Cached here, but PopRightMenu and OnClickTitle look the camera up again before using it.
        this.otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIEventIntercept.ToString()));
	}

	public void PopRightMenu(Vector3 mousePosition, Collider collider) {
		this.type = this.GetType(collider);
        if (this.type == PopType.Empty)
        {
            return;
        }
		// Every submit handler reads currentObj and its parent, so it must be set before the popup
		// is shown.
		this.currentObj = collider.gameObject;
        Model3D model = Utility.FindModel3DWithName(this.currentObj.transform.parent.name);
		if (model != null) {
		    this.currentWallHeight = (model.GetFootHeight(this.currentObj.name) * 100).ToString();
		}
		// 显示
		NGUITools.SetActive(this.gameObject, true);
		// 冻结NGUI摄像机事件
		this.otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIEventIntercept.ToString()));
		// A zero mask makes the intercept-layer camera ignore all layers until OnClickTitle
		// restores it.
		this.otherUICamera.eventReceiverMask = (LayerMask)0;

		// 调整位置
		this.SetPopLayer(this.gameObject);
		this.SetPosition(mousePosition);
	}

	/// <summary>
	/// 鼠标点击标题栏
	/// </summary>
	public void OnClickTitle()
    {
		NGUITools.SetActive(this.gameObject, false);

		this.otherUICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIEventIntercept.ToString()));
		// Undoes PopRightMenu and SetPopLayer: the intercept camera hears only its own layer
		// again, and uiCamera goes back from the shield layer to the NGUI layer.
		this.otherUICamera.eventReceiverMask = (LayerMask)(1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIEventIntercept.ToString()));
		this.uiCamera.eventReceiverMask = (LayerMask)(1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUI.ToString()));
		Database.nguiEventIntercept = false;
    }

	private void SetPosition(Vector3 mouse) {
        Vector3 position = mouse;
		UIWidget label = this.GetComponent<UIWidget>();
		Bounds bounds = label.CalculateBounds();
		float width = bounds.extents.x * 2;
		float height = bounds.extents.y * 2;
		// Screen y grows upwards, so a click closer to the bottom than one popup height lifts the
		// popup by that height. Likewise it moves left by its width when it would cross the right
		// edge; for example, width 200 at x 1000 on a 1024-wide screen gives x 800.
		if (mouse.y < height) {
			Debug.Log("下边超出");
			position.y += height;
		}
		if (Screen.width - mouse.x < width) {
			Debug.Log("右边超出");
			position.x -= width;
		}

		// The mouse z is kept, so it is the depth that ScreenToWorldPoint uses.
		Vector3 position2 = camera.ScreenToWorldPoint(position); 
		// 设置其坐标
		this.transform.position = position2;
	}

	/// <summary>
	/// 提交墙线设置
	/// </summary>
	/// <param name="height"></param>
    public void OnSubmitWallHeight(string height)
    {
		// The input is divided by 100 before the range check; for example "50" gives 0.5, which is
		// accepted only if it is above 0 and below Database.defaultLayerHeight. Non-numeric text
		// makes float.Parse throw.
		float h = float.Parse(height) / 100;
		string command = string.Empty;
        // 范围验证
        if (h > 0 && h < Database.defaultLayerHeight)
        {
            // 设置向服务器端发送的信息
            command += "command=modifyFootLine";
            command += ";url=_";
            command += ";mid=_";
            // The target is identified by its instance ID, by its parent's name as homeId and by
            // the collider object's name as wallName.
            command += ";objectId=" + this.currentObj.GetInstanceID().ToString();
            command += ";homeId=" + this.currentObj.transform.parent.name;
            command += ";wallName=" + this.currentObj.name;
            command += ";value=" + h;
        }
        Debug.Log(float.Parse(height));

		// Outside the range, command stays empty and is still passed to SendSigna; the popup
		// closes either way.
		this.sendComm.SendSigna(this, command);
		this.StartCoroutine(this.DelayClose());
    }

	/// <summary>
	/// 确定天花板提交
	/// </summary>
	/// <param name="t1">平铺</param>
	/// <param name="t2">删除</param>
    public void OnSubmitCeiling(bool t1, bool t2)
    {
		string command = string.Empty;
		// Tiling wins when both flags are set; with neither, an empty command is sent.
		if (t1) {
			command = this.AddTiling();
		}
		else if (t2) {
			command = this.DeleteTiling();
		}
		this.sendComm.SendSigna(this, command);
    }

	/// <summary>
	/// Closes the popup after two end-of-frame waits, so a command sent in the same frame goes out
	/// while the menu and camera masks are still in place.
	/// </summary>
	IEnumerator DelayClose() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		this.OnClickTitle();
	}

	/// <summary>
	/// 增加平铺
	/// </summary>
	/// <returns></returns>
	private string AddTiling()
    {
		string command = string.Empty;
        GameObject model = null, adhere = null;
		// currentObj must carry ModelData; its adhere id locates the surface to tile.
		string adhereXmlID = this.currentObj.GetComponent<ModelData>().adhere;
        if (!string.IsNullOrEmpty(adhereXmlID))
        {
			Utility.FindAdhereObjects(adhereXmlID, out model, out adhere);
		}
		// If either object is not found, the empty command is returned and no handler is
		// subscribed.
		if (model != null && adhere != null) {
            Vector3 modelScale = Vector3.one;
            LoadParams lp = this.currentObj.transform.parent.GetComponent<ObjectData>().lp;
            Bounds modelBounds = this.currentObj.transform.parent.GetComponent<ObjectData>().unitBounds;
			Bounds adhereBounds = adhere.renderer.bounds;
			Bounds referenceBounds = modelBounds;
			// Positions cover adhereBounds with copies sized from the model's unit bounds at
			// currentObj's height; the same call sets modelScale.
			Vector3[] positions = Utility.CalculateTiling(adhereBounds, referenceBounds, this.currentObj.transform.position.y, out modelScale);
			command = "command=BatchLoad;";
			// One content=(...) entry per position, all sharing mid, url, adhere, rotation and the
			// computed scale.
			foreach (Vector3 position in positions)
            {
				command += "content=(mid=" + lp.mid 
					+ ";url=" + lp.url 
					+ ";adhere="+this.currentObj.GetComponent<ModelData>().adhere 
					+ ";position=" + HomeTypeCore.Utility.Vector3ToString(position, Database.floatPrecision) 
					+ ";rotation=" + lp.rotation 
					+ ";scale=" + HomeTypeCore.Utility.Vector3ToString(modelScale, Database.floatPrecision) + ");";
			}
			Database.batchReturnInfo = "Ceiling_Tiling_Success_Batch";

			// 平铺加载完成后删除源
            CommScript communite = FindObjectOfType(typeof(CommScript)) as CommScript;
			if (communite != null) {
				// Each successful AddTiling subscribes; the handler removes itself on its first
				// call.
				communite.CeilingTilingEvent += this.OnCeilingTilingComplete;
			}
		}
		return command;
	}

	/// <summary>
	/// 加载完成后（平铺）
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="info"></param>
	private void OnCeilingTilingComplete(object sender, string info)
    {
		CommScript communicate = FindObjectOfType(typeof(CommScript)) as CommScript;
        if (communicate != null)
        {
			// Unsubscribing first keeps the deletion below to one run per tiling.
			communicate.CeilingTilingEvent -= this.OnCeilingTilingComplete;
        }

		Debug.Log("here....");
		// 删除其源
		SelectedObject obj = new SelectedObject();
        obj.container = this.currentObj.transform.parent.gameObject;
        obj.model = this.currentObj;
        obj.modeBounds = null;
		Database.selectedObjects.Add(obj);
		string command = "command=Delete;type=selected;";
		this.sendComm.SendSigna(this, command);
		this.StartCoroutine(this.DelayClose());
	}

	/// <summary>
	/// 删除平铺
	/// </summary>
	/// <returns></returns>
	private string DeleteTiling()
    {
		string adhere = this.currentObj.GetComponent<ModelData>().adhere;
		Transform container = this.currentObj.transform.parent;
		// Every child of the container must carry ModelData. Each child with the same adhere id as
		// currentObj, currentObj included, is queued for deletion.
		foreach (Transform t in container.transform) {
            Debug.Log(t.GetComponent<ModelData>().adhere + "," + adhere);
            if (t.GetComponent<ModelData>().adhere == adhere)
            {
				SelectedObject obj = new SelectedObject();
                obj.container = container.gameObject;
                obj.model = t.gameObject;
                obj.modeBounds = null;
				Database.selectedObjects.Add(obj);
			}
		}
		// The close is scheduled before the caller sends the returned command, which still goes
		// out in this frame.
		this.StartCoroutine(this.DelayClose());
		return "command=Delete;type=selected;speed=fast;";
	}

	/// <summary>
	/// Waits until the end of the frame, then moves obj and its children to the layer.
	/// </summary>
	IEnumerator SetLayer(GameObject obj, int layer) {
		yield return new WaitForEndOfFrame();
		NGUITools.SetLayer(obj, layer);
	}

	public void SetPopLayer(GameObject target) {
		int layer = LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIShield.ToString());
		// uiCamera now hears only the shield layer, so the popup, moved there at frame end, stays
		// clickable while other NGUI widgets do not.
		this.uiCamera.eventReceiverMask = (LayerMask)(1 << layer);

		NGUITools.SetActive(target, true);
		StartCoroutine(this.SetLayer(target, layer));
	}

	/// <summary>
	/// 事件屏蔽
	/// </summary>
	/// <param name="shield"></param>
	/// <param name="self"></param>
	/// <param name="other"></param>
	private void EventMask(bool shield, LayerName self, LayerName other) {
		UICamera selfC = UICamera.FindCameraForLayer(LayerMask.NameToLayer(self.ToString()));
		UICamera otherC = UICamera.FindCameraForLayer(LayerMask.NameToLayer(other.ToString()));
		// shield clears the other camera's mask; otherwise both cameras get the masks that
		// OnClickTitle sets.
		if (shield) {
			otherC.eventReceiverMask = (LayerMask)0;
		}
		else {
			otherC.eventReceiverMask = (LayerMask)(1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUIEventIntercept.ToString()));
			this.uiCamera.eventReceiverMask = (LayerMask)(1 << LayerMask.NameToLayer(HomeTypeCore.LayerName.NGUI.ToString()));
		}

	}
}
