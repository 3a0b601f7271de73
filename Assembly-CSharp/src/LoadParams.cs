/*
 * Turns a parsed command dictionary (key to list of values) into a LoadParams record, and formats
 * objects as short info strings. Parse reads each single-value key into a field with a fixed
 * fallback. It takes the character, light, asyn and submat lists whole. It returns a record only
 * when both mid and url are non-empty; only then are placement, md5 and the material parameter
 * lists filled in. The GetObjectInfoString overloads read mid and url from the lp member of an
 * ObjectData component on the object's container.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HomeTypeCore;

/// <summary>
/// Public data record for one object to load, including door or hole placement and material
/// overrides; Parse sets its fields directly.
/// </summary>
public class LoadParams
{
#region property

    public string productId;
    public string mid;
    public string url;    
    public string purl;
    public string createTime;
    public Vector3 position;
    public Vector3 scale;
    public Quaternion rotation;
    public string md5;
    public bool replace;
    public List<string> characterPQ;
    public List<string> lights;//characters & lights
    /// <summary>
    /// asynParams and submats stay null unless their key is present, and mixPrams is built only
    /// when at least one of them is non-null.
    /// </summary>
    public List<MaterialParams> asynParams;
    public List<MaterialParams> submats;
    public string type;
    public string scene;
    public string title;
    public FurnitureAnimType animType;//animtype
    public LayerName objLayer;
    public List<MaterialParams> mixPrams;

    public Vector3 size;//door
    public string homeId;
    public string wallName;
    public DoorDirction direction;//direction
    public HoleType holeType;
    public string iconMatResource;
    public Vector3 offsetPosition;
    public Quaternion offsetRotation;
    public bool update;
    public List<Vector3> planeVertices;
    public string adhere;
    public float value;
    public string posFlag;
    public string modelFlag;
    public string speed;//animated material speed control
    public int atBuildLayer;//object used layer 
#endregion

    public LoadParams()
    {
    }

	public static LoadParams Copy()
	{
		return null;
	}

    /// <summary>
    /// A key that is missing, or that carries more than one value, falls back to its default. For
    /// example, a position key with two entries is ignored and defaultp is used instead.
    /// </summary>
    public static LoadParams Parse(Dictionary<string, List<string>> keyValue, Vector3 defaultp, Quaternion defaultq, Vector3 defaults)
    {
        LoadParams lp = new LoadParams();
        lp.productId = keyValue.ContainsKey("productId") && keyValue["productId"].Count == 1 ? keyValue["productId"][0] : string.Empty;
        lp.mid = keyValue.ContainsKey("mid") && keyValue["mid"].Count == 1 ? keyValue["mid"][0] : string.Empty;
		lp.url = keyValue.ContainsKey("url") && keyValue["url"].Count == 1 ? keyValue["url"][0] : string.Empty;
		lp.createTime = keyValue.ContainsKey("createTime") && keyValue["createTime"].Count == 1 ? keyValue["createTime"][0] : string.Empty;
		// replace and update are false unless given exactly once.
		lp.replace = keyValue.ContainsKey("replace") && keyValue["replace"].Count == 1 ? HomeTypeCore.Utility.ParseBool(keyValue["replace"][0]) : false;
        // No Count check here, so every character and light value is kept. The field refers to the
        // dictionary's own list rather than a copy, so later edits to that list show up here.
        lp.characterPQ = keyValue.ContainsKey("character") ? keyValue["character"] : null;
        lp.lights = keyValue.ContainsKey("light") ? keyValue["light"] : null;
        lp.type = keyValue.ContainsKey("type") && keyValue["type"].Count == 1 ? keyValue["type"][0] : string.Empty;
        lp.scene = keyValue.ContainsKey("scene") && keyValue["scene"].Count == 1 ? keyValue["scene"][0] : string.Empty;
        // Enum.Parse throws on a name the enum does not define, so a bad animType, objLayer,
        // dirction or holeType value aborts the whole parse rather than falling back.
        lp.animType = keyValue.ContainsKey("animType") && keyValue["animType"].Count == 1 ? (FurnitureAnimType)Enum.Parse(typeof(FurnitureAnimType), keyValue["animType"][0]) : FurnitureAnimType.NONE;
        lp.objLayer = keyValue.ContainsKey("objLayer") && keyValue["objLayer"].Count == 1 ? (LayerName)Enum.Parse(typeof(LayerName), keyValue["objLayer"][0]) : LayerName.Furniture_Invisible;
        lp.title = keyValue.ContainsKey("title") && keyValue["title"].Count == 1 ? keyValue["title"][0] : string.Empty;
        lp.homeId = keyValue.ContainsKey("homeId") && keyValue["homeId"].Count == 1 ? keyValue["homeId"][0] : string.Empty;
        lp.wallName = keyValue.ContainsKey("wallName") && keyValue["wallName"].Count == 1 ? keyValue["wallName"][0] : string.Empty;
        // size falls back to defaultp, the same default passed for position, not to defaults.
        lp.size = keyValue.ContainsKey("size") && keyValue["size"].Count == 1 ? HomeTypeCore.Utility.ParseVector<Vector3>(keyValue["size"][0]) : defaultp;
        // The door direction is read from the key spelled dirction; a key named direction is not
        // looked at.
        lp.direction = keyValue.ContainsKey("dirction") && keyValue["dirction"].Count == 1 ? (DoorDirction)Enum.Parse(typeof(DoorDirction), keyValue["dirction"][0]) : DoorDirction.Others;
        lp.holeType = keyValue.ContainsKey("holeType") && keyValue["holeType"].Count == 1 ? (HoleType)Enum.Parse(typeof(HoleType), keyValue["holeType"][0]) : HoleType.Door;
        lp.iconMatResource = keyValue.ContainsKey("iconMatResource") && keyValue["iconMatResource"].Count == 1 ? keyValue["iconMatResource"][0] : string.Empty;
        lp.offsetPosition = keyValue.ContainsKey("offsetPosition") && keyValue["offsetPosition"].Count == 1 ? HomeTypeCore.Utility.ParseVector<Vector3>(keyValue["offsetPosition"][0]) : Vector3.zero;
        lp.offsetRotation = keyValue.ContainsKey("offsetRotation") && keyValue["offsetRotation"].Count == 1 ? HomeTypeCore.Utility.ParseRotation(keyValue["offsetRotation"][0]) : Quaternion.identity;
        lp.update = keyValue.ContainsKey("update") && keyValue["update"].Count == 1 ? HomeTypeCore.Utility.ParseBool(keyValue["update"][0]) : false;
        lp.adhere = keyValue.ContainsKey("adhere") && keyValue["adhere"].Count == 1 ? keyValue["adhere"][0] : string.Empty;
        lp.value = keyValue.ContainsKey("value") && keyValue["value"].Count == 1 ? HomeTypeCore.Utility.ParseFloat(keyValue["value"][0]) : 0f;
        lp.posFlag = keyValue.ContainsKey("posFlag") && keyValue["posFlag"].Count == 1 ? keyValue["posFlag"][0] : string.Empty;
        lp.speed = keyValue.ContainsKey("speed") && keyValue["speed"].Count == 1 ? keyValue["speed"][0] : string.Empty;
        lp.modelFlag = keyValue.ContainsKey("modelFlag") && keyValue["modelFlag"].Count == 1 ? keyValue["modelFlag"][0] : string.Empty;
        lp.atBuildLayer = keyValue.ContainsKey("atBuildLayer") && keyValue["atBuildLayer"].Count == 1 ? (int)HomeTypeCore.Utility.ParseInt(keyValue["atBuildLayer"][0]) : 0;
        // planeVertices stays null when the key is absent, and the vertex dump below only runs
        // when it was given.
        lp.planeVertices = keyValue.ContainsKey("planeVertices") && keyValue["planeVertices"].Count == 1 ? Utility.GetVector3List(keyValue["planeVertices"][0]) : null;
        
        if (lp.planeVertices != null)
        {
            Utility.PrintVector(lp.planeVertices);
            Debug.Log("?????????????????????????????????????????????????????????????" + lp.position);
        }
        Debug.Log(lp.mid + "," + lp.url);

        Debug.Log(lp.atBuildLayer);


		// Without both mid and url the method returns null and everything parsed above is
		// discarded, so callers must treat null as a rejected command. Position, rotation, scale
		// and md5 are only read past this check.
		if (lp.mid != string.Empty && lp.url != string.Empty)
		{				
				lp.position = keyValue.ContainsKey("position") && keyValue["position"].Count == 1 ? HomeTypeCore.Utility.ParseVector<Vector3>(keyValue["position"][0]) : defaultp;                       
				lp.rotation = keyValue.ContainsKey("rotation") && keyValue["rotation"].Count == 1 ? HomeTypeCore.Utility.ParseRotation(keyValue["rotation"][0]) : defaultq;                       
				lp.scale = keyValue.ContainsKey("scale") && keyValue["scale"].Count == 1 ? HomeTypeCore.Utility.ParseVector<Vector3>(keyValue["scale"][0]) : defaults;                       
				// md5 hashes url followed directly by scene; for url "a/b" and scene "s1" the
				// input is "a/bs1", so the same url under another scene gets a different md5.
				lp.md5 = HomeTypeCore.Utility.MD5Encrypt(lp.url + lp.scene);                       
                // asyn and submat may carry several entries; each list is handed whole to
                // ParseMaterialParam.
                if (keyValue.ContainsKey("asyn"))                                          
                    lp.asynParams = Utility.ParseMaterialParam(keyValue["asyn"]);                       
                if (keyValue.ContainsKey("submat"))                                          
                    lp.submats = Utility.ParseMaterialParam(keyValue["submat"]);                       
                MaterialParams.PrintList(lp.submats);
                
                // When only one of asynParams or submats exists, the other is passed as null to
                // GetMixMaterialParamList.
                if (lp.asynParams != null || lp.submats != null)
                	lp.mixPrams = MaterialParams.GetMixMaterialParamList(lp.asynParams, lp.submats);
                MaterialParams.PrintList(lp.mixPrams);
				return lp;
		}
        return null;
    }//function end

    /// <summary>
    /// Returns "object=()" when the container has no ObjectData. Otherwise, for mid 12, url x and 3
    /// children, it returns "object=(mid=12;url=x;count=3)".
    /// </summary>
    public static string GetObjectInfoString(GameObject container)
    { 
        List<string> info = new List<string>();

        ObjectData data = container.GetComponent<ObjectData>();
        if (data != null)
        {
            info.Add("mid=" + data.lp.mid);
            info.Add("url=" + data.lp.url);            
            info.Add("count=" + container.transform.childCount);           
        }

        return "object=(" + string.Join(";", info.ToArray()) + ")";
    }

    /// <summary>
    /// Joins one object=(...) entry per selected object behind "Selected=". Two objects give
    /// "Selected=object=(...);object=(...)", and an empty list gives "Selected=".
    /// </summary>
    public static string GetObjectInfoString(List<SelectedObject> list, CameraName name)
    {
        List<string> info = new List<string>();
        foreach (SelectedObject so in list)
        {
            info.Add(GetObjectInfoString(so, name));           
        }
        return "Selected="+string.Join(";", info.ToArray());
    }

    /// <summary>
    /// Adds the camera name, the model's name and the sub-names joined by commas, with the fields
    /// separated by semicolons.
    /// </summary>
    public static string GetObjectInfoString(SelectedObject so, CameraName name)
    {       
        List<string> info = new List<string>();
        ObjectData data = so.container.GetComponent<ObjectData>();       
        
        info.Add("camera=" + name.ToString());
        info.Add("mid=" + data.lp.mid);
        info.Add("url=" + data.lp.url);
        info.Add("model=" + so.model.name);
        info.Add("subname=" + string.Join(",", so.subNameList.ToArray()));     
        return "object=(" + string.Join(";", info.ToArray()) + ")";           
    }

}//class end
