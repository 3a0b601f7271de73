/*
 * Draws the editor's button bar and handles keyboard shortcuts, turning user actions into
 * semicolon-separated command strings sent through sendComm. OnGUI shows each button only when
 * shared Database state allows it, for example when a home type is loaded, objects are selected or
 * the bird camera is active, and it records the current GUI event. Update skips all input handling
 * in any frame where that recorded event was marked used, so a click on a button does not also
 * reach the scene. Update also runs the undo, delete, focus, drop-to-floor and copy shortcuts.
 * PutOnFloorOrOther and Copies act on every selected object, but only in the two perspective
 * views.
 */
using UnityEngine;
using HomeTypeCore;
using System.Collections.Generic;
using LitJson;

public class UIController : MonoBehaviour {

	public GUISkin guiSkin;
	/// <summary>
	/// normalTexttures and hoverTexttures are paired by index. OnGUI reads indices 0 to 9 except 6,
	/// so both arrays need at least ten entries.
	/// </summary>
	public Texture2D[] normalTexttures;
	public Texture2D[] hoverTexttures;

	/// <summary>
	/// signalSends receives the per-frame InputFilter, sendComm receives the text commands, and
	/// sendAnim receives the focus point computed for the H key.
	/// </summary>
	public SignalSends signalSends;
	public SignalSends sendComm;

	public SignalSends sendAnim;

	/// <summary>
	/// Created in Awake, then refreshed with the busy flag and sent on during each Update that gets
	/// past the used-event check.
	/// </summary>
	private InputFilter inputFilter;
	void Awake()
	{
		inputFilter=new InputFilter();
	}

	/// <summary>
	/// Values of the two text fields in OnGUI_, which joins them into the bundle url for its test_1
	/// button.
	/// </summary>
	private string dir="woshi_da";
	private string filename="yigui";
	void OnGUI()
	{
		// Nothing is drawn in the Camera_Camera_Bird view or while busy, and because of the early
		// return guiEvent keeps its earlier value for that pass.
		if(Database.state.cameraName==CameraName.Camera_Camera_Bird)return;
		if(Database.state.busy)return;

		// The first two buttons exclude each other: with an empty HomeMD5List only the
		// load-home-type button appears, and after that only the load-scene-XML button does.
		if(Database.HomeMD5List.Count==0)
		{
			// Every button shares the skin's single button style. state refers to style.normal, so
			// assigning its background changes the style itself, and each block must set the
			// backgrounds just before its own Button call.
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[0];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[0];
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=LoadHomeType;mid=adfdfs;url=new/huxing_6.6.unity3d;type=new;";
				sendComm.SendSigna(this,content);
			}
		}

		if(Database.HomeMD5List.Count>0)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[1];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[1];
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=LoadSceneXml;url=scene_objects.xml;type=new";
				sendComm.SendSigna(this,content);
			}
		}

		// Undo is offered only when something is selected and the undo stack reports more than one
		// entry.
		if(Database.selectedObjects.Count>0 && Database.undo!=null&&Database.undo.GetLength()>1)//撤销
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[2];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[2];

			if(GUILayout.Button(string.Empty,style))
			{
				Database.undo.Pop(Database.selectedObjects);
			}
		}

		// In the bird view both material buttons use texture index 3 and differ only in the
		// material bundle and name they request.
		if(Database.state.cameraName==CameraName.Camera_Bird)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[3];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[3];

			if(GUILayout.Button(string.Empty,style))
			{
				string content;
				content="command=ReplaceMaterial;maturl=new/shafa_maa.unity3d;maturlName=maa;";
				sendComm.SendSigna(this,content);
			}
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content;
				content="command=ReplaceMaterial;maturl=new/shafa_mcc.unity3d;maturlName=mbb;";
				sendComm.SendSigna(this,content);
			}
		}

		// Needs a loaded home type, a selection and a camera other than the bird view; the command
		// loads an object with replace=true.
		if(Database.HomeMD5List.Count>0 && Database.state.cameraName !=CameraName.Camera_Bird && Database.selectedObjects.Count>0)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[7];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[7];
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=LoadObject;mid=abcde-12345;url=shafa.unity3d;replace=true";
				sendComm.SendSigna(this,content);
			}
		}

		if(Database.selectedObjects.Count>0 && Database.state.cameraName !=CameraName.Camera_Bird)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[4];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[4];
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=Delete;type=selected;";
				sendComm.SendSigna(this,content);
			}
		}

		// The save-XML button and the delete-all button below both appear once MD5List is
		// non-empty, outside the bird view.
		if(Database.MD5List.Count>0 && Database.state.cameraName !=CameraName.Camera_Bird)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[8];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[8];
			if(GUILayout.Button(string.Empty,style))
			{
				sendComm.SendSigna(this,"command=CreateSceneObjectsXML;url=");
			}
		}

		if(Database.MD5List.Count>0 && Database.state.cameraName !=CameraName.Camera_Bird)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[5];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[5];
			
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=Delete;type=all;";
				sendComm.SendSigna(this,content);
			}
		}

		
		// The snapshot button appears only while nothing is selected, and its command carries an
		// empty url argument.
		if(Database.MD5List.Count>0 && Database.selectedObjects.Count==0)
		{
			GUIStyle style=guiSkin.GetStyle("button");
			
			GUIStyleState state=style.normal;
			Texture2D texture=normalTexttures[9];
			style.active.background=texture;
			state.background=texture;
			style.hover.background=hoverTexttures[9];
			
			if(GUILayout.Button(string.Empty,style))
			{
				string content="command=GetSnapshot;url=";
				sendComm.SendSigna(this,content);
			}
		}
		
		// This button only logs the selected-perspective camera when that view is active; it does
		// not switch cameras.
		if(GUILayout.Button("切换三视图"))
		{
			if(Database.state.cameraName==CameraName.Camera_SelectedPerspective)
			{
				Camera lastCamera=Database.state.GetCurrentCamera(CameraName.Camera_SelectedPerspective);
				Debug.Log(lastCamera);
			}
		}

		if(GUILayout.Button("Test_Bug_A"))
		{
			string content="command=LoadSceneXml;url=scene_objects_mat.xml;type=new";
			sendComm.SendSigna(this,content);
		}

		// Test_Bug_B appends a scene argument to the load-home-type command, so a single command
		// names both the home type and the scene XML.
		if(GUILayout.Button("Test_Bug_B"))
		{
			string content="command=LoadHomeType;mid=adfdfs;url=new/huxing_6.6.unity3d;type=new;";
			content+="scene=scene_objects_mat.xml";
			sendComm.SendSigna(this,content);
		}

		// This is stored last so Update can check whether a control used the event. Unity runs
		// Update before OnGUI within a frame, so Update sees the event from an earlier OnGUI pass.
		Database.guiEvent=Event.current;
	}
	
	/// <summary>
	/// An alternative panel of fixed test commands: single and batch loads, material overrides,
	/// undo, XML save and load, and home-type loading. It ends with the same guiEvent bookkeeping
	/// as OnGUI.
	/// </summary>
	void OnGUI_()
	{
		dir=GUILayout.TextField(dir);
		filename=GUILayout.TextField(filename);
		
		if(GUILayout.Button("test_1"))
		{
			string url="file://F:/Unity3d_4.1.0_Projects/Furniture_complete/packages/"+dir+"/"+filename+".unity3d";
			string content="command=LoadObject;mid=abcde-12345;url="+url;
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("self_1"))
		{
			string content="command=LoadObject;mid=abcde-12345;url=self/chaji.unity3d;";
			sendComm.SendSigna(this,content);
		}

		if(GUILayout.Button("bangongyi"))
		{
			string content="command=LoadObject;mid=abcde-12345;url=http://assets.example/AssetBundles/20130517_cf/bangongyi_high.unity3d;";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("Test1"))
		{
			string content="command=LoadObject;mid=abcde-12345;url=chaji.unity3d";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("Test2"))
		{
			string content="command=LoadObject;mid=abcde-12345;url=shafa2.unity3d";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("Single"))
		{
			// A single LoadObject command carries nested asyn=(...) and submat=(...) groups, each
			// naming a sub-object by name and index together with a shader and material
			// properties.
			string content="command=LoadObject;replace=true;mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=1,0,0";
			content+=";asyn=(name=Single;_Color=1,0,0;_SpecColor=0.5,0.88,0.21;index=0;shader=CutOutOpaqueSpecular;_MainTex=AssetBundles/high.jpg;_MainTexScale=3,3)";
			content+=";asyn=(name=multiple1;_Color=1,1,0.6;_MainTex=AssetBundles/cl22.JPG;_Shininess=0.001;_MainTexScale=2,1)";
			content+=";asyn=(name=multiple2)";
			content+=";submat=(maturl=AssetBundles/material_1.unity3d;maturlName=abcde-0001;sub=;shader=CutOutOpaqueBump;index=0;name=Single;_Color=0.33,0.12,0.54;_Shininess=0.9;_MainTexScale=2,3;_MainTex=http://assets.example/AssetBundles/change.jpg);";
			content+="submat=(sub=;shader=OpaqueDiffuse;index=0;name=multiple2;_Color=0.5,0.2,0.1;_Shininess=0.9;_MainTexScale=1,5;_MainTex=http://assets.example/AssetBundles/change.jpg);";
			sendComm.SendSigna(this,content);
		}

		if(GUILayout.Button("Group"))
		{
			string content="command=LoadObject;mid=abcde-12345;url=AssetBundles/f4.0_TestGroup2.unity3d;";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("Delete"))
		{
			string content="command=Delete;type=selected;";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("DeleteAll"))
		{
			string content="command=Delete;type=all;";
			sendComm.SendSigna(this,content);
		}

		if(GUILayout.Button("BatchLoad"))
		{
			// BatchLoad wraps each object in its own content=(...) group: one group bundle with a
			// material override, then the same single bundle at nine positions.
			string content="command=BatchLoad;";
			content+="content=(mid=abcde-20130507;url=AssetBundles/f4.0_TestGroup2.unity3d;position=2,0,0;rotation=;";
			content+="asyn=(maturl=AssetBundles/material_1.unity3d;name=multiple2;index=0;shader=;_MainTex=AssetBundles/high.jpg;_MainTexScale=2,2));";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=0,0,1;submat=(maturl=AssetBundles/material_2.unity3d;sub=;shader=OpaqueDiffuse;index=0;name=Single;_Color=0.1,0.9,0.5));";
			
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=0,0,2);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=0,0,3);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-1,0,1);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-1,0,2);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-1,0,3);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-2,0,1);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-2,0,2);";
			content+="content=(mid=abcde-12345;url=AssetBundles/f4.0_TestSingle2.unity3d;position=-2,0,3);";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("Undo") && Database.undo!=null)
		{
			Database.undo.Pop(Database.selectedObjects);
		}
		
		if(GUILayout.Button("SaveToXML"))
		{
			sendComm.SendSigna(this,"command=CreateSceneObjectsXML;url=");
		}
		
		if(GUILayout.Button("LoadXML"))
		{
			string content="command=LoadSceneXml;url=scene_objects.xml;type=new";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("ReplaceMaterial"))
		{
			string content="command=ReplaceMaterial;";
			content+="shader=OpaqueDiffuse;";
			content+="_Color=0,0,1;";
			content+="_MainTex=AssetBundles/cl22.JPG;";
			content+="_MainTexScale=3,1;";
			content+="_Shininess=0.12";
			sendComm.SendSigna(this,content);
		}

		if(GUILayout.Button("MaterialPackage"))
		{
			string content="command=ReplaceMaterial;";
			content+="maturl=material_1.unity3d;";
			content+="maturlName=sss;";
			content+="_Color=1,0,0";
			sendComm.SendSigna(this,content);
		}
		
		if(GUILayout.Button("ToHomeType"))
		{
			string content="command=LoadHomeType;mid=adfdfs;url=huxing.unity3d;type=new;";
			sendComm.SendSigna(this,content);
		}

		Database.guiEvent=Event.current;
	}
	
	void Update()
	{
		// With exactly one object selected, its Print method runs every frame.
		if(Database.selectedObjects.Count==1)
		{
			Database.selectedObjects[0].Print();
		}

		// If the last OnGUI pass marked its event as used, Update returns here, so neither input
		// forwarding nor any shortcut below runs in that frame.
		if(Database.guiEvent!=null && Database.guiEvent.type==EventType.used)return;
		{
			inputFilter.Update(Database.state.busy);
			signalSends.SendSigna(this,inputFilter);
		}

		// Releasing Z undoes whenever something is selected and an undo stack exists, whether or
		// not Ctrl is held.
		if(Input.GetKeyUp(KeyCode.Z) && Database.selectedObjects.Count>0 && Database.undo!=null)
		{
			Database.undo.Pop(Database.selectedObjects);
		}

		else if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Z) && Database.selectedObjects.Count>0 && Database.undo!=null)
		{
			Database.undo.Pop(Database.selectedObjects);
		}
		
		// Ctrl+Delete requests deleting everything. The plain Delete check below also fires on the
		// same key release and sends a selected-delete command afterwards.
		if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.Delete))
		{
			string content="command=Delete;type=all;";
			sendComm.SendSigna(this,content);
		}
		
		if(Input.GetKeyUp(KeyCode.Delete))
		{
			string content="command=Delete;type=selected;";
			sendComm.SendSigna(this,content);
		}

		if(Input.GetKeyUp(KeyCode.H))
		{
			Debug.Log("h");
			if(Database.selectedObjects.Count>0)
			{
				// The focus point is the average of the selected models' positions: models at
				// (0,0,0) and (2,0,4) send (1,0,2) to sendAnim.
				if(Database.state.cameraName==CameraName.Camera_Perspective || Database.state.cameraName==CameraName.Camera_SelectedPerspective)
				{
					Vector3 dv=Vector3.zero;
					foreach(var item in Database.selectedObjects)
					{
						dv+=item.model.transform.position;
					}
					dv/=Database.selectedObjects.Count;
					sendAnim.SendSigna(this,dv);
				}
			}
		}

		if(Input.GetKeyUp(KeyCode.End))
		{
			PutOnFloorOrOther();
		}

		// Because the condition also accepts a bare GetKeyUp(V), releasing V copies whether or not
		// Ctrl is held.
		if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.V) || Input.GetKeyUp(KeyCode.V))
		{
			Copies();
		}

	}

	/// <summary>
	/// Levels each selected model to its yaw, drops it onto the highest surface below it in the
	/// PreDeleteLayer layer, then records the new state for undo.
	/// </summary>
	void PutOnFloorOrOther()
	{
		if(Database.selectedObjects.Count>0 && !Database.state.busy)
		{
			if(Database.state.cameraName==CameraName.Camera_Perspective || Database.state.cameraName==CameraName.Camera_SelectedPerspective)
			{
				foreach(var item in Database.selectedObjects)
				{
					ObjectData objectData=item.container.GetComponent<ObjectData>();
					Quaternion sq=objectData.initRotation;
					Quaternion tq=item.model.transform.rotation;
					Quaternion qq=tq*sq;
					// Zeroing the x and z Euler angles keeps only the yaw, which stands the model
					// upright before its bounds are transformed.
					Vector3 euler=tq.eulerAngles;
					euler.x=0;euler.z=0;
					item.model.transform.rotation=Quaternion.Euler(euler);
					Matrix4x4 M=item.model.transform.localToWorldMatrix;
					int layer=LayerMask.NameToLayer(LayerName.PreDeleteLayer.ToString());
					float max=0;
					// Points 4 to 7 of modeBounds are cast straight down, and the highest hit
					// among them becomes the resting height. If none of them hits, the height
					// stays at 0.
					for(int i=4;i<8;++i)
					{
						Vector3 v=M.MultiplyPoint(item.modeBounds[i]);
						RaycastHit hit;
						if(Physics.Raycast(v,-Vector3.up,out hit,float.PositiveInfinity,(1<<layer)))
						{
							max=Mathf.Max(max,hit.point.y);
						}
					}
					// The model moves vertically so that bound point 4 lands at that height: with
					// the point at y=1.3 and the highest hit at y=0.5, the model drops by 0.8.
					Vector3 fv=M.MultiplyPoint(item.modeBounds[4]);
					Vector3 p=item.model.transform.position;
					p.y-=fv.y-max;
					item.model.transform.position=p;
				}
				// One undo entry is pushed for the whole selection after all models have moved.
				Database.undo.Push(Database.selectedObjects);
			}
		}
	}

	/// <summary>
	/// Duplicates the selection by sending one BatchLoad command with a content=(...) group for
	/// each object, carrying its mid, url, an offset position and its rotation. Before sending,
	/// batchReturnInfo is set to a copy-specific value.
	/// </summary>
	void Copies()
	{
		if(Database.selectedObjects.Count>0 && !Database.state.busy)
		{
			if(Database.state.cameraName==CameraName.Camera_Perspective || Database.state.cameraName==CameraName.Camera_SelectedPerspective)
			{
				Vector3 d=new Vector3(0.2f,0,0.2f);
				List<string> contents=new List<string>();
				foreach(var item in Database.selectedObjects)
				{
					ObjectData objectData=item.container.GetComponent<ObjectData>();
					
					string mid="mid="+objectData.lp.mid;
					string url="url="+objectData.lp.url;
					// The copy is offset by 0.2 on x and z: a model at (1,0,2) is copied to
					// (1.2,0,2.2), formatted with Database.floatPrecision.
					string position="position="+HomeTypeCore.Utility.Vector3ToString(item.model.transform.position+d,Database.floatPrecision);
					string rotation="rotation="+Utility.QuaternionToString(item.model.transform.rotation,Database.floatPrecision);
					rotation="rotation="+item.model.transform.rotation.ToString("f4");
					contents.Add("content=("+mid+";"+url+";"+position+";"+rotation+")");
				}
				// string.Join puts semicolons only between groups, so no separator follows the
				// last one.
				string content="command=BatchLoad;"+string.Join(";",contents.ToArray());
				Database.batchReturnInfo="LoadObjects_Success_Copy";
				sendComm.SendSigna(this,content);
			}
		}
	}

}
