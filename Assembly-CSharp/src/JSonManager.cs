/*
 * Sends form posts one at a time and holds the latest response in shared public fields, which a
 * callback reads after being invoked by name on the sender. SendRequest waits for the end of the
 * frame, then either starts StartSendRequest or, while oping is set, appends the arguments to rqs.
 * Update starts the head of rqs whenever nothing is in flight. StartSendRequest clears the shared
 * fields, posts the form, fills rawString, jsonData or errorMessage, invokes the callback and
 * keeps oping set until that callback has run. The static Parse methods turn LitJson data into the
 * program's data objects, and ClassListData and PartData add lookups over those results.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HomeTypeCore;
using LitJson;
using AutoUpdate;

public class JSonManager : MonoBehaviour {
	
												
	/// <summary>
	/// Text of the latest successful response; emptied when each request starts.
	/// </summary>
	public string rawString;
	
	/// <summary>
	/// Parsed form of rawString. It is null when the request failed or when the text did not parse
	/// as JSON.
	/// </summary>
	public JsonData jsonData;

	/// <summary>
	/// Holds "url::error" after a failed request and is empty otherwise, so a callback can tell a
	/// network failure from unparseable text.
	/// </summary>
	public string errorMessage;

	/// <summary>
	/// Set to the param of the request whose callback is about to run, so the callback can tell
	/// which request it belongs to.
	/// </summary>
	public object param;

	/// <summary>
	/// Copied from rqs.Count each frame by Update.
	/// </summary>
	public int queueNumber;
	/// <summary>
	/// True from the start of StartSendRequest until its callback has finished. While it is set,
	/// new requests are queued instead of started.
	/// </summary>
	private bool oping;

	/// <summary>
	/// Holds the arguments of one deferred request until Update starts it.
	/// </summary>
	private class RequestQueue{
		public string url;
		public WWWForm form;
		public MonoBehaviour sender;
		public string callback;
		public object param;
		
	}
	/// <summary>
	/// First-in, first-out queue of waiting requests. It stays null until Start runs.
	/// </summary>
	List<RequestQueue> rqs;

	void Start()
	{
		jsonData = null;
		rqs = new List<RequestQueue>();
	}
	
	/// <summary>
	/// Plain GET whose reply is only logged. It has no callback and neither reads nor sets oping.
	/// </summary>
	IEnumerator SendRequest(string url)
	{		
		WWW www = new WWW(url);
		yield return www;
		Debug.Log(www.text);
	}
	
	/// <summary>
	/// This overload forwards to the five-argument overload with a null param, so it is queued
	/// while another request is running.
	/// </summary>
	public IEnumerator SendRequest(string url, WWWForm form, MonoBehaviour sender, string callback)
	{
		return SendRequest(url, form, sender, callback, null);
	}


	/// <summary>
	/// As an iterator, this does nothing until it is run with StartCoroutine. If two calls run in
	/// the same frame, both resume after WaitForEndOfFrame. The first starts StartSendRequest,
	/// which sets oping before its first yield, so the second one sees oping set and is queued.
	/// </summary>
	public IEnumerator SendRequest(string url, WWWForm form, MonoBehaviour sender, string callback, object param)
	{
		Debug.Log("SendRequestSendRequestSendRequestSendRequest..................");
		yield return new WaitForEndOfFrame();
		if (oping)
		{
			RequestQueue rq = new RequestQueue();
			rq.url = url;
			rq.form = form;
			rq.sender = sender;
			rq.callback = callback;
			rq.param = param;
			rqs.Add(rq);
		}
		else
		{
			StartCoroutine(StartSendRequest(url, form, sender, callback,param));
		}
	}
	
	/// <summary>
	/// Starts at most one queued request per frame, and only when no request is in flight.
	/// </summary>
	void Update()
	{
		queueNumber = rqs.Count;
		if (rqs.Count == 0)
		{
			
			return;
		}
		if (oping)
		{
			return;
		}
		
		RequestQueue rq = rqs[0];
		StartCoroutine(StartSendRequest(rq.url, rq.form, rq.sender, rq.callback,rq.param));
		// Removed only after the start. StartSendRequest has already set oping by this point, so
		// later frames return early until it finishes.
		rqs.RemoveAt(0);
		
		
	}

	public IEnumerator StartSendRequest(string url, WWWForm form, MonoBehaviour sender, string callback, object param)
	{
		
		// Set before anything else so that SendRequest and Update defer every other request from
		// here on.
		oping = true;
		Utility.PrintForm(url,form);
		
		Debug.Log("sender==="+sender+";"+url+"===>Callback:" + callback + "=========oping:"+oping);
		// Rebuilt for each request from the URL and the form fields, so it always describes the
		// latest request.
		Database.debugInfo = url + "\r\n";
		Database.debugInfo += HomeTypeCore.Utility.FormDataToString(form.data);
		errorMessage = string.Empty;
		rawString = string.Empty;
		jsonData = null;

		WWW www;
		// After a login, ParseIsLogin stores the session id, and it is sent as a JSESSIONID cookie
		// header together with the raw form bytes.
		if(Database.userInfo != null && Database.userInfo.jsessionid != null) 
		{
			Hashtable session_ident = new Hashtable();
			session_ident["Cookie"] = "JSESSIONID=" + Database.userInfo.jsessionid;
			www = new WWW(url,form.data,session_ident);
			Debug.Log("加入Cookie");
		} else {
        	www = new WWW(url, form);
		}
        
		// Resumes only once the download has finished or failed.
		yield return www;
		if (www.error == null)
		{
			Debug.Log(www.url + "::::::::::" + www.text);
			rawString = www.text;

			// If parsing fails, rawString keeps the text, errorMessage stays empty and jsonData is
			// null.
			try
			{
				 jsonData =  JsonMapper.ToObject(rawString);
			    
			}
			catch
			{
				Debug.Log("Error");
				jsonData = null;
			}
		}
		else
		{
			errorMessage = www.url+"::"+www.error.ToString();
			Debug.Log(www.url+","+www.error.ToString());	
			
		}
		// Assigned only now, just before the callback, so that an earlier request's callback never
		// sees this request's param.
		this.param = param;
		if (sender != null)
		{
			// Invoke with a zero delay schedules the named method on the sender rather than
			// calling it here. With a null sender no callback runs and oping is cleared at once.
			sender.Invoke(callback, 0);
		}
		// Keeps oping set until the invoked method has run, so the shared fields are not cleared
		// by the next queued request before the callback reads them. A destroyed sender compares
		// equal to null and ends the wait.
		while (sender != null && sender.IsInvoking(callback))
		{
			yield return null;
		}

		oping = false;
	}

	//---------------------------------------------------
	public static Dictionary<string, string> ParsePlaceName(JsonData jds)
	{
		// Gives an areaId-to-areaName map led by a fixed entry under key "-1". For example,
		// [{areaId:3, areaName:"X"}] yields "-1" and "3". The result is null when the input is not
		// an array, or when any item throws, including a repeated areaId or an areaId of -1,
		// because Dictionary.Add rejects duplicates.
		Dictionary<string, string> r = null;
		if (jds.IsArray == true)
		{
			try{
				r = new Dictionary<string, string>();
				r.Add("-1", "不限");
				for (int i = 0; i < jds.Count; i++)
				{
					JsonData p1 = jds[i]["areaId"]; 
					JsonData p2 = jds[i]["areaName"];
					r.Add(p1.ToString(), p2.ToString());
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex.ToString());
				r = null;
			}
		}
		return r;
	}
	//-----------------------------------------
	public static List<RoomListData> ParseRoomList(JsonData jds, out int totalPage, out int currPage)
	{
		
		// Any missing key or failed read drops the whole page: the catch falls through to return
		// null with both page numbers set to 0. isEnable is never filled from the JSON.
		try{
			Debug.Log(jds["roomList"]);
			totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
			currPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
			
			List<RoomListData> rld = new List<RoomListData>();
			for (int i = 0; i < jds["roomList"].Count; i++){
				RoomListData p1 = new RoomListData();
				p1.roomId = jds["roomList"][i]["roomId"].ToString();
				p1.roomName = jds["roomList"][i]["roomName"].ToString();
				p1.roomType = HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomType"].ToString());
				p1.roomDesign = HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomDesign"].ToString());
				p1.furniture = HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["furniture"].ToString());
				p1.roomStyle = HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomStyle"].ToString());
				p1.roomSpace = HomeTypeCore.Utility.ParseInt(jds["roomList"][i]["roomSpace"].ToString());
				p1.roomArea = HomeTypeCore.Utility.ParseFloat(jds["roomList"][i]["roomArea"].ToString());
				p1.province = jds["roomList"][i]["province"].ToString();
				p1.city= jds["roomList"][i]["city"].ToString();
				p1.area= jds["roomList"][i]["area"].ToString();
				p1.address= jds["roomList"][i]["address"].ToString();
				p1.imageUrl = jds["roomList"][i]["imageUrl"].ToString();
				p1.xmlUrl = jds["roomList"][i]["xmlUrl"].ToString();
				
				rld.Add(p1);

			}
			return rld;
		}catch{
			
		}
		totalPage = 0; currPage = 0;
		return null;
	}
	//----------------------------------------
	public static void ParseClassList(JsonData jds)
	{
		// Rebuilt from empty on every call, then SerchJson fills it depth first, with parents
		// before children. The three lists that follow filter by level "0", "1" and "2". The empty
		// parentId means the parent is not checked.
		Database.classListData = new List<ClassListData>();
		SerchJson(jds["subClass"]);
		
		Database.class_1 = ClassListData.Find(Database.classListData, "0", string.Empty);
		Database.class_2 = ClassListData.Find(Database.classListData, "1", string.Empty);
		Database.class_3 = ClassListData.Find(Database.classListData, "2", string.Empty);
		
	}
	
	/// <summary>
	/// Counts every object SerchJson records, across all calls; ParseClassList does not reset it.
	/// </summary>
	static int num = 0;
	
	/// <summary>
	/// Every object element is added to Database.classListData, and each element that is not an
	/// array is searched again through its "subClass" child. An exception inside that recursion,
	/// such as one caused by a missing key, abandons the rest of that subtree only, and the entries
	/// already added stay in the list.
	/// </summary>
	public static void SerchJson(JsonData jds)
	{
		for (int i = 0; i < jds.Count; i++)
        {  
            if (jds[i].IsObject)
            {  
                
				num++;
				ClassListData data = new ClassListData();
				data.name = jds[i]["name"].ToString();
				data.level = jds[i]["level"].ToString();
				data.parentId = jds[i]["parentId"].ToString();
				data.id = jds[i]["id"].ToString();
				Database.classListData.Add(data);
            }
            if (!jds[i].IsArray)    
            {  

                try  
                { 
					SerchJson(jds[i]["subClass"]); 
				}
                catch
				{
					
				}
            } 
        }  
	}
	
	//-----------------------------------------
	public static List<ImageData> ParseModelList(JsonData jds, out int totalPage, out int curPage)
	{

		// Any missing key or bad number throws out to the caller, because only "url" is guarded
		// here. Page numbers are read only after the loop has finished.
		List<ImageData> images = new List<ImageData>();
		totalPage = 0;
		curPage = -1;
		for (int i = 0; i < jds["modelList"].Count; i++)
		{
			ImageData image = new ImageData();
			image.icon = jds["modelList"][i]["imageUrl"].ToString();
			image.modelURL = jds["modelList"][i]["modelUrl"].ToString();
			 image.dragIcon = jds["modelList"][i]["imageUrl"].ToString();
			 image.title = jds["modelList"][i]["modelName"].ToString();
			 image.describe_title = jds["modelList"][i]["modelName"].ToString();
			 // Price is shown with two decimals after a currency sign; for example, "12.5" becomes
			 // "￥12.50". The spec line below reads like "120x60x75 cm".
			 image.describe_price = "￥"+HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["price"].ToString()).ToString("f2");
			 image.describe_spec = jds["modelList"][i]["length"].ToString()
                                         + "x" + jds["modelList"][i]["width"].ToString()
                                         + "x" + jds["modelList"][i]["height"].ToString() + " cm";
			image.describe = jds["modelList"][i]["modelDesc"].ToString();
            image.classId = jds["modelList"][i]["classId1"].ToString();
            image.productId = jds["modelList"][i]["productId"].ToString();
            image.meterialFlag = jds["modelList"][i]["meterialFlag"].ToString();
			image.modelId = jds["modelList"][i]["modelId"].ToString();
            image.posFlag = jds["modelList"][i]["posFlag"].ToString();
            image.createTime = jds["modelList"][i]["lastUpdateTime"].ToString();
            image.popDescribe = true;
			try{
				image.gotoURL = jds["modelList"][i]["url"].ToString();
			}catch{
				image.gotoURL = string.Empty;
			}
			string rise = jds["modelList"][i]["rise"].ToString();
			// An empty rise gives 1. Otherwise the rise is divided by 100 and kept at no less than
			// 0.01, so "90" gives 0.9 and "0" gives 0.01. A non-numeric rise makes float.Parse
			// throw. Only flags 15 to 18 use this value.
			float fmodelRise = rise == string.Empty ? 1f : Mathf.Max(1f/100f, float.Parse(rise)/100f);

			image.modelFlag = jds["modelList"][i]["modelFlag"].ToString();
			Debug.Log("modelFlag="+image.modelFlag);
			// Flags 12, 13, 14 and 19 give Window with rise 0 and a Space hole, and differ only in
			// direction and material. Flags 15 to 18 give FixWindow with a Hole. Sizes are divided
			// by 100, so a width of 90 becomes 0.9. A flag not listed keeps ImageData's default
			// type.
			if (image.modelFlag == "11")
			{//家具
				image.type = ImageDataType.Furniture;
			}
			else if(image.modelFlag == "12")
			{//窗户 顶推
				image.type = ImageDataType.Window;
				
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = 0f;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Space;
				image.iconMatResource = "Materials/DoorMaterial";
			}
			else if(image.modelFlag == "13")
			{
				image.type = ImageDataType.Window;
				
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = 0f;
				image.dirction = DoorDirction.Down;
				image.holeType = HoleType.Space;
				image.iconMatResource = "Materials/DoorMaterial";
			}
			else if (image.modelFlag == "14")
			{
				image.type = ImageDataType.Window;
				
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = 0f;
				image.dirction = DoorDirction.Down;
				image.holeType = HoleType.Space;
				image.iconMatResource = "Materials/DoorMaterial3";
			}
			else if (image.modelFlag == "19")
			{//外推
				image.type = ImageDataType.Window;
				
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = 0f;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Space;
				image.iconMatResource = "Materials/DoorMaterial_PushDrag";
			}
			else if(image.modelFlag == "15")
			{
				image.type = ImageDataType.FixWindow;
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = fmodelRise;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Hole;
				image.iconMatResource = "Materials/WindowMaterial_1open";
			}
			else if(image.modelFlag == "16")
			{
				image.type = ImageDataType.FixWindow;
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = fmodelRise;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Hole;
				image.iconMatResource = "Materials/WindowMaterial_2open";
			}
			else if(image.modelFlag == "17")
			{
				image.type =ImageDataType.FixWindow;
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = fmodelRise;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Hole;
				image.iconMatResource = "Materials/WindowMaterial_3open";
			}
			else if(image.modelFlag == "18")
			{
				image.type =ImageDataType.FixWindow;
				image.modelWidth = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["width"].ToString())/100f;
				image.modelHeight = HomeTypeCore.Utility.ParseFloat(jds["modelList"][i]["height"].ToString())/100f;
				image.modelRise = fmodelRise;
				image.dirction = DoorDirction.Top;
				image.holeType = HoleType.Hole;
				image.iconMatResource = "Materials/WindowMaterial_4open";
			}

			else if (image.modelFlag == "21")
			{//组件
				image.type = ImageDataType.Group;
				// Group and material items use the model URL itself as their group or material
				// URL.
				image.groupUrl = image.modelURL;
			}
			else if (image.modelFlag == "31")
			{//地板
				image.type = ImageDataType.Material;
				image.matURL = image.modelURL;
			}
			 else if (image.modelFlag == "32")
			 {//顶面
			 	image.type = ImageDataType.Material;
			 	image.matURL = image.modelURL;
			}
			else if(image.modelFlag == "34")
			{
				image.type = ImageDataType.Furniture;
			}
			else if(image.modelFlag == "35")
			{
				image.type = ImageDataType.Furniture;
			}
			images.Add(image);
		}
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		return images;
	
	}
	//-------------------
	public static List<PartData> ParseParts(JsonData jds)
	{
		// Each entry must have both partId and partName, or indexing throws out to the caller.
		List<PartData> r = new List<PartData>();
		
		for (int i = 0; i < jds["partList"].Count; i++)
		{
			PartData data = new PartData();
			data.partId = jds["partList"][i]["partId"].ToString();
			data.partName = jds["partList"][i]["partName"].ToString();
			r.Add(data);
		}
		return r;
	}
	
	//---------
	public static List<ImageData> ParseMaterialList(JsonData jds, out int totalPage, out int curPage)
	{
		// No page data is read here, so the out values always stay at 0 and -1. The describe
		// fields hold the item's index as text, "0" for the first item.
		List<ImageData> images = new List<ImageData>();
		totalPage = 0;
		curPage = -1;
		for (int i = 0; i < jds["materialList"].Count; i++)
		{
			ImageData image = new ImageData();
			image.icon = jds["materialList"][i]["imageUrl"].ToString();
			image.modelURL = jds["materialList"][i]["materialUrl"].ToString();
			 image.dragIcon = image.icon;
			 image.title = jds["materialList"][i]["materialDesc"].ToString();
			 image.describe_title = "" + i;
			 image.describe_price = "" + i;
			 image.describe_spec = "" + i;
			image.describe = "没有说明";
			image.type = ImageDataType.Material;
		
			images.Add(image);
		}
		
		return images;
	}

	/// <summary>
	/// The jsessionid stored here is what StartSendRequest later sends as the cookie on every
	/// request.
	/// </summary>
	public static void ParseIsLogin(JsonData jds,ref UserInfo userInfo)
	{
		userInfo.userName= jds["userName"].ToString();
		userInfo.jsessionid = jds["jsessionid"].ToString();
		userInfo.isLogin = true;
	}
	
	public static List<RenderModelInfo> ParseRenderModels(JsonData jds)
	{
		List<RenderModelInfo> renders = new List<RenderModelInfo>();
		// No paging is read here. Every listed field must be present on every item.
		for (int i = 0; i < jds["renderingList"].Count; i++)
		{
			RenderModelInfo render = new RenderModelInfo();
			render.renderingId = jds["renderingList"][i]["renderingId"].ToString();
			render.renderingName= jds["renderingList"][i]["renderingName"].ToString();
			render.renderingXmlFile = jds["renderingList"][i]["renderingXmlFile"].ToString();
			render.roomId = jds["renderingList"][i]["roomId"].ToString();
			render.roomName = jds["renderingList"][i]["roomName"].ToString();
			render.addTime = jds["renderingList"][i]["addTime"].ToString();
			render.userId = jds["renderingList"][i]["userId"].ToString();
			renders.Add(render);
		}
		return renders;
	}
	/// <summary>
	/// 解析渲染图列表信息
	/// </summary>
	/// <param name="jds"></param>
	/// <param name="totalPage"></param>
	/// <param name="currPage"></param>
	/// <returns></returns>
	public static List<RenderListInfo> ParseRenderLists(JsonData jds, out int totalPage, out int currPage)
	{
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		List<RenderListInfo> render = new List<RenderListInfo>();
		for (int i = 0; i < jds["renderingList"].Count; i++)
		{
			RenderListInfo render1 = new RenderListInfo();
			render1.renderingId = jds["renderingList"][i]["renderingId"].ToString();
			render1.renderingName= jds["renderingList"][i]["renderingName"].ToString();
			render1.renderingXmlFile = jds["renderingList"][i]["renderingXmlFile"].ToString();
			render1.roomId = jds["renderingList"][i]["roomId"].ToString();
			render1.roomName = jds["renderingList"][i]["roomName"].ToString();
			render1.addTime = jds["renderingList"][i]["addTime"].ToString();
			render1.status = jds["renderingList"][i]["status"].ToString();
			render1.refuseDesc = jds["renderingList"][i]["refuseDesc"].ToString();
			render1.startTime= jds["renderingList"][i]["startTime"].ToString();
			render1.finishTime = jds["renderingList"][i]["finishTime"].ToString();
			render1.videoOggUrl = jds["renderingList"][i]["videoOggUrl"].ToString();
			render1.imageCount = HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["imageCount"].ToString());
			render1.solidImageCount = HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["solidImageCount"].ToString());
			// If videoOggLength is missing or not an integer, it becomes 0 instead of failing the
			// whole list.
			try{
				render1.videoOggLenght = int.Parse(jds["renderingList"][i]["videoOggLength"].ToString());
			}catch{
				render1.videoOggLenght = 0;
			}
			
			
			render.Add(render1);
		}
		return render;
	}
	
	/// <summary>
	/// 解析渲染图的详细信息
	/// </summary>
	/// <param name="jds"></param>
	/// <param name="totalPage"></param>
	/// <param name="currPage"></param>
	/// <returns></returns>
	public static List<RenderStaticListInfo> ParseRenderStaticLists(JsonData jds, out int totalPage, out int currPage)
	{
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		List<RenderStaticListInfo> render = new List<RenderStaticListInfo>();
		
		for (int i = 0; i < jds["imageList"].Count; i++)
		{
			RenderStaticListInfo render1 = new RenderStaticListInfo();
			 render1.imageId = jds["imageList"][i]["imageId"].ToString();
			 render1.imageUrl = jds["imageList"][i]["imageUrl"].ToString();
			 // The small image URL is what the list uses as its icon.
			 render1.iconUrl = jds["imageList"][i]["smallImageUrl"].ToString();
			 render1.addTime= jds["imageList"][i]["addTime"].ToString();
			 
			render.Add(render1);
		}
		
		return render;
	}
	
	/// <summary>
	/// 解析渲染全景的详细信息
	/// </summary>
	/// <param name="jds"></param>
	/// <param name="totalPage"></param>
	/// <param name="currPage"></param>
	/// <returns></returns>
	public static List<RenderStaticListInfo> ParseRenderPanoLists(JsonData jds, out int totalPage, out int currPage)
	{
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		currPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		List<RenderStaticListInfo> render = new List<RenderStaticListInfo>();
		
		// Each solid image group becomes one entry holding all of its images as an array. The icon
		// comes from element 0, so each group must contain at least one image.
		for (int i = 0; i < jds["solidImageList"].Count; i++)
		{
			RenderStaticListInfo render1 = new RenderStaticListInfo();
			render1.solidId = jds["solidImageList"][i]["solidId"].ToString();
			List<RenderPanoListInfo> pano = new List<RenderPanoListInfo>();
			for (int j = 0; j < jds["solidImageList"][i]["imageList"].Count; j++)
			{
				RenderPanoListInfo render2 = new RenderPanoListInfo();
				render2.imageId = jds["solidImageList"][i]["imageList"][j]["imageId"].ToString();
				render2.imageUrl = jds["solidImageList"][i]["imageList"][j]["imageUrl"].ToString();
				render2.position = HomeTypeCore.Utility.ParseInt(jds["solidImageList"][i]["imageList"][j]["position"].ToString());
				pano.Add(render2);
			}
			 render1.pano = pano.ToArray();
			 render1.iconUrl = jds["solidImageList"][i]["imageList"][0]["smallImageUrl"].ToString();
			render.Add(render1);
		}
		
		return render;
	}
	
	//-----------------------------
	//更新
	public static VersionInfo ParseUpgradeInfo(JsonData jds)
	{
		Debug.Log(jds.Count);
		VersionInfo vi = new VersionInfo();
		// If anything fails, the catch returns vi as filled so far. For example, a missing md5
		// leaves md5, time and updTime at their defaults, while the fields read earlier keep their
		// values.
		try{
			vi.version = jds["version"].ToString().Replace(" ", string.Empty);
			vi.verDesc = jds["verDesc"].ToString().Replace(" ", string.Empty);
			vi.updFlag = jds["updFlag"].ToString().Replace(" ", string.Empty);
			vi.updDesc = jds["updDesc"].ToString().Replace(" ", string.Empty);
			vi.url = jds["url"].ToString().Replace(" ", string.Empty);
			vi.md5 = jds["md5"].ToString().Replace(" ", string.Empty);
			// These lines also remove hyphens from the values already stripped of spaces above.
			vi.version = vi.version.Replace("-", string.Empty);
			vi.verDesc = vi.verDesc.Replace("-", string.Empty);
			vi.updFlag = vi.updFlag.Replace("-", string.Empty);
			vi.updDesc = vi.updDesc.Replace("-", string.Empty);
			vi.url = vi.url.Replace("-", string.Empty);
			vi.md5 = vi.md5.Replace("-", string.Empty);
			
			// Convert.ToDateTime follows the current culture's date rules.
			vi.time = Convert.ToDateTime(jds["updTime"].ToString());
			// The format uses a 24-hour clock, so 13:05 and 01:05 give different text.
			vi.updTime = vi.time.ToString("yyMMddHHmmss");
			
		}catch{
			
		}
		Debug.Log("###");
		return vi;
	}
	
	//皮肤
	public static List<ImageData> ParseSkinList(JsonData jds, out int totalPage, out int curPage)
	{
		// Skin IDs are stored in productId, and the image URL is used both as the icon and as the
		// drag icon.
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());

		List<ImageData> r = new List<ImageData>();
		for(int i = 0; i < jds["clientSkinList"].Count; i++){
			ImageData image = new ImageData();
			
			image.modelURL = jds["clientSkinList"][i]["skinUrl"].ToString();
			image.title = jds["clientSkinList"][i]["skinDesc"].ToString();
			image.productId = jds["clientSkinList"][i]["skinId"].ToString();
			image.icon = jds["clientSkinList"][i]["imageUrl"].ToString();
            image.dragIcon = jds["clientSkinList"][i]["imageUrl"].ToString();
			image.type = ImageDataType.SkinRoom;

			r.Add(image);
		}
		
		return r;
	}
	
	//公告
	public static List<ImageData> ParseProclamationList(JsonData jds, out int totalPage, out int curPage){
		totalPage = HomeTypeCore.Utility.ParseInt(jds["totalPage"].ToString());
		curPage = HomeTypeCore.Utility.ParseInt(jds["currPage"].ToString());
		
		List<ImageData> r = new List<ImageData>();
		for(int i = 0; i < jds["clientMessageList"].Count; i++){
			ImageData image = new ImageData();
			// The message ID, title, link and add time are placed in ImageData's productId, title,
			// gotoURL and createTime.
			image.productId = jds["clientMessageList"][i]["msgId"].ToString();
			image.title = jds["clientMessageList"][i]["msgTitle"].ToString();
			image.gotoURL = jds["clientMessageList"][i]["msgUrl"].ToString();
			image.createTime = jds["clientMessageList"][i]["addTime"].ToString();
			r.Add(image);
		}
		
		return r;
	}
	//天气
	public static CityWeather ParseCityWeather(JsonData jds){
		// Every listed key must exist, or the indexer throws out to the caller.
		CityWeather cityWeather = new CityWeather();
		cityWeather.city = jds["city"].ToString();
		cityWeather.cityName = jds["cityName"].ToString();
		cityWeather.sysTime = jds["sysTime"].ToString();
		cityWeather.temp1 = jds["temp1"].ToString();
		cityWeather.weather1 = jds["weather1"].ToString();
		cityWeather.wind1 = jds["wind1"].ToString();
		cityWeather.temp2 = jds["temp2"].ToString();
		cityWeather.weather2 = jds["weather2"].ToString();
		cityWeather.wind2 = jds["wind2"].ToString();
		cityWeather.temp3 = jds["temp3"].ToString();
		cityWeather.weather3 = jds["weather3"].ToString();
		cityWeather.wind3 = jds["wind3"].ToString();
		return cityWeather;
	} 
	
	/// <summary>
	/// Appends to the caller's list without clearing it, so result must not be null. It adds the ID
	/// of each rendering whose imageCount parses to 0.
	/// </summary>
	public static void ParseNoRenderId(JsonData jds, ref List<string> result){
		for (int i = 0; i < jds["renderingList"].Count; i++)
		{
			int count = HomeTypeCore.Utility.ParseInt(jds["renderingList"][i]["imageCount"].ToString());
			if(count == 0){
				string value = jds["renderingList"][i]["renderingId"].ToString();
				result.Add(value);
			}
		}
	}
	
	public static Dictionary<string, BuyData> ParseBuyData(JsonData jds)
	{
		Dictionary<string, BuyData> renders = new Dictionary<string, BuyData>();
		for (int i = 0; i < jds["productList"].Count; i++)
		{
			BuyData render = new BuyData();
			render.price = HomeTypeCore.Utility.ParseFloat(jds["productList"][i]["price"].ToString());
			render.caizhi= jds["productList"][i]["caizhi"].ToString();
			render.brand= jds["productList"][i]["brand"].ToString();
			render.image= jds["productList"][i]["image"].ToString();
			render.productName= jds["productList"][i]["productName"].ToString();
			render.productId= jds["productList"][i]["productId"].ToString();
			render.mid= jds["productList"][i]["modelId"].ToString();
			
			// Keyed by model ID, so the first product listed for a model wins and later ones are
			// dropped instead of making Add throw.
			if (!renders.ContainsKey(render.mid))
			{
				renders.Add(render.mid, render);
			}
		}
		return renders;
	}
	

}



public class RoomListData
{
	public string roomId;
	public string roomName;
	public int roomType;
	public int roomDesign;
	public int furniture;
	public int roomStyle;
	public int roomSpace;
	public float roomArea;
	public string province;
	public string city;
	public string area;
	public string address;
	public string imageUrl;
	public string xmlUrl;
	
	public bool isEnable;
}


public class ClassListData
{
	public string name;
	public string level;
	public string parentId;
	public string id;
	
	public static List<ClassListData> Find(List<ClassListData> datas, string level, string parentId){
		// Null input gives null, not an empty list. An empty level or parentId means that field is
		// not checked; for example, Find(list, "1", "") returns every level-1 entry in list order.
		if (datas == null)
		{
			return null;
		}
		List<ClassListData> result = new List<ClassListData>();
		foreach (var o in datas)
		{
			bool e = true;
			if(level != string.Empty){
				e &= o.level == level;	
			}
			if(parentId != string.Empty){
				e &= o.parentId == parentId;
			}
			
			
			if (e)
			{
				result.Add(o);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Names come out in the same order as datas, and a null datas throws.
	/// </summary>
	public static List<string> GetTextList(List<ClassListData> datas)
	{
		List<string> result = new List<string>();
		foreach (ClassListData data in datas)
		{
			result.Add(data.name);
			
		}
		return result;
	}
}

public class PartData
{
	public string partName;
	public string partId;
	
	/// <summary>
	/// Returns the ID of the first part whose name matches exactly, or an empty string if no part
	/// matches.
	/// </summary>
	public static string FindPartIdByName(string name, List<PartData> pds)
	{
		string str = string.Empty;
		foreach (var p in pds)
		{
			if (p.partName == name)
			{
				return p.partId;
			}
		}
		return str;
	}
}
