/*
 * Fills three drop-down lists from the Database arrays at Start and stores each selection as a
 * one-based number. OnTSSDrop hides all six option containers, then shows the one passed in.
 */
using UnityEngine;

public class SelectHomeTypeWindow : MonoBehaviour 
{

	
	public DorpListController roomType;
	public DorpListController roomStyle;
	public DorpListController roomSpace;
	
	public GameObject roomType_Container;
	public GameObject roomStyle_Container;
	public GameObject roomSpace_Container;
	
	public GameObject container_Province;
	public GameObject container_City;
    public GameObject container_Area;
	
	
	
	// Use this for initialization
	void Start () 
	{
		ListDataCollection roomTypeList = new ListDataCollection(Database.roomTypeArray);
		roomTypeList.ReBuildIndex();
		this.roomType.CreateList(roomTypeList);
		
		string[] roomStyleValue = Database.roomStyleArray;
		
		ListDataCollection roomStyleList = new ListDataCollection(roomStyleValue);
		roomStyleList.ReBuildIndex();
		this.roomStyle.CreateList(roomStyleList);
		
		ListDataCollection roomSpaceList = new ListDataCollection(Database.roomSpaceArray);
		roomSpaceList.ReBuildIndex();
		this.roomSpace.CreateList(roomSpaceList);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnGUI()
	{
		
	}
	public int curRoomType;
	
	void OnSelectRoomType(System.Object obj)
	{
		ListData d = obj as ListData;
		if(d!=null)
		{
			// ListData.index is zero-based, so the first entry gives 1. The field stays 0 until a
			// ListData selection arrives.
			curRoomType = d.index+1;
		}
	}
	public int curRoomStyle;
	
	void OnSelectRoomStyle(System.Object obj)
	{
		ListData d = obj as ListData;
		if(d!=null)
		{
			curRoomStyle = d.index+1;
		}
	}
	public int curRoomSpace;
	
	void OnSelectRoomSpace(System.Object obj)
	{
		ListData d = obj as ListData;
		if(d!=null)
		{
			curRoomSpace = d.index+1;
		}
	}
	
	
	public void OnTSSDrop(System.Object obj)
	{
		// If the argument is null or not a GameObject, all six containers stay hidden.
		GameObject go = obj as GameObject;
		roomType_Container.SetActive(false);
		roomStyle_Container.SetActive(false);
		roomSpace_Container.SetActive(false);
		container_Province.SetActive(false);
		container_City.SetActive(false);
        container_Area.SetActive(false);
		if(go!=null)
		{
			go.SetActive(true);
		}
	}
	
}
