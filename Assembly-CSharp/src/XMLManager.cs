/*
 * Reads and writes the XML this program uses. A config document's single-occurrence tags become
 * static Database settings. A material list becomes name lookups. A saved home holds a homeType
 * block of polygons plus furniture containers. Saving builds an info root, adds polygons through
 * GetPolygonDefinition, adds furniture through GetAllModels or GetAllModelsFromParam, and returns
 * the document or an indented string. ParseHomeXML reverses this: it refills Database and
 * Database.pd, then hands the same document to ParseSceneObjectsXML, which flattens containers
 * into "content=(...)" strings. ParseConfig must succeed before config values are real, and
 * Database.server must be set before URLs are built.
 */
using System.Collections.Generic;
using System;
using System.Xml;
using System.Text;
using UnityEngine;
using HomeTypeCore;

/// <summary>
/// The only instance state is config. Every other result is written to static Database fields, so
/// separate XMLManager instances read and overwrite the same values.
/// </summary>
public class XMLManager {
	/// <summary>
	/// Holds the document loaded by ParseConfig. It is null until a load succeeds, and it is set
	/// back to null after a failed load. ParseConfigValue and ParseShaderList test it for null. The
	/// three ParseDefault methods dereference it directly, so they need a successful ParseConfig
	/// first.
	/// </summary>
	public XmlDocument config;

	/// <summary>
	/// Does nothing, so config starts null and every config-based read falls back to empty values
	/// until ParseConfig is called.
	/// </summary>
	public XMLManager() {

	}

	#region Prase Config XML

	/// <summary>
	/// Fills Database.vrayMaterials from a tree with four levels under the info root. A group, a
	/// type and a material element together form each key, and the material's children hold the
	/// names. Returns true on success. Returns false after any exception and logs only "ERROR".
	/// </summary>
	public bool ParseVrayMaterialList(string xmlstring) {
		try {
			XmlDocument doc = new XmlDocument();
			// With a null resolver, LoadXml does not fetch external DTDs or entities referenced by
			// the input.
			doc.XmlResolver = null;
			doc.LoadXml(xmlstring);
			// The dictionary is replaced before any parsing, so a failure leaves a new, partly
			// filled map rather than the previous one.
			Database.vrayMaterials = new Dictionary<string, List<string>>();
			string elementName = "info";
			// The document root must be "info". Otherwise SelectSingleNode returns null, the
			// access throws and the method returns false.
			XmlNodeList roots = doc.SelectSingleNode(elementName).ChildNodes;
			// Each level is walked with ChildNodes, and only the node names are used for the key.
			// The depth is fixed: exactly three element levels lie above the name nodes.
			foreach (XmlNode root in roots) {
				UnityEngine.Debug.Log("-" + root.Name);
				XmlNodeList typess = root.ChildNodes;
				foreach (XmlNode types in typess) {
					UnityEngine.Debug.Log("--" + types.Name);
					XmlNodeList mats = types.ChildNodes;
					foreach (XmlNode mat in mats) {
						UnityEngine.Debug.Log("---" + mat.Name);

						// The key is the three element names joined by dots. Example: root "a",
						// type "b", material "c" gives "a.b.c".
						string key = root.Name + "." + types.Name + "." + mat.Name;
						// Each child of a material element contributes only its InnerText. The
						// child's own element name is logged and otherwise ignored.
						XmlNodeList names = mat.ChildNodes;
						List<string> match = new List<string>();
						foreach (XmlNode name in names) {
							UnityEngine.Debug.Log("----" + name.Name);
							// Empty names are skipped, so a material element with no text maps to
							// an empty list.
							if (name.InnerText != string.Empty) {
								// Each name is stored twice, bare and with " (Instance)", because
								// Unity appends that suffix to material copies made at runtime.
								// Contains keeps either form from being added twice.
								if (!match.Contains(name.InnerText))
									match.Add(name.InnerText);
								if (!match.Contains(name.InnerText + " (Instance)"))
									match.Add(name.InnerText + " (Instance)");
							}
						}
						// A repeated path makes Dictionary.Add throw. The catch then returns false
						// and leaves vrayMaterials partly filled.
						Database.vrayMaterials.Add(key, match);
					}
				}
			}
		} catch{
			// Malformed XML, a missing info root and a repeated key path all end here with the
			// same false result.
			UnityEngine.Debug.Log("ERROR");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Loads config text into the config field, where ParseConfigValue, ParseShaderList and the
	/// ParseDefault methods look it up. Returns true only when LoadXml succeeds.
	/// </summary>
	public bool ParseConfig(string config) {
		try {
			this.config = new XmlDocument();
			this.config.XmlResolver = null;
			this.config.LoadXml(config);
		} catch {
			// A failed load leaves config null. ParseConfigValue then parses an empty string for
			// every key.
			this.config = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks the tag up anywhere in config with GetElementsByTagName, so nesting depth does not
	/// matter, and converts the text with ParseStringValue. Callers unbox the result, for example
	/// (float) for typeof(float). An unboxing cast needs the exact boxed type, so each type
	/// argument and its cast must agree. Example: a single &lt;homeHeight&gt;2.8&lt;/homeHeight&gt;
	/// with typeof(float) returns whatever ParseStringValue makes of "2.8".
	/// </summary>
	public object ParseConfigValue(string name, Type type) {
		string val = string.Empty;
		if (this.config != null) {
			try {
				// Tag names are matched case-sensitively, as XML element names are.
				XmlNodeList nodelist = this.config.GetElementsByTagName(name);
				// A value is used only when the tag name occurs exactly once. Both absent and
				// repeated tags fall back to an empty string.
				if (1 == nodelist.Count) {
					val = nodelist[0].InnerText;
				}
			} catch (Exception e) {
				UnityEngine.Debug.Log(e);
				val = string.Empty;
			}
		}
		// Whatever ParseStringValue returns for an empty string becomes the default for a missing
		// key.
		return HomeTypeCore.Utility.ParseStringValue(val, type);
	}

	/// <summary>
	/// Maps each shader element's name attribute to its text, searching the whole config. A shader
	/// element without a name attribute gets the empty-string key, because GetAttribute returns ""
	/// for a missing attribute. With no config loaded, the method returns an empty map.
	/// </summary>
	public Dictionary<string, string> ParseShaderList() {
		Dictionary<string, string> durMap = new Dictionary<string, string>();
		if (this.config != null) {
			XmlNodeList nodelist = this.config.GetElementsByTagName("shader");
			// GetElementsByTagName returns only elements, so the XmlElement cast in this foreach
			// holds for every node.
			foreach (XmlElement node in nodelist) {
				// A repeated shader name makes Dictionary.Add throw, and nothing here catches it.
				durMap.Add(node.GetAttribute("name"), node.InnerText);
			}
		}
		return durMap;
	}

	public void ParseTradeId() {
		// Twenty tradeId_* tags are copied one for one into Database fields of the same name. A
		// missing or repeated tag stores whatever ParseStringValue returns for an empty string
		// with typeof(string).
		Database.tradeId_userLogin = (string)(this.ParseConfigValue("tradeId_userLogin", typeof(string)));
		Database.tradeId_userLogout = (string)(this.ParseConfigValue("tradeId_userLogout", typeof(string)));
		Database.tradeId_saveFeedback = (string)(this.ParseConfigValue("tradeId_saveFeedback", typeof(string)));
		Database.tradeId_queryMyRoomList = (string)(this.ParseConfigValue("tradeId_queryMyRoomList", typeof(string)));
		Database.tradeId_queryRoomList = (string)(this.ParseConfigValue("tradeId_queryRoomList", typeof(string)));
		Database.tradeId_queryRoom = (string)(this.ParseConfigValue("tradeId_queryRoom", typeof(string)));
		Database.tradeId_checkModelList = (string)(this.ParseConfigValue("tradeId_checkModelList", typeof(string)));
		Database.tradeId_addRoom = (string)(this.ParseConfigValue("tradeId_addRoom", typeof(string)));
		Database.tradeId_updateRoom = (string)(this.ParseConfigValue("tradeId_updateRoom", typeof(string)));
		Database.tradeId_queryModelList = (string)(this.ParseConfigValue("tradeId_queryModelList", typeof(string)));
		Database.tradeId_queryMaterialList = (string)(this.ParseConfigValue("tradeId_queryMaterialList", typeof(string)));
		Database.tradeId_queryAreaList = (string)(this.ParseConfigValue("tradeId_queryAreaList", typeof(string)));
		Database.tradeId_queryArea = (string)(this.ParseConfigValue("tradeId_queryArea", typeof(string)));
		Database.tradeId_queryPartList = (string)(this.ParseConfigValue("tradeId_queryPartList", typeof(string)));
		Database.tradeId_queryAllClass = (string)(this.ParseConfigValue("tradeId_queryAllClass", typeof(string)));
		Database.tradeId_checkLogin = (string)(this.ParseConfigValue("tradeId_checkLogin", typeof(string)));
		Database.tradeId_deleteRoom = (string)(this.ParseConfigValue("tradeId_deleteRoom", typeof(string)));
		Database.tradeId_addRendering = (string)(this.ParseConfigValue("tradeId_addRendering", typeof(string)));
		Database.tradeId_queryPendingRendering = (string)(this.ParseConfigValue("tradeId_queryPendingRendering", typeof(string)));
		Database.tradeId_updateRenderingStatus = (string)(this.ParseConfigValue("tradeId_updateRenderingStatus", typeof(string)));
	}


	public void ParseInstruct() {
		// The four response-field values below are stored as read. The three URL tags that follow
		// are appended to Database.server.
		Database.retCode = (string)(this.ParseConfigValue("retCode", typeof(string)));
		Database.retMsg = (string)(this.ParseConfigValue("retMsg", typeof(string)));
		Database.jsessionid = (string)(this.ParseConfigValue("jsessionid", typeof(string)));
		Database.respond_success = (string)(this.ParseConfigValue("respond_success", typeof(string)));
		// Database.server must be set before this runs, or these URLs lose their host prefix.
		Database.jsonURL = Database.server + (string)this.ParseConfigValue("jsonURL", typeof(string));
		// If ParseStringValue returns null for a missing tag, string concatenation treats the null
		// as empty, so the URL becomes just the server prefix.
		Database.newUserLogin = Database.server + (string)this.ParseConfigValue("newUserLogin", typeof(string));
		Database.forgetPassworld = Database.server + (string)this.ParseConfigValue("forgetPassworld", typeof(string));
		UnityEngine.Debug.Log(Database.jsonURL);
	}

	//读取空间，风格，户型配置
	public void ParseTypeStyleSpace() {
		// Split on an empty value returns one empty element, not an empty array.
		Database.roomTypeArray = ((string)this.ParseConfigValue("typeNames", typeof(string))).Split(',');
		// Each comma list becomes one array entry per part. Split keeps empty parts, so "a,,b"
		// gives three entries with an empty middle one, and "a," gives a trailing empty entry.
		Database.roomStyleArray = ((string)this.ParseConfigValue("styleNames", typeof(string))).Split(',');
		Database.roomSpaceArray = ((string)this.ParseConfigValue("spaceNames", typeof(string))).Split(',');
	}

	/// <summary>
	/// Reads the room geometry, selection, snapshot and animation settings from config. Each tag is
	/// read once per call and overwrites the Database field, so calling this again after a new
	/// ParseConfig refreshes every value.
	/// </summary>
	public void ParseRoomData() {
		// homeHeight is the one tag here whose Database field has a different name,
		// defaultLayerHeight. Every other setting uses the tag's own name.
		Database.defaultLayerHeight = (float)this.ParseConfigValue("homeHeight", typeof(float));
		Database.homeWallThick = (float)this.ParseConfigValue("homeWallThick", typeof(float));
		Database.homeBalconyHeight = (float)this.ParseConfigValue("homeBalconyHeight", typeof(float));
		Database.BalconyHandrailGap = (float)this.ParseConfigValue("BalconyHandrailGap", typeof(float));
		Database.BalconyHandrailHeight = (float)this.ParseConfigValue("BalconyHandrailHeight", typeof(float));
		Database.ceilingBorder = (float)this.ParseConfigValue("ceilingBorder", typeof(float));
		Database.loopThreshold = (float)this.ParseConfigValue("loopThreshold", typeof(float));
		Database.doorChangeDirThreshold = (float)this.ParseConfigValue("doorChangeDirThreshold", typeof(float));
		Database.selectZoffset = (float)ParseConfigValue("selectZoffset", typeof(float));
		Database.rotationAngle = (float)ParseConfigValue("rotationAngle", typeof(float));
		Database.deviation = (float)ParseConfigValue("deviation", typeof(float));
		// snapshotWidth is the only integer setting. It is requested with typeof(int) and unboxed
		// with (int), so the two must stay in step.
		Database.snapshotWidth = (int)ParseConfigValue("snapshotWidth", typeof(int));
		Database.animFullTime = (float)ParseConfigValue("animFullTime", typeof(float));
		// Animation names follow the same comma-split rules as the type, style and space lists.
		Database.animDefineNames = ((string)this.ParseConfigValue("animDefineNames", typeof(string))).Split(',');
		Database.animReturnWait = (float)ParseConfigValue("animReturnWait", typeof(float));
		// The list is rebuilt on each call, so earlier entries never accumulate.
		Database.systemManager = new List<string>();
		// Example: "x,y" gives the list [x, y]. An empty tag still adds one empty entry, because
		// Split on "" returns one element.
		Database.systemManager.AddRange(((string)ParseConfigValue("systemManager", typeof(string))).Split(','));
	}


	#endregion

	#region Save Xml


	//保存本地模型场景XML
	public string CreateSceneObjectsXML() {
		// Serialises only the placed furniture. It writes an info root with the scene version,
		// optional home-type attributes, and one container per object from GetAllModels. Returns
		// the indented text from GetXMLString. The XmlDocument itself is not kept.
		XmlDocument doc = new XmlDocument();
		XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
		// DocumentElement is still null here, and InsertBefore with a null reference node appends
		// at the end of an empty child list, which places the declaration ahead of the root added
		// later.
		doc.InsertBefore(xmldecl, doc.DocumentElement);
		XmlElement rootElement = doc.CreateElement("info");
		rootElement.SetAttribute("scene_version", Database.scene_version);//记录场景version
		// HomeMD5List must be non-null, because only its Count is tested.
		if (Database.HomeMD5List.Count > 0) {
			// The first HomeMD5List entry is taken as the name of the home-type object. Its mid
			// and url are recorded only if that object still exists with data.
			GameObject go = GameObject.Find(Database.HomeMD5List[0]) as GameObject;
			if (go != null) {
				ObjectData data = go.GetComponent<ObjectData>();
				if (data != null) {
					if (data.lp != null) {
						// These two attributes go only on the root. If the same object's name is
						// also in MD5List, GetAllModels writes it again as an ordinary container.
						rootElement.SetAttribute("homeTypeID", data.lp.mid);
						rootElement.SetAttribute("homeTypeRUL", data.lp.url);
					}
				}
			}
		}
		doc.AppendChild(rootElement);
		GetAllModels(ref doc, rootElement);
		// A debug copy is written only when running in the Windows editor.
		if (Application.platform == RuntimePlatform.WindowsEditor)
			SaveXML(@"d:/scene_objects.xml", doc);
		// The returned text includes the XML declaration, because the declaration is a child of
		// the document and WriteContentTo writes every child.
		return GetXMLString(doc);
	}



	//写入场景中所有模型
	public void GetAllModels(ref XmlDocument doc, XmlElement elementRoot) {
		//首先获取当前场景，包括风格中的所有模型等
		object[] datas = Database.MD5List.ConvertAll(GameObject.Find).FindAll(g => g != null).ToArray();
		// The array is typed object[], but every element came from GameObject.Find, so the
		// GameObject cast in the foreach holds.
		foreach (GameObject go in datas) {
			ObjectData data = go.GetComponent<ObjectData>();
			// An object without ObjectData, or whose lp is null, produces no container at all. It
			// is skipped silently.
			if (data != null) {
				if (data.lp != null) {
					XmlElement container = doc.CreateElement("container");
					// childCount is recorded so the loader knows how many placed copies share this
					// container.
					container.SetAttribute("childCount", go.transform.childCount.ToString());
					elementRoot.AppendChild(container);
					// setLayer and animType are written with ToString. ParseSceneObjectsXML later
					// copies their text into the objLayer and animType entries unchanged.
					container.SetAttribute("setLayer", data.lp.objLayer.ToString());
					container.SetAttribute("animType", data.lp.animType.ToString());
					XmlElement parm = doc.CreateElement("param");
					XmlElement sid = doc.CreateElement("sid");
					// sid is written for each container, but both ParseSceneObjectsXML overloads
					// read only mid and url from param.
					sid.InnerText = go.name;
					parm.AppendChild(sid);
					XmlElement mid = doc.CreateElement("mid");
					mid.InnerText = data.lp.mid;
					parm.AppendChild(mid);
					XmlElement url = doc.CreateElement("url");
					url.InnerText = data.lp.url;
					parm.AppendChild(url);
					XmlElement purl = doc.CreateElement("purl");
					purl.InnerText = data.lp.purl;
					parm.AppendChild(purl);

					// asynInfo and submatInfo are always created, even when empty, so every
					// container has the same four children.
					XmlElement _asynInfo = doc.CreateElement("asynInfo");

					if (data.lp.asynParams != null) {
						foreach (HomeTypeCore.MaterialParams item in data.lp.asynParams) {
							XmlElement _asyn = doc.CreateElement("asyn");

							// GetEffectiveParamString turns one MaterialParams item into key/value
							// strings, formatted with floatPrecision. Each key becomes an element
							// name and each value its text. A key that is not a valid XML name
							// makes CreateElement throw.
							Dictionary<string, string> dict_asyn = HomeTypeCore.MaterialParams.GetEffectiveParamString(item, Database.floatPrecision);
							// A null map still leaves an empty asyn element, so the number of asyn
							// elements always equals the number of asynParams items.
							if (dict_asyn != null) {
								foreach (KeyValuePair<string, string> align in dict_asyn) {
									XmlElement node = doc.CreateElement(align.Key);
									node.InnerText = align.Value;
									_asyn.AppendChild(node);
								}
							}
							_asynInfo.AppendChild(_asyn);
						}
					}
					XmlElement _submatInfo = doc.CreateElement("submatInfo");

					if (data.lp.mixPrams != null) {
						foreach (HomeTypeCore.MaterialParams item in data.lp.mixPrams) {
							XmlElement _submat = doc.CreateElement("submat");
							// Same shape as asyn, built from the mixPrams items and placed under
							// submatInfo.
							Dictionary<string, string> dict_submat = HomeTypeCore.MaterialParams.GetEffectiveParamString(item, Database.floatPrecision);
							if (dict_submat != null) {
								foreach (KeyValuePair<string, string> align in dict_submat) {
									XmlElement node = doc.CreateElement(align.Key);
									node.InnerText = align.Value;
									_submat.AppendChild(node);
								}
							}
							_submatInfo.AppendChild(_submat);
						}
					}

					XmlElement _sub = doc.CreateElement("sub");
					// Each child transform is one placed copy. World position and rotation are
					// stored, but scale is local.
					foreach (Transform subs in go.transform) {
						XmlElement subObject = doc.CreateElement("subObject");
						XmlElement postion = doc.CreateElement("position");
						// Vectors and rotations go through GetToString with floatPrecision, the
						// same precision setting that SaveContent uses for stored numbers.
						postion.InnerText = HomeTypeCore.Utility.GetToString(subs.transform.position, Database.floatPrecision);
						subObject.AppendChild(postion);
						XmlElement rotation = doc.CreateElement("rotation");
						rotation.InnerText = HomeTypeCore.Utility.GetToString(subs.transform.rotation, Database.floatPrecision);
						subObject.AppendChild(rotation);

						XmlElement scale = doc.CreateElement("scale");
						scale.InnerText = HomeTypeCore.Utility.GetToString(subs.transform.localScale, Database.floatPrecision);
						subObject.AppendChild(scale);

						XmlElement adhereNode = doc.CreateElement("adhere");
						// Every child must carry ModelData, or GetComponent returns null and this
						// line throws.
						adhereNode.InnerText = subs.GetComponent<ModelData>().adhere;
						subObject.AppendChild(adhereNode);

						XmlElement layerNode = doc.CreateElement("atBuildLayer");
						// atBuildLayer is written with ToString. ParseSceneObjectsXML passes this
						// text through without parsing it.
						layerNode.InnerText = subs.GetComponent<ModelData>().atBuildLayer.ToString();
						subObject.AppendChild(layerNode);

						_sub.AppendChild(subObject);
					}
					// The children are appended in the order param, asynInfo, submatInfo, sub. The
					// readers find them by tag, so the order is for readability of the file.
					container.AppendChild(parm);
					container.AppendChild(_asynInfo);
					container.AppendChild(_submatInfo);
					container.AppendChild(_sub);
				}
			}
		}
	}

	/// <summary>
	/// Copies every container of pd.contentDoc into doc. Before copying, it rewrites each
	/// subObject's adhere id through pd.idKeys. The rewrite edits pd.contentDoc in place, so the
	/// changed adhere texts stay in that document after the call.
	/// </summary>
	void GetAllModelsFromParam(ref XmlDocument doc, XmlElement elementRoot, ProductData pd) {

		UnityEngine.Debug.LogError("HHHHHHHHHHHHHHHHHHHHHHHHHH");
		// The loop only edits text and imports copies, so the live list returned here does not
		// change while it is being iterated.
		XmlNodeList containers = pd.contentDoc.GetElementsByTagName("container");
		if (containers != null) {
			foreach (XmlElement item in containers) {
				XmlNodeList subObjs = item.GetElementsByTagName("subObject");
				foreach (XmlElement item1 in subObjs) {
					// A missing adhere element is treated as empty and left untouched.
					string _adhere = item1.SelectSingleNode("adhere") != null ? item1.SelectSingleNode("adhere").InnerText : string.Empty;

					UnityEngine.Debug.LogError(_adhere);
					if (!string.IsNullOrEmpty(_adhere)) {
						// The adhere text is read as "id@rest". Only the part before the first '@'
						// is looked up in idKeys. Example: "12@wall" with idKeys["12"]="40"
						// becomes "40@wall".
						string[] _vs = _adhere.Split('@');
						// Text without '@' leaves the whole value in _vs[0], so the full value is
						// looked up and, when mapped, replaced outright. Example: "12" with
						// idKeys["12"]="40" becomes "40".
						if (pd.idKeys.ContainsKey(_vs[0])) {
							UnityEngine.Debug.LogError("Replace...");
							// Only the leading id is swapped; the text after it is kept as is.
							_adhere = pd.idKeys[_vs[0]] + _adhere.Substring(_vs[0].Length);
							item1.SelectSingleNode("adhere").InnerText = _adhere;
						}
					}
				}
				// DocumentElement is the info root that SaveContent appended before calling this
				// method.
				XmlNode root = doc.DocumentElement;
				// The container belongs to pd.contentDoc, so it has to be imported before it can
				// join this document. The deep import also carries the rewritten adhere text.
				XmlNode imp_node = doc.ImportNode(item, true);
				root.AppendChild(imp_node);
			}
		}
	}

	#region Save Assisstance

	/// <summary>
	/// Writes doc with indentation into memory and decodes the bytes as UTF-8. XmlTextWriter with a
	/// null encoding writes UTF-8, so the decode matches.
	/// </summary>
	string GetXMLString(XmlDocument doc) {
		string xml = string.Empty;
		var ms = new System.IO.MemoryStream();
		using (var xw = new XmlTextWriter(ms, null)) {
			xw.Formatting = Formatting.Indented;
			doc.WriteContentTo(xw);
			// Closing the writer flushes it and also closes the MemoryStream. ToArray still works
			// on a closed MemoryStream, so the bytes read next are complete.
			xw.Close();
			var charData = ms.ToArray();
			xml = System.Text.Encoding.UTF8.GetString(charData);
		}
		return xml;
	}

	/// <summary>
	/// Writes the same indented form straight to a file. XmlTextWriter with a file path creates the
	/// file or overwrites an existing one.
	/// </summary>
	void SaveXML(string path, XmlDocument doc) {
		using (var xw = new XmlTextWriter(path, null)) {
			xw.Formatting = Formatting.Indented;
			doc.WriteContentTo(xw);
			xw.Close();
		}
	}

	#endregion

	#endregion

	#region Parse XML

	/// <summary>
	/// Flattens each container into one "content=(...)" string per subObject. Example: a container
	/// with mid "m" and two subObjects gives two entries. Both start "mid=m;url=" followed by the
	/// url after ReplaceHost, and both carry layer, anim and transform. Only the first also carries
	/// the asyn and submat parts. homeType is always returned empty. On an exception, models stays
	/// empty and center may hold a partial sum.
	/// </summary>
	public void ParseSceneObjectsXML(XmlDocument doc, out string models, out string homeType, out UnityEngine.Vector3 center) {
		models = string.Empty;
		homeType = string.Empty;
		center = Vector3.zero;
		int _centerCount = 0;
		try {
			List<string> _models = new List<string>();
			XmlNodeList containers = doc.GetElementsByTagName("container");
			if (containers != null) {
				foreach (XmlElement item in containers) {
					// Every container needs param/mid and param/url. If either is missing,
					// InnerText on null throws and the catch discards every entry built so far.
					string _mid = "mid=" + item.SelectSingleNode("param/mid").InnerText + ";";
					// Only the url is passed through Utility.ReplaceHost. mid and every other
					// value are copied verbatim.
					string _url = "url=" + Utility.ReplaceHost(item.SelectSingleNode("param/url").InnerText) + ";";
					string _objLayer = "objLayer =" + item.GetAttribute("setLayer") + ";";
					string _animType = "animType=" + item.GetAttribute("animType") + ";";

					// GetElementsByTagName searches all descendants of the container, so asyn
					// elements are found wherever they sit, in document order.
					XmlNodeList asyns = item.GetElementsByTagName("asyn");
					string _async = string.Empty;
					// GetElementsByTagName never returns null, so _async is at least ";" even when
					// the container has no asyn element, because joining an empty array gives "".
					if (asyns != null) {
						List<string> _asynList = new List<string>();
						foreach (XmlElement item2 in asyns) {
							List<string> _asyList = new List<string>();
							foreach (XmlElement item1 in item2.ChildNodes) {
								UnityEngine.Debug.Log(item1.Name);
								_asyList.Add(item1.Name + "=" + item1.InnerText);
							}
							// Example: an asyn element with children a=1 and b=2 becomes
							// "asyn=(a=1;b=2)".
							_asynList.Add("asyn=(" + string.Join(";", _asyList.ToArray()) + ")");
						}
						_async = string.Join(";", _asynList.ToArray()) + ";";
					}


					XmlNodeList submats = item.GetElementsByTagName("submat");
					string _submat = string.Empty;
					if (submats != null) {
						List<string> _submatList = new List<string>();
						foreach (XmlElement item2 in submats) {
							List<string> _asyList = new List<string>();
							foreach (XmlElement item1 in item2.ChildNodes) {
								UnityEngine.Debug.Log(item1.Name);
								_asyList.Add(item1.Name + "=" + item1.InnerText);
							}
							_submatList.Add("submat=(" + string.Join(";", _asyList.ToArray()) + ")");
						}
						_submat = string.Join(";", _submatList.ToArray()) + ";";
					}

					XmlNodeList subObjs = item.GetElementsByTagName("subObject");
					int i = 0;
					foreach (XmlElement item2 in subObjs) {

						string _position = "position=" + item2.SelectSingleNode("position").InnerText + ";";
						string _rotation = "rotation=" + item2.SelectSingleNode("rotation").InnerText + ";";
						// scale, adhere and atBuildLayer are optional, so documents written
						// without them still parse. position and rotation are required and throw
						// when absent.
						string _scale = item2.SelectSingleNode("scale") != null ? ("scale=" + item2.SelectSingleNode("scale").InnerText + ";") : string.Empty;
						string _adhere = item2.SelectSingleNode("adhere") != null ? ("adhere=" + item2.SelectSingleNode("adhere").InnerText + ";") : string.Empty;

						string _atBuildLayer = item2.SelectSingleNode("atBuildLayer") != null ? ("atBuildLayer=" + item2.SelectSingleNode("atBuildLayer").InnerText + ";") : string.Empty;
						// Every subObject position adds to the running sum, so the center is the
						// plain mean of all sub-object positions across all containers.
						center += HomeTypeCore.Utility.ParseVector<Vector3>(item2.SelectSingleNode("position").InnerText);
						_centerCount++;

						// Only the first subObject of a container carries the asyn and submat
						// material strings. Later copies repeat mid, url, layer and transform, and
						// rely on the first entry for materials.
						if (i == 0) {
							_models.Add("content=(" + _mid + _url + _objLayer + _animType+_async + _submat + _position + _rotation+ _scale + _atBuildLayer + _adhere + ")");

						} else {
							_models.Add("content=(" + _mid + _url + _objLayer + _animType+  _position + _rotation+ _scale + _atBuildLayer + _adhere + ")");
						}

						i++;

					}
				}
			}
			// With no subObject at all this is 0/0, which gives NaN components. The catch below
			// does not see that, because float division does not throw.
			center = center / ((float)_centerCount);
			UnityEngine.Debug.Log("centet  ==========>" + center);
			// Entries are joined with ';', the same separator used inside each entry. Consumers
			// must split on the "content=(" brackets, not on ';' alone.
			models = string.Join(";", _models.ToArray());
		} catch (Exception e) {
			UnityEngine.Debug.Log(e);
		}
	}

	/// <summary>
	/// This variant loads the text itself. It emits only mid, url, the first subObject's asyn and
	/// submat strings, position and rotation. It applies no ReplaceHost, computes no center, and
	/// ignores layer, anim, scale, adhere and atBuildLayer. A load or lookup failure is logged and
	/// leaves models empty.
	/// </summary>
	public void ParseSceneObjectsXML(string xmlText, out string models, out string homeType) {
		models = string.Empty;
		homeType = string.Empty;
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		try {
			doc.LoadXml(xmlText);
			List<string> _models = new List<string>();
			XmlNodeList containers = doc.GetElementsByTagName("container");
			if (containers != null) {
				foreach (XmlElement item in containers) {
					string _mid = "mid=" + item.SelectSingleNode("param/mid").InnerText + ";";
					string _url = "url=" + item.SelectSingleNode("param/url").InnerText + ";";

					XmlNodeList asyns = item.GetElementsByTagName("asyn");
					string _async = string.Empty;
					if (asyns != null) {
						List<string> _asynList = new List<string>();
						foreach (XmlElement item2 in asyns) {
							List<string> _asyList = new List<string>();
							foreach (XmlElement item1 in item2.ChildNodes) {
								UnityEngine.Debug.Log(item1.Name);
								_asyList.Add(item1.Name + "=" + item1.InnerText);
							}
							_asynList.Add("asyn=(" + string.Join(";", _asyList.ToArray()) + ")");
						}
						_async = string.Join(";", _asynList.ToArray()) + ";";
					}


					XmlNodeList submats = item.GetElementsByTagName("submat");
					string _submat = string.Empty;
					if (submats != null) {
						List<string> _submatList = new List<string>();
						foreach (XmlElement item2 in submats) {
							List<string> _asyList = new List<string>();
							foreach (XmlElement item1 in item2.ChildNodes) {
								UnityEngine.Debug.Log(item1.Name);
								_asyList.Add(item1.Name + "=" + item1.InnerText);
							}
							_submatList.Add("submat=(" + string.Join(";", _asyList.ToArray()) + ")");
						}
						_submat = string.Join(";", _submatList.ToArray()) + ";";
					}

					XmlNodeList subObjs = item.GetElementsByTagName("subObject");
					int i = 0;
					foreach (XmlElement item2 in subObjs) {

						string _position = "position=" + item2.SelectSingleNode("position").InnerText + ";";
						string _rotation = "rotation=" + item2.SelectSingleNode("rotation").InnerText + ";";

						if (i == 0) {
							_models.Add("content=(" + _mid + _url + _async + _submat + _position + _rotation + ")");

						} else {
							_models.Add("content=(" + _mid + _url + _position + _rotation + ")");
						}

						i++;

					}
				}
			}
			// Entries are joined with ';', exactly as in the document overload.
			models = string.Join(";", _models.ToArray());


		} catch (Exception e) {
			UnityEngine.Debug.Log(e);
		}
	}


	#endregion

	#region --------------------- Save Home Xml -----------------------

	/// <summary>
	/// Builds the full home document: an info root with a combined version, creation time, author,
	/// optional cubemap, quality choices and layer heights, followed by polygons and furniture.
	/// Furniture comes from the live scene for D3 and from the loaded document otherwise. The
	/// returned XmlDocument is the same one that is logged and, in the Windows editor, written to
	/// disk.
	/// </summary>
	public XmlDocument SaveContent(List<Polygon> polys, ProductData pd, SceneType stype, bool addDefaultLight) {
		XmlDocument doc = new XmlDocument();
		XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
		// The declaration goes in before the root exists, so it stays first in the output.
		doc.InsertBefore(xmldecl, doc.DocumentElement);
		XmlElement rootElement = doc.CreateElement("info");
		// The scene version here also carries version_main, unlike the object-only and group
		// documents, which write scene_version alone.
		rootElement.SetAttribute("scene_version", Database.scene_version + "_" + Database.version_main);//记录场景version
		doc.AppendChild(rootElement);
		XmlElement createTimeNode = doc.CreateElement("createTime");
		// DateTime.Now.ToString() uses local time and the current culture's format, so the stored
		// text depends on the machine's settings.
		createTimeNode.InnerText = DateTime.Now.ToString();
		rootElement.AppendChild(createTimeNode);
		XmlElement authorNode = doc.CreateElement("author");
		// Database.userInfo must be set, because userName is read from it without a null check.
		authorNode.InnerText = Database.userInfo.userName;
		rootElement.AppendChild(authorNode);
		//记录用户自定义的天空盒
		if (!string.IsNullOrEmpty(Database.userCubmeap)) {
			XmlElement userCubmeapNode = doc.CreateElement("userCubmeap");
			userCubmeapNode.InnerText = Database.userCubmeap;
			rootElement.AppendChild(userCubmeapNode);
		}


		// The quality block is written when any one of the three values is non-empty, and then all
		// three children are written, empty ones included. ParseHomeXML resets all three to empty
		// before reading, so a document without the block loads as three empty values.
		if (!string.IsNullOrEmpty(Database.selStaticQuality) || !string.IsNullOrEmpty(Database.selPanoQuality) || !string.IsNullOrEmpty(Database.selVidioQuality)) {
			XmlElement qualityNode = doc.CreateElement("quality");
			XmlElement staticQuality = doc.CreateElement("static");
			staticQuality.InnerText = Database.selStaticQuality;
			qualityNode.AppendChild(staticQuality);
			XmlElement panoQuality = doc.CreateElement("pano");
			panoQuality.InnerText = Database.selPanoQuality;
			qualityNode.AppendChild(panoQuality);
			XmlElement videoQuality = doc.CreateElement("vidio");
			videoQuality.InnerText = Database.selVidioQuality;
			qualityNode.AppendChild(videoQuality);
			rootElement.AppendChild(qualityNode);
		}

		if (Database.layerHeights != null) {
			XmlElement layerHeights = doc.CreateElement("layerHeights");
			// FloatArrToString packs all heights into one text. ParseHomeXML reads it back with
			// StringToFloatArr and takes the count as totalBuilder.
			layerHeights.InnerText = Utility.FloatArrToString(Database.layerHeights, Database.floatPrecision);
			rootElement.AppendChild(layerHeights);
		}


		// GetPolygonDefinition also writes the homeType element and the camera attributes. A save
		// with no polygons therefore has no homeType, and ParseHomeXML returns false for it.
		if (polys != null && polys.Count > 0)
			GetPolygonDefinition(ref doc, rootElement, polys, pd, addDefaultLight);

		// A 3D scene writes the live scene objects. Otherwise the containers are copied from the
		// loaded document, but only when it and its id map are both present. With neither, no
		// furniture is written.
		if (stype == SceneType.D3)
			GetAllModels(ref doc, rootElement);
		else if (pd.contentDoc != null && pd.idKeys != null)
			GetAllModelsFromParam(ref doc, rootElement, pd);

		// Unmatched content is stripped before the document is logged and returned, so callers
		// never get it back.
		if (!NGUIDocManager.IsIdMatch(doc)) {

			NGUIDocManager.DeleteNoMatchContent(doc);
		}

		UnityEngine.Debug.Log(GetXMLString(doc));
		if (Application.platform == RuntimePlatform.WindowsEditor)
			SaveXML(@"d:/home.xml", doc);
		return doc;
	}

	/// <summary>
	/// Appends an optional senenRender camera list, then one homeType element. homeType holds one
	/// polygon child per Polygon, with its outline, sub-faces, holes, stairs, labels, lights and
	/// wall materials. The element and attribute names are the ones ParseHomeXML looks up, so a
	/// name changed on one side stops that value from loading.
	/// </summary>
	void GetPolygonDefinition(ref XmlDocument doc, XmlElement elementRoot, List<Polygon> polys, ProductData pd, bool addDefaultLight) {

		UnityEngine.Debug.Log("@@@@@@@@@@@@@@@@@@@@@@");

		//记录当前场景的室外照摄影机信息====BEGIN=========================

		if (Database.userRenderCameras != null && Database.userRenderCameras.Count > 0) {

			// ParseHomeXML finds this block by the exact element name senenRender, so both sides
			// must use the same spelling.
			XmlElement scenRender = doc.CreateElement("senenRender");
			// count is written, but ParseHomeXML walks the child nodes instead of reading this
			// attribute.
			scenRender.SetAttribute("count", Database.userRenderCameras.Count.ToString());
			// renderType holds the text from GetRenderTypes. ParseHomeXML requires this attribute
			// whenever the block exists and reads it back with ParseRenderTypes.
			scenRender.SetAttribute("renderType", Database.GetRenderTypes(Database.renderTypes));
			foreach (CameraInfo camera in Database.userRenderCameras) {
				XmlElement cameraInfo = doc.CreateElement("CameraInfo");
				Utility.CreateWriteSub(cameraInfo, doc.CreateElement("position"), HomeTypeCore.Utility.Vector3ToString(camera.position, Database.floatPrecision));
				Utility.CreateWriteSub(cameraInfo, doc.CreateElement("targetPosition"), HomeTypeCore.Utility.Vector3ToString(camera.targetPosition, Database.floatPrecision));
				Utility.CreateWriteSub(cameraInfo, doc.CreateElement("rotation"), Utility.QuaternionToComponentString(camera.rotation, Database.floatPrecision));
				Utility.CreateWriteSub(cameraInfo, doc.CreateElement("fov"), camera.fov.ToString(Database.floatPrecision));
				Utility.CreateWriteSub(cameraInfo, doc.CreateElement("isOrtho"), camera.isOrtho.ToString());
				scenRender.AppendChild(cameraInfo);
			}
			elementRoot.AppendChild(scenRender);
		}

		//记录当前场景的室外照摄影机信息====END=========================


		XmlElement _homeTypeNode = doc.CreateElement("homeType");
		// The design camera position and size are always written as attributes of homeType, and
		// the loader parses both unconditionally.
		_homeTypeNode.SetAttribute("designCameraPos", HomeTypeCore.Utility.Vector3ToString(pd.DesignCameraPos, Database.floatPrecision));
		_homeTypeNode.SetAttribute("designCameraSize", pd.DesignCameraSize.ToString(Database.floatPrecision));
		// Camera view attributes are written only when all three differ from zero or identity. On
		// load, missing attributes are parsed from empty strings.
		if (Database.u_cameraPosition != Vector3.zero && Database.u_cameraRotaion != Quaternion.identity && Database.u_cameraBodyRotaion != Quaternion.identity) {
			_homeTypeNode.SetAttribute("u_cameraPosition", HomeTypeCore.Utility.Vector3ToString(Database.u_cameraPosition, Database.floatPrecision));
			_homeTypeNode.SetAttribute("u_cameraRotaion", Utility.QuaternionToComponentString(Database.u_cameraRotaion, Database.floatPrecision));
			_homeTypeNode.SetAttribute("u_cameraBodyRotaion", Utility.QuaternionToComponentString(Database.u_cameraBodyRotaion, Database.floatPrecision));

		}

		elementRoot.AppendChild(_homeTypeNode);

		foreach (Polygon item in polys) {
			XmlElement _polygonNode = doc.CreateElement("polygon");
			// Flags are written with bool.ToString as "True" or "False" and are read back through
			// ParseBool.
			_polygonNode.SetAttribute("isLoop", item.isLoop.ToString());
			_polygonNode.SetAttribute("isBalcony", item.isBalcony.ToString());
			_polygonNode.SetAttribute("isPost", item.isPost.ToString());
			_polygonNode.SetAttribute("buildLayer", item.buildLayer.ToString());
			// layerHeights must exist and cover every buildLayer used by a polygon, since it is
			// indexed directly.
			_polygonNode.SetAttribute("layerHeight", Database.layerHeights[item.buildLayer].ToString(Database.floatPrecision));
			_polygonNode.SetAttribute("isStaggered", item.isStaggered.ToString());
			// staggeredHeight uses plain ToString rather than floatPrecision. ParseHomeXML reads
			// neither isStaggered nor staggeredHeight.
			_polygonNode.SetAttribute("staggeredHeight", item.staggeredHeight.ToString());
			// The polygon id is stored as rootId. On load, both id and rootId are set from it.
			_polygonNode.SetAttribute("rootId", item.id.ToString());
			// postData is written only for posts that carry data. On load, postData is ignored
			// unless isPost is true.
			if (item.isPost && item.pd != null) {
				XmlElement _postDataNode = doc.CreateElement("postData");
				_polygonNode.AppendChild(_postDataNode);
				XmlElement _floorRect = doc.CreateElement("floorRect");
				_floorRect.InnerText = Utility.RectToString(item.pd.floorRect);
				_postDataNode.AppendChild(_floorRect);
				XmlElement _height = doc.CreateElement("height");
				_height.InnerText = item.pd.height.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_height);
				XmlElement _iconMatResource = doc.CreateElement("iconMatResource");
				_iconMatResource.InnerText = item.pd.iconMatResource;
				_postDataNode.AppendChild(_iconMatResource);
				XmlElement _length = doc.CreateElement("length");
				_length.InnerText = item.pd.length.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_length);
				XmlElement _mid = doc.CreateElement("mid");
				_mid.InnerText = item.pd.mid;
				_postDataNode.AppendChild(_mid);
				XmlElement _modelurl = doc.CreateElement("modelurl");
				_modelurl.InnerText = item.pd.modelurl;
				_postDataNode.AppendChild(_modelurl);
				XmlElement _postType = doc.CreateElement("postType");
				// Enum values are written by member name through ToString, which is the form
				// Enum.Parse expects on load.
				_postType.InnerText = item.pd.postType.ToString();
				_postDataNode.AppendChild(_postType);
				XmlElement _postVs = doc.CreateElement("postVs");
				_postVs.InnerText = Utility.Vector3ListToString(item.pd.postVs);
				_postDataNode.AppendChild(_postVs);
				XmlElement _rectRotation = doc.CreateElement("rectRotation");
				_rectRotation.InnerText = item.pd.rectRotation.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_rectRotation);
				XmlElement _rise = doc.CreateElement("rise");
				_rise.InnerText = item.pd.rise.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_rise);
				XmlElement _setLayer = doc.CreateElement("setLayer");
				_setLayer.InnerText = item.pd.setLayer.ToString();
				_postDataNode.AppendChild(_setLayer);
				XmlElement _url = doc.CreateElement("url");
				_url.InnerText = item.pd.url;
				_postDataNode.AppendChild(_url);
				XmlElement _width = doc.CreateElement("width");
				_width.InnerText = item.pd.width.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_width);
				XmlElement _worldCenter = doc.CreateElement("worldCenter");
				_worldCenter.InnerText = HomeTypeCore.Utility.Vector3ToString(item.pd.worldCenter, Database.floatPrecision);
				_postDataNode.AppendChild(_worldCenter);
				XmlElement _worldRotation = doc.CreateElement("worldRotation");
				_worldRotation.InnerText = Utility.QuaternionToComponentString(item.pd.worldRotation, Database.floatPrecision);
				_postDataNode.AppendChild(_worldRotation);
				XmlElement _radius = doc.CreateElement("radius");
				_radius.InnerText = item.pd.radius.ToString(Database.floatPrecision);
				_postDataNode.AppendChild(_radius);
			}
			// balconyFaceVS is read back with GetVector3List, which expects points as "x,y,z"
			// separated by ';'.
			if (item.balconyFaceVS != null) {
				XmlElement _balconyFaceVS = doc.CreateElement("balconyFaceVS");
				_polygonNode.AppendChild(_balconyFaceVS);
				_balconyFaceVS.InnerText = Utility.Vector3ListToString(item.balconyFaceVS);
			}
			// One stairsData element is written per entry. The loader finds each child by name, so
			// the order of the fields inside does not matter.
			if (item.stairsData != null) {
				foreach (HomeTypeCore.StairsData stairsData in item.stairsData) {
					XmlElement _stairsDataNode = doc.CreateElement("stairsData");
					_polygonNode.AppendChild(_stairsDataNode);
					XmlElement _baseHeight = doc.CreateElement("baseHeight");
					_baseHeight.InnerText = stairsData.baseHeight.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_baseHeight);
					XmlElement _baseLength = doc.CreateElement("baseLength");
					_baseLength.InnerText = stairsData.baseLength.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_baseLength);
					XmlElement _baseMid = doc.CreateElement("baseMid");
					_baseMid.InnerText = stairsData.baseMid;
					_stairsDataNode.AppendChild(_baseMid);
					XmlElement _baseModelurl = doc.CreateElement("baseModelurl");
					_baseModelurl.InnerText = stairsData.baseModelurl;
					_stairsDataNode.AppendChild(_baseModelurl);
					XmlElement _baseRise = doc.CreateElement("baseRise");
					_baseRise.InnerText = stairsData.baseRise.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_baseRise);
					XmlElement _baseWidth = doc.CreateElement("baseWidth");
					_baseWidth.InnerText = stairsData.baseWidth.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_baseWidth);
					XmlElement _ceilingHole = doc.CreateElement("ceilingHole");
					_ceilingHole.InnerText = Utility.Vector3ListToString(stairsData.ceilingHole);
					_stairsDataNode.AppendChild(_ceilingHole);
					XmlElement _floorHole = doc.CreateElement("floorHole");
					_floorHole.InnerText = Utility.Vector3ListToString(stairsData.floorHole);
					_stairsDataNode.AppendChild(_floorHole);
					XmlElement _floorRect = doc.CreateElement("floorRect");
					_floorRect.InnerText = Utility.RectToString(stairsData.floorRect);
					_stairsDataNode.AppendChild(_floorRect);
					XmlElement _iconMatResource = doc.CreateElement("iconMatResource");
					_iconMatResource.InnerText = stairsData.iconMatResource;
					_stairsDataNode.AppendChild(_iconMatResource);
					XmlElement _objId = doc.CreateElement("objId");
					_objId.InnerText = stairsData.objId.ToString();
					_stairsDataNode.AppendChild(_objId);
					XmlElement _rectRotation = doc.CreateElement("rectRotation");
					_rectRotation.InnerText = stairsData.rectRotation.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_rectRotation);
					XmlElement _setLayer = doc.CreateElement("setLayer");
					_setLayer.InnerText = stairsData.setLayer.ToString();
					_stairsDataNode.AppendChild(_setLayer);
					XmlElement _stepHeight = doc.CreateElement("stepHeight");
					_stepHeight.InnerText = stairsData.stepHeight.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_stepHeight);
					XmlElement _stepLength = doc.CreateElement("stepLength");
					_stepLength.InnerText = stairsData.stepLength.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_stepLength);
					XmlElement _stepMid = doc.CreateElement("stepMid");
					_stepMid.InnerText = stairsData.stepMid;
					_stairsDataNode.AppendChild(_stepMid);
					XmlElement _stepModelurl = doc.CreateElement("stepModelurl");
					_stepModelurl.InnerText = stairsData.stepModelurl;
					_stairsDataNode.AppendChild(_stepModelurl);
					XmlElement _stepRise = doc.CreateElement("stepRise");
					_stepRise.InnerText = stairsData.stepRise.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_stepRise);
					XmlElement _stepWidth = doc.CreateElement("stepWidth");
					_stepWidth.InnerText = stairsData.stepWidth.ToString(Database.floatPrecision);
					_stairsDataNode.AppendChild(_stepWidth);
					XmlElement _tilingNum = doc.CreateElement("tilingNum");
					_tilingNum.InnerText = stairsData.tilingNum.ToString();
					_stairsDataNode.AppendChild(_tilingNum);
					XmlElement _worldCenter = doc.CreateElement("worldCenter");
					_worldCenter.InnerText = HomeTypeCore.Utility.Vector3ToString(stairsData.worldCenter, Database.floatPrecision);
					_stairsDataNode.AppendChild(_worldCenter);
					XmlElement _worldRotation = doc.CreateElement("worldRotation");
					_worldRotation.InnerText = Utility.QuaternionToComponentString(stairsData.worldRotation, Database.floatPrecision);
					_stairsDataNode.AppendChild(_worldRotation);
				}
			}


			// Only the face id, id and position of each label are saved. The icon and size are
			// rebuilt on load.
			if (item.labelData != null) {
				foreach (HomeTypeCore.LabelData _data in item.labelData) {
					XmlElement _ladelDataNode = doc.CreateElement("labelData");
					_polygonNode.AppendChild(_ladelDataNode);
					XmlElement _associateFaceId = doc.CreateElement("associateFaceId");
					_associateFaceId.InnerText = _data.associateFaceId.ToString();
					_ladelDataNode.AppendChild(_associateFaceId);
					XmlElement _id = doc.CreateElement("id");
					_id.InnerText = _data.id.ToString();
					_ladelDataNode.AppendChild(_id);
					XmlElement _position = doc.CreateElement("position");
					_position.InnerText = HomeTypeCore.Utility.Vector3ToString(_data.position, Database.floatPrecision);
					_ladelDataNode.AppendChild(_position);
				}
			}
			List<string> lis = new List<string>();
			// Each index pair is flattened into the list. Example: {0,1},{3,4} gives "0,1,3,4".
			// balconyVsIndex must not be null.
			foreach (int[] i in item.balconyVsIndex) {
				lis.Add(i[0].ToString());
				lis.Add(i[1].ToString());
			}
			_polygonNode.SetAttribute("balconyVsIndex", string.Join(",", lis.ToArray()));
			_polygonNode.SetAttribute("md5", item.md5);
			_homeTypeNode.AppendChild(_polygonNode);
			List<string> ss = new List<string>();
			// Each vertex becomes Vector3ToString text, and the vertices are joined with ';', the
			// form GetVector3List splits on load. Example: two points give "p0;p1".
			foreach (Vector3 v in item.vs) {
				ss.Add(HomeTypeCore.Utility.Vector3ToString(v, Database.floatPrecision));
			}
			XmlElement _vs = doc.CreateElement("vs");
			_vs.InnerText = string.Join(";", ss.ToArray());
			// maturl and matMid are set only when non-null. The loader checks whether each
			// attribute is present before copying it.
			if (item.faceObjMat != null) {
				_vs.SetAttribute("maturl", item.faceObjMat);
			}
			if (item.faceObjMatMid != null) {
				_vs.SetAttribute("matMid", item.faceObjMatMid);
			}
			_polygonNode.AppendChild(_vs);
			// divideWalls must not be null; it is only tested for Count.
			if (item.divideWalls.Count > 0) {
				XmlElement _divideWalls = doc.CreateElement("divideWalls");
				List<string> divides = new List<string>();
				foreach (string wall in item.divideWalls) {
					divides.Add(wall);
				}
				// Example: walls ["a","b"] give "a,b", which GetMd5DivideWalls parses back on
				// load.
				_divideWalls.InnerText = string.Join(",", divides.ToArray());
				_polygonNode.AppendChild(_divideWalls);

			}
			// Each sub outline becomes one subvsList element under subvs, in list order. The
			// loader rebuilds subvs, faceSubObjsMat, faceSubObjsMatMid and subvsColor in that same
			// order.
			if (item.subvs != null && item.subvs.Count > 0) {
				XmlElement _subvs = doc.CreateElement("subvs");
				int _count = 0;
				foreach (List<Vector3> o in item.subvs) {
					XmlElement _subVsNode = doc.CreateElement("subvsList");
					List<string> oby = new List<string>();
					foreach (Vector3 obj in o) {
						oby.Add(HomeTypeCore.Utility.Vector3ToString(obj, Database.floatPrecision));
					}
					_subVsNode.InnerText = string.Join(";", oby.ToArray());

					// Per-face material URLs are written only when there is exactly one entry per
					// sub outline, so indices stay aligned.
					if (item.faceSubObjsMat != null && item.faceSubObjsMat.Count == item.subvs.Count) {
						if (item.faceSubObjsMat[_count] != null) {
							_subVsNode.SetAttribute("maturl", item.faceSubObjsMat[_count]);
						}
					}
					_subvs.AppendChild(_subVsNode);
					// Colors need only reach the current index. A shorter list leaves later faces
					// without a color, and the loader then picks a random one.
					if (item.subvsColor != null && item.subvsColor.Count > _count) {
						_subVsNode.SetAttribute("color", HomeTypeCore.Utility.ColorToString(item.subvsColor[_count], Database.floatPrecision));
					}
					_count++;
				}
				_polygonNode.AppendChild(_subvs);
			}

			// item.holes must not be null. Each hole keeps its type, id, direction and two segment
			// points as attributes, and everything else as child elements.
			foreach (HoleData data in item.holes) {
				XmlElement holedata = doc.CreateElement("holedata");
				holedata.SetAttribute("holeType", data.type.ToString());
				holedata.SetAttribute("id", data.id.ToString());
				holedata.SetAttribute("doorDirction", data.doorDirction.ToString());
				holedata.SetAttribute("v0", HomeTypeCore.Utility.Vector3ToString(data.v0, Database.floatPrecision));
				holedata.SetAttribute("v1", HomeTypeCore.Utility.Vector3ToString(data.v1, Database.floatPrecision));
				_polygonNode.AppendChild(holedata);

				XmlElement _rate = doc.CreateElement("rate");
				_rate.InnerText = data.rate.ToString(Database.floatPrecision);
				holedata.AppendChild(_rate);

				XmlElement _center = doc.CreateElement("center");
				_center.InnerText = HomeTypeCore.Utility.Vector3ToString(data.center, Database.floatPrecision);
				holedata.AppendChild(_center);

				XmlElement _segmentIndex = doc.CreateElement("segmentIndex");
				// The index pair is written as "index0,index1" and read back by GetIndexs.
				_segmentIndex.InnerText = data.index0 + "," + data.index1;
				holedata.AppendChild(_segmentIndex);

				XmlElement _size = doc.CreateElement("size");
				// Size packs four values in the fixed order width, height, thick, rise. GetSizes
				// depends on that order.
				_size.InnerText = data.width.ToString(Database.floatPrecision) + "," + data.height.ToString(Database.floatPrecision) + "," + data.thick.ToString(Database.floatPrecision) + "," + data.rise.ToString(Database.floatPrecision);
				holedata.AppendChild(_size);

				XmlElement _worldCenter = doc.CreateElement("worldCenter");
				_worldCenter.InnerText = HomeTypeCore.Utility.Vector3ToString(data.worldCenter, Database.floatPrecision);
				holedata.AppendChild(_worldCenter);

				XmlElement _worldRotation = doc.CreateElement("worldRotation");
				_worldRotation.InnerText = Utility.QuaternionToComponentString(data.worldRotation, Database.floatPrecision);
				holedata.AppendChild(_worldRotation);

				XmlElement _holeP0 = doc.CreateElement("holeP0");
				_holeP0.InnerText = HomeTypeCore.Utility.Vector3ToString(data.holeP0, Database.floatPrecision);
				holedata.AppendChild(_holeP0);

				XmlElement _holeP1 = doc.CreateElement("holeP1");
				_holeP1.InnerText = HomeTypeCore.Utility.Vector3ToString(data.holeP1, Database.floatPrecision);
				holedata.AppendChild(_holeP1);

				XmlElement _modelurl = doc.CreateElement("modelurl");
				_modelurl.InnerText = data.modelurl;
				holedata.AppendChild(_modelurl);

				XmlElement _mid = doc.CreateElement("mid");
				_mid.InnerText = data.mid;
				holedata.AppendChild(_mid);

				if (data.maturls != null) {
					// All maturl elements are written first and then all matname elements. The
					// loader collects each tag separately, so a url and a name are paired only by
					// position.
					for (int i = 0; i < data.maturls.Count; i++) {
						XmlElement _maturl = doc.CreateElement("maturl");
						_maturl.InnerText = data.maturls[i];
						holedata.AppendChild(_maturl);
					}

					// mnames is indexed by the maturls count, so it must be at least as long as
					// maturls.
					for (int n = 0; n < data.maturls.Count; n++) {
						XmlElement _matname = doc.CreateElement("matname");
						_matname.InnerText = data.mnames[n];
						holedata.AppendChild(_matname);
					}
				}

				// The icon element is always written, but the loader also accepts a hole without
				// it and sets the icon to null.
				XmlElement _icon = doc.CreateElement("icon");
				_icon.InnerText = data.iconMatResource;
				holedata.AppendChild(_icon);

				XmlElement _animType = doc.CreateElement("animType");
				_animType.InnerText = data.animType.ToString();
				holedata.AppendChild(_animType);

				XmlElement _setLayer = doc.CreateElement("setLayer");
				_setLayer.InnerText = data.setLayer.ToString();
				holedata.AppendChild(_setLayer);

			}
			// Lights are written only when the caller asks for them and lightPos has entries. One
			// defaultLightSet is written per lightPos entry.
			if (addDefaultLight) {
				if (item.lightPos != null && item.lightPos.Count > 0) {
					// lightRotation and lightID are indexed with lightPos's index, so when present
					// they need at least as many entries as lightPos.
					for (int i = 0; i < item.lightPos.Count; i++) {
						XmlElement defaultLightSetNode = doc.CreateElement("defaultLightSet");
						_polygonNode.AppendChild(defaultLightSetNode);


						XmlElement _defaultLight = doc.CreateElement("defaultLight");
						// Every light set repeats the same defaultLight. The loader keeps the last
						// one.
						_defaultLight.InnerText = item.defaultLight;
						defaultLightSetNode.AppendChild(_defaultLight);


						if (item.lightPos != null && item.lightPos.Count > 0) {
							XmlElement _lightPos = doc.CreateElement("lightPos");
							_lightPos.InnerText = HomeTypeCore.Utility.Vector3ToString(item.lightPos[i], Database.floatPrecision);
							defaultLightSetNode.AppendChild(_lightPos);
						}
						if (item.lightRotation != null && item.lightRotation.Count > 0) {
							XmlElement _lightRotation = doc.CreateElement("lightRotation");
							_lightRotation.InnerText = Utility.QuaternionToComponentString(item.lightRotation[i], Database.floatPrecision);
							defaultLightSetNode.AppendChild(_lightRotation);
						}
						if (item.lightID != null && item.lightID.Count > 0) {
							XmlElement _lightID = doc.CreateElement("lightID");
							_lightID.InnerText = item.lightID[i];
							defaultLightSetNode.AppendChild(_lightID);
						}
					}
				}
			}
			UnityEngine.Debug.LogError("p.wallInnerObjsMat-->" + item.wallInnerObjsMat);
			// Ten wall lists, five material URL lists and five Mid lists, are each joined with
			// ','. A null list writes no element. The loader splits on ',' again, so no entry may
			// contain a comma, or it would come back as two entries.
			if (item.wallInnerObjsMat != null) {
				XmlElement _wallInnerObjsMat = doc.CreateElement("wallInnerObjsMat");
				_wallInnerObjsMat.InnerText = string.Join(",", item.wallInnerObjsMat.ToArray());
				_polygonNode.AppendChild(_wallInnerObjsMat);
			}
			if (item.wallOutterObjsMat != null) {
				XmlElement _wallOutterObjsMat = doc.CreateElement("wallOutterObjsMat");
				_wallOutterObjsMat.InnerText = string.Join(",", item.wallOutterObjsMat.ToArray());
				_polygonNode.AppendChild(_wallOutterObjsMat);
			}
			if (item.wallLineObjsMat != null) {
				XmlElement _wallLineObjsMat = doc.CreateElement("wallLineObjsMat");
				_wallLineObjsMat.InnerText = string.Join(",", item.wallLineObjsMat.ToArray());
				_polygonNode.AppendChild(_wallLineObjsMat);
			}
			if (item.wallLineOutsideObjsMat != null) {
				XmlElement _wallLineOutsideObjsMat = doc.CreateElement("wallLineOutsideObjsMat");
				_wallLineOutsideObjsMat.InnerText = string.Join(",", item.wallLineOutsideObjsMat.ToArray());
				_polygonNode.AppendChild(_wallLineOutsideObjsMat);
			}
			if (item.wallLineOtherObjsMat != null) {
				XmlElement _wallLineOtherObjsMat = doc.CreateElement("wallLineOtherObjsMat");
				_wallLineOtherObjsMat.InnerText = string.Join(",", item.wallLineOtherObjsMat.ToArray());
				_polygonNode.AppendChild(_wallLineOtherObjsMat);
			}
			if (item.wallInnerObjsMatMid != null) {
				XmlElement _wallInnerObjsMatMid = doc.CreateElement("wallInnerObjsMatMid");
				_wallInnerObjsMatMid.InnerText = string.Join(",", item.wallInnerObjsMatMid.ToArray());
				_polygonNode.AppendChild(_wallInnerObjsMatMid);
			}
			if (item.wallOutterObjsMatMid != null) {
				XmlElement _wallOutterObjsMatMid = doc.CreateElement("wallOutterObjsMatMid");
				_wallOutterObjsMatMid.InnerText = string.Join(",", item.wallOutterObjsMatMid.ToArray());
				_polygonNode.AppendChild(_wallOutterObjsMatMid);
			}
			if (item.wallLineObjsMatMid != null) {
				XmlElement _wallLineObjsMatMid = doc.CreateElement("wallLineObjsMatMid");
				_wallLineObjsMatMid.InnerText = string.Join(",", item.wallLineObjsMatMid.ToArray());
				_polygonNode.AppendChild(_wallLineObjsMatMid);
			}
			if (item.wallLineOutsideObjsMatMid != null) {
				XmlElement _wallLineOutsideObjsMatMid = doc.CreateElement("wallLineOutsideObjsMatMid");
				_wallLineOutsideObjsMatMid.InnerText = string.Join(",", item.wallLineOutsideObjsMatMid.ToArray());
				_polygonNode.AppendChild(_wallLineOutsideObjsMatMid);
			}
			if (item.wallLineOtherObjsMatMid != null) {
				XmlElement _wallLineOtherObjsMatMid = doc.CreateElement("wallLineOtherObjsMatMid");
				_wallLineOtherObjsMatMid.InnerText = string.Join(",", item.wallLineOtherObjsMatMid.ToArray());
				_polygonNode.AppendChild(_wallLineOtherObjsMatMid);
			}

			// Example: heights [2.5, 3] give "2.5,3" when the current culture uses '.' as its
			// decimal point. The loader splits on ',' and parses each part with ParseFloat.
			if (item.wallLineHeights != null) {
				UnityEngine.Debug.Log("OKOKOK");
				XmlElement _wallLineHeights = doc.CreateElement("wallLineHeights");
				List<string> _wallLineHeightsstrs = new List<string>();
				foreach (float _h in item.wallLineHeights) {
					// Wall heights use default ToString, not floatPrecision, so their digits
					// follow the current culture and full precision.
					_wallLineHeightsstrs.Add(_h.ToString());

				}
				_wallLineHeights.InnerText = string.Join(",", _wallLineHeightsstrs.ToArray());
				_polygonNode.AppendChild(_wallLineHeights);
			}


			// Same format and culture dependence as wallLineHeights, for the outside wall lines.
			if (item.wallLineHeightsOutside != null) {
				UnityEngine.Debug.Log("OKOKOK");
				XmlElement _wallLineHeightsOutside = doc.CreateElement("wallLineHeightsOutside");
				List<string> _wallLineHeightsstrs = new List<string>();
				foreach (float _h in item.wallLineHeightsOutside) {
					_wallLineHeightsstrs.Add(_h.ToString());

				}
				_wallLineHeightsOutside.InnerText = string.Join(",", _wallLineHeightsstrs.ToArray());
				_polygonNode.AppendChild(_wallLineHeightsOutside);
			}

			// Same format again, for the third set of wall line heights.
			if (item.wallLineHeightsOther != null) {
				XmlElement _wallLineHeightsOther = doc.CreateElement("wallLineHeightsOther");
				List<string> _wallLineHeightsstrs = new List<string>();
				foreach (float _h in item.wallLineHeightsOther) {

					_wallLineHeightsstrs.Add(_h.ToString());

				}
				_wallLineHeightsOther.InnerText = string.Join(",", _wallLineHeightsstrs.ToArray());
				_polygonNode.AppendChild(_wallLineHeightsOther);
			}
		}
	}

	#endregion

	#region --------------------- Save Group Xml -----------------------

	/// <summary>
	/// Serialises the live furniture the way CreateSceneObjectsXML does, but without the home-type
	/// attributes. It then turns that document straight into a load string, stores it in
	/// Database.pd.modelAndMatsLoadParam and returns it.
	/// </summary>
	public string SaveGroup() {
		XmlDocument doc = new XmlDocument();
		XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
		doc.InsertBefore(xmldecl, doc.DocumentElement);
		XmlElement rootElement = doc.CreateElement("info");
		rootElement.SetAttribute("scene_version", Database.scene_version);//记录场景version
		doc.AppendChild(rootElement);
		GetAllModels(ref doc, rootElement);

		UnityEngine.Debug.Log(GetXMLString(doc));
		string models = string.Empty;
		// Example: two subObjects at (0,0,0) and (2,0,4) give _center (1,0,2), which is appended
		// as ";center=" followed by GetToString of that vector.
		string homeType = string.Empty;UnityEngine.Vector3 _center =UnityEngine.Vector3.zero;
		// This round-trips through the XML just built, so the group string and a reloaded home
		// share one format.
		ParseSceneObjectsXML(doc, out models, out homeType, out _center);
		// The group string is the model list followed by ";center=x,y,z", computed from the same
		// document.
		models = models + ";center=" + HomeTypeCore.Utility.GetToString(_center, Database.floatPrecision);
		Database.pd.modelAndMatsLoadParam = models;
		UnityEngine.Debug.Log(models);
		return models;
	}

	#endregion

	#region ------------------ Home Xml ---------------------

	/// <summary>
	/// Entry point for raw text. It parses the text with no resolver and hands the document to the
	/// overload below.
	/// </summary>
	public bool ParseHomeXML(string xml) {
		UnityEngine.Debug.Log(xml);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		try {
			doc.LoadXml(xml);
		} catch (Exception e) {
			UnityEngine.Debug.Log(e.ToString());
			// A parse failure is logged and reported as false, never thrown.
			doc = null; ;
		}

		if (doc != null)
			return ParseHomeXML(doc);
		return false;
	}

	/// <summary>
	/// Rebuilds the home from a saved document into static Database state: quality, layer heights,
	/// cubemap and render cameras first, then a new Database.pd with design camera values and
	/// polygons, and last the furniture load string. A missing required child element makes
	/// InnerText on null throw, and nothing here catches it.
	/// </summary>
	public bool ParseHomeXML(XmlDocument doc) {

		// Compatibility fixes run before the id check so older documents are checked in their
		// fixed form.
		NGUIDocManager.ForcedCompatible(doc);

		// When the id check fails, ForcedAssociationNoMatchContent runs on the same document
		// before any value is read from it.
		if (!NGUIDocManager.IsIdMatch(doc)) {
			UnityEngine.Debug.LogError("No Match");

			NGUIDocManager.ForcedAssociationNoMatchContent(doc);

		} else {
			UnityEngine.Debug.LogError("Match!!!!!!!!!!!!");
		}

		// The XmlNodeList indexer returns null when the tag is absent, so a missing quality block
		// just leaves the three empty values.
		XmlElement q = doc.GetElementsByTagName("quality")[0] as XmlElement;
		Database.selStaticQuality = string.Empty;
		Database.selPanoQuality = string.Empty;
		Database.selVidioQuality = string.Empty;
		if (q != null) {
			XmlNode staticCh = q.SelectSingleNode("static");
			if (staticCh != null)
				Database.selStaticQuality = staticCh.InnerText;
			XmlNode panoCh = q.SelectSingleNode("pano");
			if (panoCh != null)
				Database.selPanoQuality = panoCh.InnerText;
			XmlNode vidioCh = q.SelectSingleNode("vidio");
			if (vidioCh != null)
				Database.selVidioQuality = vidioCh.InnerText;
		}

		XmlElement l = doc.GetElementsByTagName("layerHeights")[0] as XmlElement;
		// A document without layerHeights counts as one storey.
		Database.totalBuilder = 1;
		if (l != null) {
			Database.layerHeights = Utility.StringToFloatArr(l.InnerText);
			// totalBuilder follows the number of parsed heights, one per storey.
			Database.totalBuilder = Database.layerHeights.Count;
		}

		// userCubmeap is assigned only when the element is present, so a value left from an
		// earlier load remains when a document has none.
		if (doc.GetElementsByTagName("userCubmeap")[0] != null) {
			Database.userCubmeap = doc.GetElementsByTagName("userCubmeap")[0].InnerText;
		}
		//室外效果图照像机信息===============================BEGIN
		XmlElement renderCameras = doc.GetElementsByTagName("senenRender")[0] as XmlElement;
		// The camera list is replaced on every load, so cameras from an earlier home never carry
		// over.
		Database.userRenderCameras = new List<CameraInfo>();
		if (renderCameras != null) {
			// The renderType attribute is required whenever senenRender exists.
			Database.renderTypes = Database.ParseRenderTypes(renderCameras.Attributes["renderType"].Value);
			// Every child node is read as a camera. Any other child, including a comment, lacks
			// the expected sub-elements and throws.
			foreach (XmlNode item in renderCameras) {
				CameraInfo info = new CameraInfo();
				info.position = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("position").InnerText);
				info.targetPosition = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("targetPosition").InnerText);
				info.rotation = HomeTypeCore.Utility.ParseRotation(item.SelectSingleNode("rotation").InnerText);
				info.fov = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("fov").InnerText);
				// bool.Parse accepts "True" or "False" in any letter case and throws on anything
				// else.
				info.isOrtho = bool.Parse(item.SelectSingleNode("isOrtho").InnerText);
				Database.userRenderCameras.Add(info);
				UnityEngine.Debug.Log("???" + item.SelectSingleNode("position").InnerText);
			}
		}
		//室外效果图照像机信息===============================END
		Database.pd = new ProductData();
		// The parsed document is kept so a later 2D save can copy its containers back out.
		Database.pd.contentDoc = doc;
		XmlElement hometype = doc.GetElementsByTagName("homeType")[0] as XmlElement;
		// Returning here skips polygons and furniture. The quality, layer and camera values set
		// above, and the new Database.pd with its contentDoc, all remain.
		if (hometype == null)
			return false;
		Database.pd.DesignCameraPos = HomeTypeCore.Utility.ParseVector<Vector3>(hometype.GetAttribute("designCameraPos"));
		Database.pd.DesignCameraSize = HomeTypeCore.Utility.ParseFloat(hometype.GetAttribute("designCameraSize"));
		Database.u_cameraPosition = HomeTypeCore.Utility.ParseVector<Vector3>(hometype.GetAttribute("u_cameraPosition"));
		Database.u_cameraRotaion = HomeTypeCore.Utility.ParseRotation(hometype.GetAttribute("u_cameraRotaion"));
		Database.u_cameraBodyRotaion = HomeTypeCore.Utility.ParseRotation(hometype.GetAttribute("u_cameraBodyRotaion"));
		UnityEngine.Debug.Log("hometype.GetAttribute(designCameraSize)" + Database.u_cameraRotaion);
		XmlNodeList xmlpolys = doc.GetElementsByTagName("polygon");
		foreach (XmlElement polygon in xmlpolys) {
			// Every polygon needs a vs child, or InnerText on null throws.
			List<Vector3> vs = GetVector3List(polygon.SelectSingleNode("vs").InnerText);
			// A polygon whose vs yields no valid points is dropped entirely.
			if (vs.Count > 0) {
				Polygon p = new Polygon(vs);
				// deviation, selectZoffset, homeWallThick and defaultLayerHeight are set by
				// ParseRoomData, so config must be parsed before a home is loaded.
				p.SetParams(Database.deviation, Database.selectZoffset, Database.homeWallThick, Database.defaultLayerHeight, Database.polyNormalColors, Database.polySelectColors, Database.elementZorder);
				p.isLoop = HomeTypeCore.Utility.ParseBool(polygon.GetAttribute("isLoop"));
				p.isBalcony = HomeTypeCore.Utility.ParseBool(polygon.GetAttribute("isBalcony"));
				p.buildLayer = (int)HomeTypeCore.Utility.ParseInt(polygon.GetAttribute("buildLayer"));
				p.layerHeight = HomeTypeCore.Utility.ParseFloat(polygon.GetAttribute("layerHeight"));
				// When md5 is missing, it is derived from the vs text, so identical outlines get
				// identical ids.
				p.md5 = (polygon as XmlElement).GetAttribute("md5") == string.Empty ? HomeTypeCore.Utility.MD5Encrypt(polygon.SelectSingleNode("vs").InnerText) : (polygon as XmlElement).GetAttribute("md5");
				p.divideWalls = new List<string>();
				p.id = p.rootId = (int)HomeTypeCore.Utility.ParseInt(polygon.GetAttribute("rootId"));
				// isPost defaults to false for documents written before the attribute existed.
				p.isPost = polygon.GetAttribute("isPost") == string.Empty ? false : HomeTypeCore.Utility.ParseBool(polygon.GetAttribute("isPost"));
				UnityEngine.Debug.Log("????????????##########------------->>>" + p.rootId);
				if (polygon.SelectSingleNode("divideWalls") != null)
					p.divideWalls = Utility.GetMd5DivideWalls(polygon.SelectSingleNode("divideWalls").InnerText);
				// balconyVsIndex is parsed from the flat pair list that the save writes, for
				// example "0,1,3,4".
				p.balconyVsIndex = Utility.GetBalconyVsIndex(polygon.GetAttribute("balconyVsIndex"));

				// The Attributes lookup tests whether the attribute is present. An empty maturl
				// attribute is still copied, while an absent one leaves faceObjMat as the Polygon
				// already had it.
				if ((polygon as XmlElement).SelectSingleNode("vs").Attributes["maturl"] != null) {
					p.faceObjMat = ((polygon as XmlElement).SelectSingleNode("vs") as XmlElement).GetAttribute("maturl");

				}
				if ((polygon as XmlElement).SelectSingleNode("vs").Attributes["matMid"] != null) {
					p.faceObjMatMid = ((polygon as XmlElement).SelectSingleNode("vs") as XmlElement).GetAttribute("matMid");

				}



				XmlNode postDataNode = polygon.SelectSingleNode("postData");
				// Post data is read only when isPost is set, even if a postData node is present.
				if (postDataNode != null && p.isPost) {
					p.pd = new HomeTypeCore.PostData();
					p.pd.floorRect = HomeTypeCore.Utility.ParseRect(postDataNode.SelectSingleNode("floorRect").InnerText);
					p.pd.height = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("height").InnerText);
					p.pd.iconMatResource = postDataNode.SelectSingleNode("iconMatResource").InnerText;
					p.pd.length = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("length").InnerText);
					p.pd.mid = postDataNode.SelectSingleNode("mid").InnerText;
					p.pd.modelurl = postDataNode.SelectSingleNode("modelurl").InnerText;
					// Enum.Parse is case-sensitive here and needs the exact member name that
					// ToString wrote on save.
					p.pd.postType = (PostType)Enum.Parse(typeof(PostType), postDataNode.SelectSingleNode("postType").InnerText);
					p.pd.postVs = GetVector3List(postDataNode.SelectSingleNode("postVs").InnerText);
					p.pd.rectRotation = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("rectRotation").InnerText);
					p.pd.rise = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("rise").InnerText);
					p.pd.setLayer = (LayerName)Enum.Parse(typeof(LayerName), postDataNode.SelectSingleNode("setLayer").InnerText);
					p.pd.url = postDataNode.SelectSingleNode("url").InnerText;
					p.pd.width = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("width").InnerText);
					p.pd.worldCenter = HomeTypeCore.Utility.ParseVector<Vector3>(postDataNode.SelectSingleNode("worldCenter").InnerText);
					p.pd.worldRotation = HomeTypeCore.Utility.ParseRotation(postDataNode.SelectSingleNode("worldRotation").InnerText);
					p.pd.radius = HomeTypeCore.Utility.ParseFloat(postDataNode.SelectSingleNode("radius").InnerText);
				}
				if (polygon.SelectSingleNode("balconyFaceVS") != null) {
					p.balconyFaceVS = GetVector3List(polygon.SelectSingleNode("balconyFaceVS").InnerText);
				} else {
					// A balcony saved without its face outline reuses a copy of the polygon
					// outline.
					if (p.isBalcony && polygon.SelectSingleNode("balconyFaceVS") == null) {
						p.balconyFaceVS = Utility.CopyVectorList(p.vs);
					}
				}
				XmlNodeList stairsDataNode = polygon.GetElementsByTagName("stairsData");
				// GetElementsByTagName never returns null, so stairsData and labelData are always
				// non-null, possibly empty, lists.
				if (stairsDataNode != null) {
					// Every stairsData element must carry all the listed children, since each one
					// is read without a null check.
					p.stairsData = new List<HomeTypeCore.StairsData>();
					foreach (XmlNode item in stairsDataNode) {
						HomeTypeCore.StairsData stairsData = new HomeTypeCore.StairsData();
						stairsData.baseHeight = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("baseHeight").InnerText);
						stairsData.baseLength = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("baseLength").InnerText);
						stairsData.baseMid = item.SelectSingleNode("baseMid").InnerText;
						stairsData.baseModelurl = item.SelectSingleNode("baseModelurl").InnerText;
						stairsData.baseRise = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("baseRise").InnerText);
						stairsData.baseWidth = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("baseWidth").InnerText);
						stairsData.ceilingHole = HomeTypeCore.Utility.ParseVectorList(item.SelectSingleNode("ceilingHole").InnerText);
						stairsData.floorHole = HomeTypeCore.Utility.ParseVectorList(item.SelectSingleNode("floorHole").InnerText);
						stairsData.floorRect = HomeTypeCore.Utility.ParseRect(item.SelectSingleNode("floorRect").InnerText);
						stairsData.iconMatResource = item.SelectSingleNode("iconMatResource").InnerText;
						stairsData.rectRotation = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("rectRotation").InnerText);
						stairsData.setLayer = (LayerName)Enum.Parse(typeof(LayerName), item.SelectSingleNode("setLayer").InnerText);
						stairsData.stepHeight = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("stepHeight").InnerText);
						stairsData.stepLength = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("stepLength").InnerText);
						stairsData.stepMid = item.SelectSingleNode("stepMid").InnerText;
						stairsData.stepModelurl = item.SelectSingleNode("stepModelurl").InnerText;
						stairsData.stepRise = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("stepRise").InnerText);
						stairsData.stepWidth = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("stepWidth").InnerText);
						stairsData.tilingNum = (int)HomeTypeCore.Utility.ParseInt(item.SelectSingleNode("tilingNum").InnerText);
						stairsData.worldCenter = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("worldCenter").InnerText);
						stairsData.worldRotation = HomeTypeCore.Utility.ParseRotation(item.SelectSingleNode("worldRotation").InnerText);
						p.stairsData.Add(stairsData);
					}
				}
				XmlNodeList labelDataNode = polygon.GetElementsByTagName("labelData");
				if (labelDataNode != null) {
					p.labelData = new List<LabelData>();
					foreach (XmlNode item in labelDataNode) {
						LabelData _data = new LabelData();
						_data.associateFaceId = (int)HomeTypeCore.Utility.ParseInt(item.SelectSingleNode("associateFaceId").InnerText);
						_data.id = (int)HomeTypeCore.Utility.ParseInt(item.SelectSingleNode("id").InnerText);
						_data.position = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("position").InnerText);
						// Label icon and size are not stored in the file; they are rebuilt from
						// the id and fixed values on every load.
						_data.iconMatResource = "Materials/Label_" + _data.id;
						_data.size = new Vector2(0.845f, 0.806f);
						p.labelData.Add(_data);
					}
				}

				// subvsColor is always a fresh list. subvs and the two face material lists are
				// created only when a subvs element exists, and otherwise keep whatever the
				// Polygon constructor gave them.
				p.subvsColor = new List<Color>();
				if (polygon.GetElementsByTagName("subvs").Count > 0) {
					// subvsList is searched within the whole polygon element, not only inside its
					// subvs element.
					XmlNodeList subvsNode = polygon.GetElementsByTagName("subvsList");
					p.faceSubObjsMat = new List<string>();
					p.faceSubObjsMatMid = new List<string>();
					p.subvs = new List<List<Vector3>>();
					foreach (XmlElement item in subvsNode) {
						List<Vector3> _vs = GetVector3List(item.InnerText);
						p.subvs.Add(_vs);
						// GetAttribute returns an empty string for a missing attribute, so absent
						// materials are stored as "", not null.
						if (item.GetAttribute("maturl") != null) {
							p.faceSubObjsMat.Add(item.GetAttribute("maturl"));
						} else {
							p.faceSubObjsMat.Add(null);
						}

						if (item.GetAttribute("matMid") != null) {
							p.faceSubObjsMatMid.Add(item.GetAttribute("matMid"));
						} else {
							p.faceSubObjsMatMid.Add(null);
						}
						if (item.GetAttribute("color") != null && item.GetAttribute("color") != string.Empty) {
							p.subvsColor.Add(HomeTypeCore.Utility.ParseColor(item.GetAttribute("color")));
						} else {
							// Faces saved without a color get a new random one each load.
							p.subvsColor.Add(HomeTypeCore.Utility.RandomColor());
						}
					}
				}

				// Holes are read in document order. Enum.Parse throws on an unknown type or
				// direction name, and ParseHomeXML does not catch it.
				p.holes = new List<HoleData>();
				XmlNodeList holeNode = polygon.GetElementsByTagName("holedata");
				foreach (XmlElement item in holeNode) {
					HoleData _hole = new HoleData();
					_hole.type = (HoleType)Enum.Parse(typeof(HoleType), item.GetAttribute("holeType"));
					_hole.rate = HomeTypeCore.Utility.ParseFloat(item.SelectSingleNode("rate").InnerText);
					_hole.center = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("center").InnerText);
					_hole.doorDirction = (DoorDirction)Enum.Parse(typeof(DoorDirction), item.GetAttribute("doorDirction"));
					_hole.id = (int)HomeTypeCore.Utility.ParseInt(item.GetAttribute("id"));
					// Example: "2,3" gives index0 2 and index1 3.
					int[] _indexs = GetIndexs(item.SelectSingleNode("segmentIndex").InnerText);
					_hole.index0 = _indexs[0];
					_hole.index1 = _indexs[1];
					// Example: "0.9,2.1,0.24,0" gives width 0.9, height 2.1, thick 0.24 and rise
					// 0.
					float[] _sizes = GetSizes(item.SelectSingleNode("size").InnerText);
					_hole.width = _sizes[0];
					_hole.height = _sizes[1];
					_hole.thick = _sizes[2];
					_hole.rise = _sizes[3];
					_hole.worldCenter = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("worldCenter").InnerText);
					_hole.worldRotation = HomeTypeCore.Utility.ParseRotation(item.SelectSingleNode("worldRotation").InnerText);
					_hole.holeP0 = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("holeP0").InnerText);
					_hole.holeP1 = HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("holeP1").InnerText);
					_hole.v0 = HomeTypeCore.Utility.ParseVector<Vector3>(item.GetAttribute("v0"));
					_hole.v1 = HomeTypeCore.Utility.ParseVector<Vector3>(item.GetAttribute("v1"));
					_hole.modelurl = item.SelectSingleNode("modelurl").InnerText;
					_hole.mid = item.SelectSingleNode("mid").InnerText;

					_hole.maturls = new List<string>();
					// maturl and matname are collected from anywhere inside the hole, in document
					// order, which restores the pairing by position that SaveContent wrote.
					XmlNodeList maturlList = item.GetElementsByTagName("maturl");
					foreach (XmlElement mat in maturlList) {
						_hole.maturls.Add(mat.InnerText);
					}
					_hole.mnames = new List<string>();
					XmlNodeList mnameList = item.GetElementsByTagName("matname");
					foreach (XmlElement mname in mnameList) {
						_hole.mnames.Add(mname.InnerText);
					}

					// icon is optional; a missing node gives null instead of aborting the hole.
					try {
						_hole.iconMatResource = item.SelectSingleNode("icon").InnerText;
					} catch {
						_hole.iconMatResource = null;
					}

					_hole.animType = (FurnitureAnimType)Enum.Parse(typeof(FurnitureAnimType), item.SelectSingleNode("animType").InnerText);
					_hole.setLayer = (LayerName)Enum.Parse(typeof(LayerName), item.SelectSingleNode("setLayer").InnerText);

					p.holes.Add(_hole);
				}

				// The light values start empty on every load, so a polygon saved without lights
				// ends with three empty lists and an empty defaultLight.
				p.defaultLight = string.Empty;
				p.lightPos = new List<Vector3>();
				p.lightRotation = new List<Quaternion>();
				p.lightID = new List<string>();
				XmlNodeList defaultLightSet = polygon.GetElementsByTagName("defaultLightSet");
				foreach (XmlNode item in defaultLightSet) {
					// Each set overwrites defaultLight, so the last set's value is kept. The
					// optional parts are appended only when present, so the three lists can differ
					// in length.
					p.defaultLight = item.SelectSingleNode("defaultLight").InnerText;
					if (item.SelectSingleNode("lightPos") != null) {
						p.lightPos.Add(HomeTypeCore.Utility.ParseVector<Vector3>(item.SelectSingleNode("lightPos").InnerText));
					}
					if (item.SelectSingleNode("lightRotation") != null) {
						p.lightRotation.Add(HomeTypeCore.Utility.ParseRotation(item.SelectSingleNode("lightRotation").InnerText));
					}
					if (item.SelectSingleNode("lightID") != null) {
						p.lightID.Add(item.SelectSingleNode("lightID").InnerText);
					}
				}

				if (polygon.SelectSingleNode("wallInnerObjsMat") != null) {
					p.wallInnerObjsMat = new List<string>();
					p.wallInnerObjsMat.AddRange((polygon.SelectSingleNode("wallInnerObjsMat").InnerText).Split(','));

					// The Mid list is first sized to match the material list. It is replaced below
					// if the document has its own Mid element, so this must run before the Mid
					// reads.
					p.wallInnerObjsMatMid = Utility.InitList(p.wallInnerObjsMat.Count);

					UnityEngine.Debug.LogError(p.wallInnerObjsMat.Count);
				}
				if (polygon.SelectSingleNode("wallOutterObjsMat") != null) {
					p.wallOutterObjsMat = new List<string>();
					p.wallOutterObjsMat.AddRange((polygon.SelectSingleNode("wallOutterObjsMat").InnerText).Split(','));
					p.wallOutterObjsMatMid = Utility.InitList(p.wallOutterObjsMat.Count);
					// The circular-post branch reads p.pd, which is filled only when a postData
					// node was read above.
					if (p.isPost && p.pd.postType == PostType.Circular) {
						ReplenishCircularMats(p.wallOutterObjsMat);
					}
				}
				if (polygon.SelectSingleNode("wallLineObjsMat") != null) {
					p.wallLineObjsMat = new List<string>();
					p.wallLineObjsMat.AddRange((polygon.SelectSingleNode("wallLineObjsMat").InnerText).Split(','));
					p.wallLineObjsMatMid = Utility.InitList(p.wallLineObjsMat.Count);
				}
				if (polygon.SelectSingleNode("wallLineOutsideObjsMat") != null) {
					p.wallLineOutsideObjsMat = new List<string>();
					p.wallLineOutsideObjsMat.AddRange((polygon.SelectSingleNode("wallLineOutsideObjsMat").InnerText).Split(','));
					p.wallLineOutsideObjsMatMid = Utility.InitList(p.wallLineOutsideObjsMat.Count);
				}
				if (polygon.SelectSingleNode("wallLineOtherObjsMat") != null) {
					p.wallLineOtherObjsMat = new List<string>();
					p.wallLineOtherObjsMat.AddRange((polygon.SelectSingleNode("wallLineOtherObjsMat").InnerText).Split(','));
					p.wallLineOtherObjsMatMid = Utility.InitList(p.wallLineOtherObjsMat.Count);
				}
				// A saved Mid list replaces the placeholder sized above, so its length follows the
				// saved text rather than the material list.
				if (polygon.SelectSingleNode("wallInnerObjsMatMid") != null) {
					p.wallInnerObjsMatMid = new List<string>();
					p.wallInnerObjsMatMid.AddRange((polygon.SelectSingleNode("wallInnerObjsMatMid").InnerText).Split(','));
				}
				if (polygon.SelectSingleNode("wallOutterObjsMatMid") != null) {
					p.wallOutterObjsMatMid = new List<string>();
					p.wallOutterObjsMatMid.AddRange((polygon.SelectSingleNode("wallOutterObjsMatMid").InnerText).Split(','));
					// When the polygon is a circular post, the Mid list gets the same
					// first-non-empty fill as its material list.
					if (p.isPost && p.pd.postType == PostType.Circular) {
						ReplenishCircularMatsMid(p.wallOutterObjsMatMid);
					}

				}
				if (polygon.SelectSingleNode("wallLineObjsMatMid") != null) {
					p.wallLineObjsMatMid = new List<string>();
					p.wallLineObjsMatMid.AddRange((polygon.SelectSingleNode("wallLineObjsMatMid").InnerText).Split(','));
				}
				if (polygon.SelectSingleNode("wallLineOutsideObjsMatMid") != null) {
					p.wallLineOutsideObjsMatMid = new List<string>();
					p.wallLineOutsideObjsMatMid.AddRange((polygon.SelectSingleNode("wallLineOutsideObjsMatMid").InnerText).Split(','));
				}
				if (polygon.SelectSingleNode("wallLineOtherObjsMatMid") != null) {
					p.wallLineOtherObjsMatMid = new List<string>();
					p.wallLineOtherObjsMatMid.AddRange((polygon.SelectSingleNode("wallLineOtherObjsMatMid").InnerText).Split(','));
				}


				if (polygon.SelectSingleNode("wallLineHeights") != null) {
					UnityEngine.Debug.Log("OKOKOK");
					p.wallLineHeights = new List<float>();
					// Example: "2.8,3" gives [2.8, 3]. An empty element still yields one entry,
					// from ParseFloat of "".
					foreach (string _h in (polygon.SelectSingleNode("wallLineHeights").InnerText).Split(',')) {
						UnityEngine.Debug.Log("===========>" + _h);
						p.wallLineHeights.Add(HomeTypeCore.Utility.ParseFloat(_h));

					}
				}

				if (polygon.SelectSingleNode("wallLineHeightsOutside") != null) {
					p.wallLineHeightsOutside = new List<float>();
					foreach (string _h in (polygon.SelectSingleNode("wallLineHeightsOutside").InnerText).Split(',')) {
						UnityEngine.Debug.Log("===========>" + _h);
						p.wallLineHeightsOutside.Add(HomeTypeCore.Utility.ParseFloat(_h));

					}
				}

				if (polygon.SelectSingleNode("wallLineHeightsOther") != null) {
					p.wallLineHeightsOther = new List<float>();
					foreach (string _h in (polygon.SelectSingleNode("wallLineHeightsOther").InnerText).Split(',')) {
						UnityEngine.Debug.Log("===========>" + _h);
						p.wallLineHeightsOther.Add(HomeTypeCore.Utility.ParseFloat(_h));

					}
				}

				Database.pd.polygons.Add(p);
			}

		}

		string models = string.Empty;
		string homeType = string.Empty;
		UnityEngine.Vector3 __center = UnityEngine.Vector3.zero;
		// The furniture string is built from the same document, after the compatibility and id
		// handling applied at the top of this method.
		ParseSceneObjectsXML(doc, out models, out homeType, out __center);
		Database.pd.modelAndMatsLoadParam = models;
		UnityEngine.Debug.Log(Database.pd.modelAndMatsLoadParam);
		// A home loads successfully only if at least one polygon was built. Furniture alone does
		// not count.
		if (Database.pd.polygons.Count > 0)
			return true;
		return false;
	}

	/// <summary>
	/// The first non-empty entry is copied to every slot, because a circular post's outer faces
	/// share one material. Example: ["", "m1", "m2"] becomes ["m1","m1","m1"]. If all entries are
	/// empty, the list is left unchanged.
	/// </summary>
	void ReplenishCircularMats(List<string> wallOutterObjsMat) {

		string _matUrl = string.Empty;
		foreach (string item in wallOutterObjsMat) {
			if (!string.IsNullOrEmpty(item)) {
				_matUrl = item;
				break;
			}
		}
		if (!string.IsNullOrEmpty(_matUrl)) {
			for (int i = 0; i < wallOutterObjsMat.Count; i++) {
				wallOutterObjsMat[i] = _matUrl;
			}
		}
	}

	/// <summary>
	/// Applies the same first-non-empty fill as ReplenishCircularMats, to the Mid list. Example:
	/// [null, "k"] becomes ["k","k"], and a list with only empty entries is left as it is.
	/// </summary>
	void ReplenishCircularMatsMid(List<string> wallOutterObjsMatMid) {
		string _matUrl = string.Empty;
		foreach (string item in wallOutterObjsMatMid) {
			if (!string.IsNullOrEmpty(item)) {
				_matUrl = item;
				break;
			}
		}
		if (!string.IsNullOrEmpty(_matUrl)) {
			for (int i = 0; i < wallOutterObjsMatMid.Count; i++) {
				wallOutterObjsMatMid[i] = _matUrl;
			}
		}
	}

	//Parse List<Vector3>
	List<Vector3> GetVector3List(string s) {
		// Points are separated by ';' and coordinates by ','. Example: "1,2,3;4,5" gives one
		// point, because entries without exactly three parts are skipped.
		string[] _vs = s.Split(';');
		List<Vector3> vsList = new List<Vector3>();
		for (int i = 0; i < _vs.Length; i++) {
			string[] _v = _vs[i].Split(',');
			// Example: "" splits into one empty entry with a single part. The result is then
			// empty, and ParseHomeXML drops a polygon whose vs gives no points.
			if (_v.Length == 3) {
				float x = HomeTypeCore.Utility.ParseFloat(_v[0]);
				float y = HomeTypeCore.Utility.ParseFloat(_v[1]);
				float z = HomeTypeCore.Utility.ParseFloat(_v[2]);
				vsList.Add(new Vector3(x, y, z));
			}
		}
		return vsList;
	}
	//Parse Int arr
	int[] GetIndexs(string s) {
		// The text must hold at least two comma-separated values, or indexing throws.
		int[] array = new int[2];
		string[] _strs = s.Split(',');
		// Values after the second are ignored, so "2,3,9" still gives index0 2 and index1 3.
		array[0] = (int)HomeTypeCore.Utility.ParseInt(_strs[0]);
		array[1] = (int)HomeTypeCore.Utility.ParseInt(_strs[1]);
		return array;
	}

	//Parse Float arr
	float[] GetSizes(string s) {
		// The text must hold at least four values: width, height, thick, rise.
		float[] _array = new float[4];
		string[] _strs = s.Split(',');
		// Values after the fourth are ignored.
		_array[0] = HomeTypeCore.Utility.ParseFloat(_strs[0]);
		_array[1] = HomeTypeCore.Utility.ParseFloat(_strs[1]);
		_array[2] = HomeTypeCore.Utility.ParseFloat(_strs[2]);
		_array[3] = HomeTypeCore.Utility.ParseFloat(_strs[3]);
		return _array;
	}


  
    #endregion

    #region Parse XML
    //config.xml的门和窗规则
    //@field door or window
    public List<DefaultDoorAndWindowData> ParseDefaultDoorWindow(string field)
    {
        // Builds one entry for each element named field anywhere in config, for example "door" or
        // "window". config must already be loaded, because it is used without a null check.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();
        XmlNodeList nodes = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodes)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();
            // Door and window URLs in config are relative and always get the server prefix. Every
            // listed child is required.
            data.url = Database.server + node.SelectSingleNode("url").InnerText;
            data.width = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("width").InnerText);
            data.height = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("height").InnerText);
            data.rise = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("rise").InnerText);
            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            data.iconNormal = node.SelectSingleNode("iconNormal").InnerText;
            data.iconActive = node.SelectSingleNode("iconActive").InnerText;
            data.iconDrag = node.SelectSingleNode("iconDrag").InnerText;
            // dirction must name a DoorDirction member exactly. Any other text makes Enum.Parse
            // throw and aborts the whole list.
            data.dirction = (DoorDirction)Enum.Parse(typeof(DoorDirction), node.SelectSingleNode("dirction").InnerText);
            data.maturls = new List<string>();
            data.mnames = new List<string>();
            // maturls and mnames are filled in step, one entry each per mat element, so their
            // indices line up.
            XmlNodeList matsNodes = node.GetElementsByTagName("mat");
            foreach (XmlElement mat in matsNodes)
            {
                data.maturls.Add(mat.InnerText);
                data.mnames.Add(mat.GetAttribute("mname"));
            }
            list.Add(data);
        }
        return list;
    }

    //config.xml中楼梯的规则
    public List<DefaultDoorAndWindowData> ParseDefaultStairs(string field)
    {
        // Each element describes two models. The step fields fill url, width, height, length and
        // rise, and the base fields fill url2, width2, height2, length2 and rise2. Both URLs get
        // the server prefix. The material lists are left unset.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();

        XmlNodeList nodes = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodes)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();
            data.url = Database.server + node.SelectSingleNode("stepURL").InnerText;
            data.width = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("stepWidth").InnerText);
            data.height = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("stepHeight").InnerText);
            data.length = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("stepLength").InnerText);
            data.rise = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("stepRise").InnerText);
            data.url2 = Database.server + node.SelectSingleNode("baseURL").InnerText;
            data.width2 = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("baseWidth").InnerText);
            data.height2 = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("baseHeight").InnerText);
            data.length2 = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("baseLength").InnerText);
            data.rise2 = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("baseRise").InnerText);
            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            data.iconNormal = node.SelectSingleNode("iconNormal").InnerText;
            data.iconActive = node.SelectSingleNode("iconActive").InnerText;
            data.iconDrag = node.SelectSingleNode("iconDrag").InnerText;
            data.dirction = (DoorDirction)Enum.Parse(typeof(DoorDirction), node.SelectSingleNode("dirction").InnerText);
            UnityEngine.Debug.Log("@@@@@@" + Database.server + node.SelectSingleNode("baseURL").InnerText);
            UnityEngine.Debug.Log(data.rise);
            list.Add(data);
        }
        return list;
    }

    //config.xml中柱子的规则
    public List<DefaultDoorAndWindowData> ParseDefaultPost(string field)
    {
        // Reads the post entries. For a Circular post, the icon and every size taken from config
        // are replaced by fixed values. Example: a circular entry with radius 0.4 still ends with
        // radius 0.25, width 0.5, length 0.5 and height 2.6.
        List<DefaultDoorAndWindowData> list = new List<DefaultDoorAndWindowData>();

        XmlNodeList nodes = config.GetElementsByTagName(field);
        foreach (XmlElement node in nodes)
        {
            DefaultDoorAndWindowData data = new DefaultDoorAndWindowData();
            data.url = node.SelectSingleNode("url").InnerText;
            // An empty post URL stays empty instead of becoming the bare server address.
            if (data.url != string.Empty)
            {
                data.url = Database.server + data.url;
            }

            // width, length and radius are optional and default to 0.
            data.width = node.SelectSingleNode("width") == null ? 0.0f : HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("width").InnerText);
            data.height = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("height").InnerText);
            data.length = node.SelectSingleNode("length") == null ? 0.0f : HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("length").InnerText);
            data.radius = node.SelectSingleNode("radius") == null ? 0.0f : HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("radius").InnerText);
            data.rise = HomeTypeCore.Utility.ParseFloat(node.SelectSingleNode("rise").InnerText);
            // type must name a PostType member exactly, or Enum.Parse throws.
            data.postType = (PostType)Enum.Parse(typeof(PostType), node.SelectSingleNode("type").InnerText);
            data.iconMatResource = node.SelectSingleNode("iconMatResource").InnerText;
            //adjust
            if (data.postType == PostType.Circular)
            {
                data.iconMatResource = "Materials/PostCircularleMaterial";
                data.radius = 0.25f;
                data.width = 0.5f;
                data.height = 2.6f;
                data.length = 0.5f;
            }

            UnityEngine.Debug.Log("PPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPP" + data.width);
            list.Add(data);
        }
        return list;
    }

	#endregion

	/// <summary>
	/// SaveContent tests only for D3. D2 and Empty both take the branch that copies containers from
	/// the loaded document.
	/// </summary>
	public enum SceneType {
		Empty = 0,
		D2 = 1,
		D3 = 2,
	}
}
