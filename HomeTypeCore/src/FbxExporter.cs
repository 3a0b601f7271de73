/*
 * Exports Unity scene objects to an ASCII FBX 7.2 file in two stages. First, builder methods
 * record meshes, materials, textures, lights, cameras and camera animation as elements of one
 * shared XmlDocument whose tree mirrors the FBX node layout. Then a serializer walks that tree and
 * prints each element as an FBX line, with its children inside braces. PreXmlDocument has to run
 * first: it creates the FBX/Objects, Connections and Takes skeleton that every WriteMeshToXml
 * overload appends to, and it resets the lists that keep materials and textures from being written
 * twice. Object ids are Unity instance ids, and each "C" element links a child id to a parent id,
 * with 0 as the scene root. The XmlToFbx overloads then print Definitions, Objects grouped by
 * type, Connections and Takes, sharing the static _fbx buffer and the layer counters that track
 * brace depth.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO;
using System;
using System.Linq;

namespace HomeTypeCore
{
    public class FbxExporter
    {
        /// <summary>
        /// Record types with public fields for an exported object's id and name, extended below
        /// with geometry, model, material and texture data.
        /// </summary>
        public class FbxObject
        {
            public int id;
            public string name;
        }
        public class FbxGeometry : FbxObject
        {
            public Color color;
            public float[] vertices;
            public int[] polygonVertexIndex;
            public int[] edges;
            public float[] normals;
            public float[] uv;
            public int[] uvIndex;
        }

        public class FbxModel : FbxObject
        {
            public Vector3 rotation;
            public Vector3 scale;
            public Vector3 position;
        }

        public class FbxVideo : FbxObject
        {
        }

        public class FbxMaterial : FbxObject
        {
            public Color ambientColor;
            public Color diffuseColor;
        }

        public class FbxTexture : FbxObject
        {
            public string relativeFileName;
            public Vector3 scaling;
        }

        /// <summary>
        /// The document that every builder appends to and that the file-writing XmlToFbx overload
        /// serializes. PreXmlDocument and XmlToFbx(string) replace it. The WriteMeshToXml overloads
        /// select FBX/Objects from it, so they need one of those to have run first.
        /// </summary>
        static XmlDocument _doc;
        /// <summary>
        /// Text buffer that the serializer appends to. The file-writing overload flushes it to the
        /// stream after each section or object and then clears it, while the string-returning
        /// overload lets it grow and returns it whole.
        /// </summary>
        static string _fbx;
        static string info;
        static XmlDocument _docTemplet;
        static string newline = "\n";
        /// <summary>
        /// Format string used for most floats: fixed-point with six decimals, so 1.5f prints as
        /// 1.500000.
        /// </summary>
        static string floatPrecision = "f6";
        /// <summary>
        /// Folder prefix that CreateTextureXml combines with the texture name into a path; the
        /// FileName it writes uses only the name and extension.
        /// </summary>
        static string defaultPath = @"..\Textures\";
        /// <summary>
        /// Extension given to texture file names, unless the material name marks the texture as PNG
        /// (see SplitMatName).
        /// </summary>
        static string defaultImageFormat = ".jpg";
        /// <summary>
        /// Instance ids of materials and textures already emitted in this export. PreXmlDocument
        /// creates these lists empty, and GetElement(Material) and CreateTextureXml rely on that,
        /// so a material or texture shared by several meshes reaches Objects only once.
        /// </summary>
        static List<int> materialIds;
        static List<int> textureIds;
        /// <summary>
        /// Brace bookkeeping for Ergodic: lastLayer is the depth of the last printed element,
        /// parentLayer is the indentation depth of the brace closed on a one-level return, and
        /// curLayer is reset together with lastLayer before each walk.
        /// </summary>
        static int parentLayer = 0;
        static int curLayer = 1;
        static int lastLayer = 1;
        static bool doing = false;
        /// <summary>
        /// Parses XML text into _doc, replacing the shared document, and returns the FBX text built
        /// by the XmlDocument overload; a malformed string throws from LoadXml.
        /// </summary>
        public static string XmlToFbx(string doc)
        {
            _doc = new XmlDocument();
            _doc.LoadXml(doc);
            return XmlToFbx(_doc);
        }
       
        /// <summary>
        /// Streams FBX text for the shared _doc (not homeDoc) to
        /// "&lt;path&gt;&lt;Time.time&gt;&lt;name&gt;_Only.FBX". When homeDoc is given, it is also
        /// saved as a matching .xml beside that file. Any exception along the way makes the method
        /// return false instead of propagating.
        /// </summary>
        public static bool XmlToFbx(string path,string name,XmlDocument homeDoc)
        {
            try
            {
                // The header comment goes first. The layer counters are reset because a previous
                // export may have left them at a deeper level.
                _fbx = "; FBX 7.2.0 project file" + newline;
                curLayer = 1;
                lastLayer = 1;
                parentLayer = 0;
                // A copy of _doc is saved to tem.xml before path is defaulted, so an empty path
                // saves it relative to the process working directory.
                _doc.Save(Path.Combine(path, "tem.xml"));

                // The drive letter is the first character of the project's data folder path; it is
                // used to build the fallback output folder.
                DirectoryInfo di = new DirectoryInfo(Application.dataPath);
                string pan = di.FullName.Substring(0,1);
                string subfilename = "_Only";

                if (path == "")
                    path = pan + @":/Unity3D_4.1_Projects/91Simulate1024TK2D/ExportedTest/";
                // Time.time, the seconds since startup, prefixes the name so repeated exports in
                // one session get different files. For example, 12.5 and "Room" give "12.5Room",
                // and an empty name gives "12.5MyFbx".
                if (name == "")
                    name = Time.time + "MyFbx" ;
                else
                    name = Time.time + name;

                // Only a forward slash counts as a terminator, so a path ending in a backslash
                // still gets "/" appended.
                if (path.LastIndexOf("/") != path.Length - 1)
                    path = path + "/";

                // FileMode.Create overwrites an existing file of the same name.
                FileStream fs = new FileStream(path+name+subfilename+".FBX", FileMode.Create, FileAccess.Write);
                StreamWriter tsw = new StreamWriter(fs);
                tsw.Write(_fbx);
                // Clearing after each Write keeps text already flushed from being written again,
                // since every later section appends to the same buffer.
                _fbx = "";
                curLayer = 1;
                lastLayer = 1;
                // Definitions is walked by Ergodic at layer 1, so its children start at column
                // zero. Replenish then closes any braces the walk left open and resets the
                // counters for the next section.
                XmlNode xn = _doc.SelectSingleNode("FBX/Definitions");
                if (xn != null)
                {
                    _fbx += "Definitions: {" + newline;
                    Ergodic(xn, 1);
                    _fbx += "}" + newline;
                }
                Replenish();

                tsw.Write(_fbx);
                _fbx = "";
                XmlNode xn1 = _doc.SelectSingleNode("FBX/Objects");
                if (xn1 != null)
                {
                    _fbx += "Objects: {" + newline;

                    // The Objects header is written now. CreateContents, given a writer, clears
                    // _fbx before each matching object, so the header is not repeated and each
                    // object is flushed as soon as it is built.
                    tsw.Write(_fbx);
                    // Objects are printed grouped in this fixed type order rather than in document
                    // order, so all geometry comes before models and materials. Children of
                    // Objects with any other element name are not printed.
                    List<string> keys = new List<string>() { "Geometry", "Model", "Material", "Texture", "NodeAttribute", "AnimationStack", "AnimationLayer", "AnimationCurveNode", "AnimationCurve" };
                    foreach (string k in keys)
                    {
                        CreateContents(_doc, "Objects", k, tsw);
                    }
                    _fbx += "}" + newline;
                }
                Replenish();

                // Connections print as C lines: the quoted link kind, the child id and the parent
                // id, plus a quoted property name for OP links.
                XmlNode xn2 = _doc.SelectSingleNode("FBX/Connections");
                if (xn2 != null)
                {
                    _fbx += "Connections: {" + newline;
                    Ergodic(xn2, 1);
                    _fbx += "}" + newline;
                }
                Replenish();

                // Takes holds the Take elements that the animated camera overload appends; without
                // animation it is still printed, as an empty section.
                XmlNode xn3 = _doc.SelectSingleNode("FBX/Takes");
                if (xn3 != null)
                {
                    _fbx += "Takes: {" + newline;
                    Ergodic(xn3, 1);
                    _fbx += "}" + newline;
                }
                Replenish();

                tsw.Write(_fbx);
                _fbx = "";
                // The writer is closed before the stream, and homeDoc is saved only after the FBX
                // file is complete.
                tsw.Close();
                fs.Close();
                if(homeDoc!=null)
                    homeDoc.Save(path+name+subfilename+".xml");
                return true;
            }
            catch
            {
                return false;
            }           
        }

        /// <summary>
        /// Builds the whole FBX text in memory from doc and returns it. It uses the same section
        /// order and helpers as the file-writing overload, but passes no writer to CreateContents,
        /// so all objects accumulate in _fbx. Because _fbx and the layer counters are static, two
        /// exports cannot safely interleave.
        /// </summary>
        public static string XmlToFbx(XmlDocument doc)
        {
            _fbx = "; FBX 7.2.0 project file" + newline;
            curLayer = 1;
            lastLayer = 1;
            parentLayer = 0;
            // A debug copy is saved to a fixed absolute path; XmlDocument.Save throws if that
            // location cannot be written, and nothing in this method catches it.
            doc.Save("E:/tem.xml");

            curLayer = 1;
            lastLayer = 1;
            XmlNode xn = doc.SelectSingleNode("FBX/Definitions");
            if (xn != null)
            {
                _fbx += "Definitions: {" + newline;
                Ergodic(xn, 1);
                _fbx += "}" + newline;
            }
            Replenish();

            XmlNode xn1 = doc.SelectSingleNode("FBX/Objects");
            if(xn1!=null)
            {
                _fbx += "Objects: {" + newline;
            
                List<string> keys = new List<string>() { "Geometry", "Model", "Material", "Texture", "NodeAttribute", "AnimationStack", "AnimationLayer", "AnimationCurveNode", "AnimationCurve" };
                foreach (string k in keys)
                {
                    // Passing null keeps CreateContents from clearing or flushing _fbx, so every
                    // object is appended to the text built so far.
                    CreateContents(doc, "Objects", k, null);
                }
                _fbx += "}" + newline;
            }        
            Replenish();

            XmlNode xn2 = doc.SelectSingleNode("FBX/Connections");
            if (xn2 != null)
            {
                _fbx += "Connections: {" + newline;
                Ergodic(xn2, 1);
                _fbx += "}" + newline;
            }
            Replenish();

            XmlNode xn3 = doc.SelectSingleNode("FBX/Takes");
            if (xn3 != null)
            {
                _fbx += "Takes: {" + newline;
                Ergodic(xn3, 1);
                _fbx += "}" + newline;
            }
            Replenish();
            return _fbx;
        }

        /// <summary>
        /// Closes the braces still open after a walk, one per level from lastLayer-1 down to 1,
        /// each on its own line indented by Space(i). For example, with lastLayer 3 it appends a
        /// "}" indented four spaces, then one at column zero. It then ends the line and resets both
        /// counters, so the next walk starts at layer 1.
        /// </summary>
        static void Replenish()
        {
            for (int i = lastLayer - 1; i > 0; i--)
            {
                _fbx += newline + Space(i) + "}";
            }
            _fbx += newline;
            curLayer = 1;
            lastLayer = 1;
        }

        /// <summary>
        /// Prints every FBX/&lt;item&gt;/&lt;sub&gt; element. Ergodic prints only a node's
        /// children, so each match is cloned into an empty temporary "T" element and walked from
        /// there, which makes the matched element itself a layer-1 line. RemoveAll then empties the
        /// holder for the next match. Cloning matters because appending the original node would
        /// move it out of doc.
        /// </summary>
        static void CreateContents(XmlDocument doc, string item, string sub,StreamWriter sw)
        {
            XmlElement xe = doc.CreateElement("T");
            XmlNodeList xnl = doc.SelectNodes("FBX/" + item + "/" + sub);

            foreach (XmlNode xn in xnl)
            {
                // With a writer, each object starts from an empty buffer and is flushed right
                // after Replenish closes its braces.
                if (sw != null)
                    _fbx = "";
                curLayer = 1;
                lastLayer = 1;
                xe.AppendChild(xn.CloneNode(true));
                Ergodic(xe, 1);
                xe.RemoveAll();
                Replenish();

                if (sw != null)
                {
                    sw.Write(_fbx);
                    _fbx = "";
                }
            }
        }

        /// <summary>
        /// Depth-first walk that prints each element child of node at depth layer, then that
        /// child's own children at layer+1. Nodes whose names contain "#" (#text, #comment,
        /// #whitespace) are skipped, so text content reaches the output only through SetContent.
        /// Braces are placed by comparing layer with lastLayer, the depth of the line printed just
        /// before.
        /// </summary>
        static void Ergodic(XmlNode node, int layer)
        {
            if (node.HasChildNodes)
            {
                foreach (XmlNode chilld in node.ChildNodes)
                {
                    if (chilld.Name.IndexOf("#") == -1)
                    {
                        // When des is 1, the previous line is this node's parent, so "{" opens on
                        // that line. When it is -1, one level was left, so one "}" is closed.
                        // Below -1, several levels end at once: after a line at depth 4, a node at
                        // depth 2 gives des -2, and the loop closes braces indented for depths 3
                        // and 2.
                        int des = layer - lastLayer;

                        if (des == 1)
                        {
                            _fbx += "{";
                            // Remembered so that the "}" of a one-level return is indented like
                            // the parent line that opened it.
                            parentLayer = layer - 1;
                        }
                        else if (des == -1)
                        {
                            _fbx += newline + Space(parentLayer) + "}";

                        }
                        else if (des < -1)
                        {
                            int number = Mathf.Abs(des);
                            for (int i = number + layer - 1; i > layer - 1; i--)
                            {
                                _fbx += newline + Space(i) + "}";
                            }
                        }

                        _fbx += SetContent(chilld, layer);

                        // lastLayer has to be updated before recursing, so the first child sees
                        // des 1 and opens the brace.
                        lastLayer = layer;
                        Ergodic(chilld, layer + 1);
                    }                                            
                }
            }
        }

        /// <summary>
        /// Indentation for a depth: four spaces per level above 1. Layer 1 gives an empty string,
        /// layer 3 gives eight spaces, and zero or negative layers also give an empty string.
        /// </summary>
        static string Space(int layer)
        {
            string re = "";
            for (int i = 0; i < layer - 1; i++)
            {
                re += "    ";
            }
            return re;
        }

        /// <summary>
        /// Formats one element as a line that begins with a newline and its indentation.
        /// Explanatory elements become "; " comment lines; every other element becomes "Name: "
        /// followed by its text or its attribute list.
        /// </summary>
        static string SetContent (XmlNode node, int layer)
        {
            if (node.Name == "Explanatory") 
            {
                // The first attribute picks the spacing. 1 prefixes two line breaks; 2 also
                // appends one afterwards; 3 also adds a dashed separator line. A missing attribute
                // or any other value, such as the "0" that PreXmlDocument uses, adds nothing.
                string type = node.Attributes.Count == 0 ? "0" : node.Attributes[0].Value;
                string n1 = "";
                string n2 = "";
                string n3 = "";
                if (type == "1")
                {
                    n1 = newline + newline;
                }
                else if (type == "2")
                {
                    n1 = newline + newline;
                    n3 = newline;
                }
                else if (type == "3")
                {
                    n1 = newline + newline;
                    n2 = newline + Space(layer) + "; -------------------------------";
                    n3 = newline;
                }

                return n1 + Space(layer) + "; " + node.InnerText + n2 + n3;
            }
            else
            {
                
                string content = node.Name + ": ";
                XmlNamedNodeMap oAttrMap = node.Attributes;
                // InnerXml equals InnerText when the element has no child elements, so this branch
                // handles leaf elements. Text containing characters that XML escapes, such as "&",
                // also makes the two differ, which sends the node to the branch below.
                if (node.InnerXml == node.InnerText)
                {
                    if (oAttrMap.Count == 0)
                    {
                        string value = "";
                        float result;
                        // Numbers print bare, and so do "a" arrays, whose comma-separated values
                        // are not a single float; other text is quoted. For example, Version 100
                        // gives "Version: 100", a Name with empty text gives "Name: """, and
                        // Culling with CullingOff gives "Culling: "CullingOff"".
                        if (float.TryParse(node.InnerText, out result) || node.Name == "a")
                        {
                            value = node.InnerText;
                        }
                        else
                        {
                            value = "\"" + node.InnerText + "\"";
                        }
                        content += value;
                    }
                    else if (oAttrMap.Count > 0)
                    {
                        content += GetAttributeValue(oAttrMap);
                    }
                }
                else if (oAttrMap.Count > 0)
                {
                    content += GetAttributeValue(oAttrMap);
                }

                return newline + Space(layer) + content;
            }
        }

        /// <summary>
        /// Joins the attributes in document order with commas. id and identification* values print
        /// bare, and count prints as "*N". Every other value is quoted, except a last attribute
        /// after a type that is not string-like, which prints bare when there are several
        /// attributes. For example, P with a1 "Lcl Translation", type "Lcl Translation", a3 "", a4
        /// "A" and value "1,2,3" gives "Lcl Translation","Lcl Translation","","A",1,2,3.
        /// </summary>
        static string GetAttributeValue(XmlNamedNodeMap oMap)
        {
            bool isType = false;          
            List<string> contents = new List<string>();

            int l = 0;
            foreach (XmlAttribute xa in oMap)
            {
                if (xa.Name == "type")
                {
                    // isType marks a type whose last value must stay quoted: string kinds, object
                    // class names containing "::", the connection kinds OO and OP, or an empty
                    // type. It is set only when the type attribute is reached, so it affects the
                    // last attribute only when type comes earlier, as CreateWriteAttribute
                    // arranges. A P of type KString therefore keeps its value quoted, and an OP
                    // connection keeps its property name quoted.
                    isType = !(
                        xa.Value != "KString" &&
                        xa.Value != "Compound" &&
                        xa.Value != "DateTime" &&
                        xa.Value != "UserData" &&
                        xa.Value != "object" &&
                        xa.Value.IndexOf("Geometry::") < 0 &&
                        xa.Value.IndexOf("Model::") < 0 &&
                        xa.Value.IndexOf("Material::") < 0 &&
                        xa.Value.IndexOf("Texture::") < 0 &&
                        xa.Value.IndexOf("Video::") < 0 &&
                        xa.Value.IndexOf("NodeAttribute::") < 0 &&
                        xa.Value.IndexOf("AnimStack::") < 0 &&
                        xa.Value.IndexOf("AnimLayer::") < 0 &&
                        xa.Value.IndexOf("AnimCurveNode::") < 0 &&
                        xa.Value.IndexOf("AnimCurve::") < 0 &&
                        xa.Value != "OO" &&
                        xa.Value != "OP") || xa.Value == "";
                }

                if (xa.Name == "id" || xa.Name.IndexOf("identification")>=0)
                {
                    contents.Add( xa.Value);
                }
                else if (xa.Name == "count")
                {
                    contents.Add("*" + xa.Value);
                }
                else
                {
                    if (l == oMap.Count - 1 && !isType)
                    {
                        // A lone attribute is always quoted, so ObjectType with a1 "Model" prints
                        // as "Model", and a Take with type "Take 001" prints as "Take 001".
                        if (oMap.Count == 1)
                        {
                            contents.Add("\"" + xa.Value + "\"");
                        }
                        else
                        {
                            contents.Add( xa.Value);
                        }
                    }
                    else
                    {
                        contents.Add("\"" + xa.Value + "\"");
                    }
                }

                l++;
            }
            return string.Join(",", contents.ToArray());
        }

        /// <summary>
        /// Starts a new export. It resets the material and texture id lists and replaces _doc with
        /// a skeleton holding the header comment, Definitions, and empty Objects, Connections and
        /// Takes containers, then returns that same document. It has to run before any
        /// WriteMeshToXml overload.
        /// </summary>
        public static XmlDocument PreXmlDocument()
        {
            materialIds = new List<int>();
            textureIds = new List<int>();

            _doc = new XmlDocument();
            XmlElement root = _doc.CreateElement("FBX");
            _doc.AppendChild(root);

            XmlElement explanatory = _doc.CreateElement("Explanatory");
            explanatory.SetAttribute("type", "0");
            explanatory.InnerText = "FBX 7.2.0 project file";
            root.AppendChild(explanatory);

            XmlElement definitions = _doc.CreateElement("Definitions");

            CreateWriteSub(definitions, "Version", "100");
            // These counts are literal strings: every object type is declared with Count 1 and the
            // total as 5, and they are not updated as objects are added.
            CreateWriteSub(definitions, "Count", "5");
            string[] _t = new string[] { "Model", "Geometry", "Material", "Texture", "NodeAttribute", "AnimationStack", "AnimationLayer", "AnimationCurveNode", "AnimationCurve" };
            foreach (string s in _t)
            {
                XmlElement _v = _doc.CreateElement("ObjectType");
                // Stored as a single a1 attribute, so GetAttributeValue prints it quoted, as in
                // ObjectType: "Model".
                _v.SetAttribute("a1", s);
                CreateWriteSub(_v, "Count", "1");
                definitions.AppendChild(_v);
            }
            root.AppendChild(definitions);

            XmlElement objects = _doc.CreateElement("Objects");
            root.AppendChild(objects);

            XmlElement connections = _doc.CreateElement("Connections");
            root.AppendChild(connections);

            XmlElement takes = _doc.CreateElement("Takes");
            root.AppendChild(takes);

            return _doc;
        }

        /// <summary>
        /// Builds the same skeleton into _doc as PreXmlDocument, but leaves the material and
        /// texture id lists as they were and returns nothing.
        /// </summary>
        private static void PreXml()
        {
            _doc = new XmlDocument();
            XmlElement root = _doc.CreateElement("FBX");
            _doc.AppendChild(root);

            XmlElement explanatory = _doc.CreateElement("Explanatory");
            explanatory.SetAttribute("type", "0");
            explanatory.InnerText = "FBX 7.2.0 project file";
            root.AppendChild(explanatory);

            XmlElement definitions = _doc.CreateElement("Definitions");

            CreateWriteSub(definitions, "Version", "100");
            CreateWriteSub(definitions, "Count", "5");
            string[] _t = new string[] { "Model", "Geometry", "Material", "Texture", "NodeAttribute", "AnimationStack", "AnimationLayer", "AnimationCurveNode", "AnimationCurve" };
            foreach (string s in _t)
            {
                XmlElement _v = _doc.CreateElement("ObjectType");
                _v.SetAttribute("a1", s);
                CreateWriteSub(_v, "Count", "1");
                definitions.AppendChild(_v);
            }
            root.AppendChild(definitions);

            XmlElement objects = _doc.CreateElement("Objects");
            root.AppendChild(objects);

            XmlElement connections = _doc.CreateElement("Connections");
            root.AppendChild(connections);

            XmlElement takes = _doc.CreateElement("Takes");
            root.AppendChild(takes);
        }

        private static void PreShowOutterWall(bool isShow)
        {
        }

        /// <summary>
        /// Writes already-built FBX text to path+name, defaulting the name to MyFbx.FBX and adding
        /// a trailing "/" when missing. A failure is logged through Debug.Log and not rethrown, so
        /// the caller gets no signal.
        /// </summary>
        public static void SaveFile(string result, string path, string name)
        {
            if (name == "")
                name = "MyFbx.FBX";

            if (path.LastIndexOf("/") != path.Length - 1)
                path = path + "/";

            try
            {
                StreamWriter writer = new StreamWriter(path + name);
                writer.Write(result);
                writer.Close();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
        }

        /// <summary>
        /// Adds a static camera: its NodeAttribute, keyed by the camera transform's instance id, a
        /// Camera Model for the camera object, and a Null Model for the target. The camera and
        /// target models connect to the root (0), and the attribute connects to the camera model.
        /// The OP link attaches the target to the camera's LookAtProperty as its look-at target.
        /// </summary>
        public static void WriteMeshToXml(GameObject camera,GameObject target, CameraInfo ci)
        {
            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            Objects.AppendChild(GetCameraNodeElement(camera,ci));
            Objects.AppendChild(GetElement(camera, "Camera"));
            Objects.AppendChild(GetElement(target, "Null"));

            int cameraId = camera.GetInstanceID();
            int cameTransformId = camera.transform.GetInstanceID();
            // The target's id is its GameObject instance id, the same id that GetElement gives its
            // Null model.
            int cameraTargetTransformId = target.GetInstanceID();

            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", cameraId.ToString(), "0" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", cameraTargetTransformId.ToString(), "0" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", cameTransformId.ToString(), cameraId.ToString() }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", cameraTargetTransformId.ToString(), cameraId.ToString() ,"LookAtProperty"}));
     
        }

        /// <summary>
        /// Writes the camera for the first key, then adds one take of animation. The take consists
        /// of an AnimationStack and a BaseLayer, translation curves for the camera and the target,
        /// and a field-of-view curve on the camera attribute, all bound to that layer. cis must
        /// hold at least one key. The Take's LocalTime and ReferenceTime run from 0 to the last
        /// entry of the time list.
        /// </summary>
        public static void WriteMeshToXml(GameObject camera, GameObject target, List<CameraInfo> cis)
        {
            WriteMeshToXml(camera,target,cis[0]);

            List<GameObject> temAcList = new List<GameObject>();

            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            XmlNode Takes= _doc.SelectSingleNode("FBX/Takes");

            string avid;
            // The stack and layer ids come from the instance ids of throwaway GameObjects, so they
            // differ from the ids of objects alive at the same time; those objects are destroyed
            // at the end.
            temAcList.Add(CreateTemObj(out avid));
            XmlElement _ANS =  CreateWriteAttribute("AnimationStack", new string[]{avid,"AnimStack::Take 001",""});
            CreateWriteSub(_ANS, "Version", "0");
            Objects.AppendChild(_ANS);

            string avid1;
            temAcList.Add(CreateTemObj(out avid1));
            XmlElement _AL = CreateWriteAttribute("AnimationLayer", new string[] { avid1, "AnimLayer::BaseLayer", "" });
            CreateWriteSub(_AL, "Version", "0");
            Objects.AppendChild(_AL);
            // Hangs the layer under the stack.
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", avid1,avid}));

            // KeyTime arrays are declared with timeArr.Count entries, while values, flags and
            // reference counts have one entry per CameraInfo, so both lists need the same length.
            List<string> timeArr = CameraInfo.GetTimes(cis);

            // The "cmera" type selects each key's position; any other string, as in the next call,
            // selects targetPosition.
            WriteAnimation(cis, timeArr, camera.GetInstanceID().ToString(), avid1, "cmera");
            WriteAnimation(cis, timeArr, target.GetInstanceID().ToString(), avid1, "cmeraTarget");
            // The FOV curve binds to the camera transform's id, which is the id of the camera
            // NodeAttribute that carries FieldOfView.
            WriteAnimation(cis, timeArr, camera.transform.GetInstanceID().ToString(), avid1);
            
            XmlElement take = CreateWriteAttribute("Take", new string[] { "Take 001" });
            CreateWriteSub(take, "FileName", "Take_001.tak");
            CreateWriteSub(take, "LocalTime", "0," + timeArr[timeArr.Count - 1]);
            CreateWriteSub(take, "ReferenceTime", "0," + timeArr[timeArr.Count - 1]);
            Takes.AppendChild(take);

            for (int i = 0; i < temAcList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(temAcList[i]);
            }

        }

      

        /// <summary>
        /// Adds a FieldOfView curve node whose default is the first key's fov, plus one
        /// AnimationCurve holding every key. It then writes the connections that hang the node on
        /// the layer, feed the curve into the node's d|FieldOfView channel, and drive linkId's
        /// FieldOfView property.
        /// </summary>
        private static void WriteAnimation(List<CameraInfo>cis,List<string>timeArr, string linkId, string layerId)
        {
            List<GameObject> temAcList = new List<GameObject>();

            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            XmlNode Takes = _doc.SelectSingleNode("FBX/Takes");

            string curveNodeId;
            temAcList.Add(CreateTemObj(out curveNodeId));

            XmlElement _ACN = CreateWriteAttribute("AnimationCurveNode", new string[] { curveNodeId, "AnimCurveNode::FieldOfView", "" });
            XmlElement _propsO = _doc.CreateElement("Properties70");
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d", "Compound", "", "" }));
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d|FieldOfView", "FieldOfView", "", "A", cis[0].fov.ToString(floatPrecision) }));
            _ACN.AppendChild(_propsO);
            Objects.AppendChild(_ACN);

            string curveId;
            temAcList.Add(CreateTemObj(out curveId));
            XmlElement _AC = CreateWriteAttribute("AnimationCurve", new string[] { curveId, "AnimCurve::", "" });
            CreateWriteSub(_AC, "Default", "0");
            CreateWriteSub(_AC, "KeyVer", "4008");
            // Each array node carries its length as a count attribute, printed as "*N", and its
            // values in an "a" child, printed bare.
            XmlElement _KT = CreateWriteAttribute("KeyTime", new string[] { timeArr.Count.ToString() });
            CreateWriteSub(_KT, "a", string.Join(",", timeArr.ToArray()));
            _AC.AppendChild(_KT);
            XmlElement _KVF = CreateWriteAttribute("KeyValueFloat", new string[] { timeArr.Count.ToString() });
            CreateWriteSub(_KVF, "a", string.Join(",", GetCameraFov(cis).ToArray()));
            _AC.AppendChild(_KVF);

            XmlElement _KAF = CreateWriteAttribute("KeyAttrFlags", new string[] { timeArr.Count.ToString() });
            CreateWriteSub(_KAF, "a", GetKeyAttrFlags(cis));
            _AC.AppendChild(_KAF);

            XmlElement _KARC = CreateWriteAttribute("KeyAttrRefCount", new string[] { timeArr.Count.ToString() });
            CreateWriteSub(_KARC, "a", GetKeyAttrRefCount(cis));
            _AC.AppendChild(_KARC);

            Objects.AppendChild(_AC);

            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", curveNodeId,layerId}));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveId,curveNodeId, "d|FieldOfView" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveNodeId,linkId, "FieldOfView" }));

            for (int i = 0; i < temAcList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(temAcList[i]);
            }
        }

        /// <summary>
        /// Same pattern for translation: a T curve node with d|X, d|Y and d|Z defaults taken from
        /// the first key, and three AnimationCurves sharing the key times. Connections link each
        /// curve to its channel and the node to linkId's "Lcl Translation".
        /// </summary>
        private static void WriteAnimation(List<CameraInfo> cis, List<string> timeArr, string linkId, string layerId,string type)
        {
            List<GameObject> temAcList = new List<GameObject>();

            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            XmlNode Takes = _doc.SelectSingleNode("FBX/Takes");

            string curveNodeId;
            temAcList.Add(CreateTemObj(out curveNodeId));
            // Positions are mirrored by CoordinateConversion just as for static models, so the
            // curves are in the same space as the Lcl Translation they animate.
            Vector3 pos = CoordinateConversion(type == "cmera" ? cis[0].position : cis[0].targetPosition);

            XmlElement _ACN = CreateWriteAttribute("AnimationCurveNode", new string[] { curveNodeId, "AnimCurveNode::T", "" });
            XmlElement _propsO = _doc.CreateElement("Properties70");
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d", "Compound", "", "" }));
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d|X", "Number", "", "A", pos.x.ToString(floatPrecision) }));
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d|Y", "Number", "", "A", pos.y.ToString(floatPrecision) }));
            _propsO.AppendChild(CreateWriteAttribute("P", new string[] { "d|Z", "Number", "", "A", pos.z.ToString(floatPrecision) }));
            _ACN.AppendChild(_propsO);
            Objects.AppendChild(_ACN);

            // keys[0], keys[1] and keys[2] hold the X, Y and Z strings per key. The loop index
            // picks the matching list, and each curve id is collected in the same order for the
            // connections below.
            List<string>[] keys = new List<string>[3];
            GetCameraKeys(cis, type, out keys[0], out keys[1], out keys[2]);

            List<string> curveIds = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                string curveId;
                temAcList.Add(CreateTemObj(out curveId));
                curveIds.Add(curveId);

                XmlElement _AC = CreateWriteAttribute("AnimationCurve", new string[] { curveId, "AnimCurve::", "" });
                CreateWriteSub(_AC, "Default", "0");
                CreateWriteSub(_AC, "KeyVer", "4008"); 
                XmlElement _KT = CreateWriteAttribute("KeyTime", new string[] { timeArr.Count.ToString() });
                CreateWriteSub(_KT, "a", string.Join(",", timeArr.ToArray()));
                _AC.AppendChild(_KT);
                XmlElement _KVF = CreateWriteAttribute("KeyValueFloat", new string[] { timeArr.Count.ToString() });
                CreateWriteSub(_KVF, "a", string.Join(",", keys[i].ToArray()));
                _AC.AppendChild(_KVF);

                XmlElement _KAF = CreateWriteAttribute("KeyAttrFlags", new string[] { timeArr.Count.ToString() });
                CreateWriteSub(_KAF, "a", GetKeyAttrFlags(cis));
                _AC.AppendChild(_KAF);

                XmlElement _KARC = CreateWriteAttribute("KeyAttrRefCount", new string[] { timeArr.Count.ToString() });
                CreateWriteSub(_KARC, "a", GetKeyAttrRefCount(cis));
                _AC.AppendChild(_KARC);

                Objects.AppendChild(_AC);
            }
           
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", curveNodeId, layerId }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveIds[0], curveNodeId, "d|X" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveIds[1], curveNodeId, "d|Y" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveIds[2], curveNodeId, "d|Z" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", curveNodeId, linkId, "Lcl Translation" }));

            for (int i = 0; i < temAcList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(temAcList[i]);
            }
        }

        /// <summary>
        /// One reference count of 1 per key, as a comma-joined string; an empty list gives an empty
        /// string.
        /// </summary>
        static string GetKeyAttrRefCount(List<CameraInfo> cis)
        {
            List<string> keys = new List<string>();

            foreach (var a in cis)
            {
                keys.Add("1");
            }
            return string.Join(",", keys.ToArray());
        }

        /// <summary>
        /// The same fixed flag value once per key; nothing about an individual key changes it.
        /// </summary>
        static string GetKeyAttrFlags(List<CameraInfo> cis)
        {
            List<string> keys = new List<string>();

            foreach (var a in cis)
            {
                keys.Add("24840");
            }
            return string.Join(",", keys.ToArray());
        }

        /// <summary>
        /// Fills three parallel lists, one entry per key, with the mirrored camera position (for
        /// "cmera") or target position (for any other type), each formatted to six decimals.
        /// </summary>
        static void GetCameraKeys(List<CameraInfo> cis,string type,out List<string>x,out List<string> y, out List<string> z)
        {
            x = new List<string>();
            y = new List<string>();
            z = new List<string>();

            foreach (var a in cis)
            {
                Vector3 pos = CoordinateConversion(type == "cmera"?a.position:a.targetPosition);
                x.Add(pos.x.ToString(floatPrecision));
                y.Add(pos.y.ToString(floatPrecision));
                z.Add(pos.z.ToString(floatPrecision));
            }
        }

        /// <summary>
        /// Field of view per key as six-decimal text, in list order.
        /// </summary>
        static List<string> GetCameraFov(List<CameraInfo> cis)
        {
            List<string> keys = new List<string>();

            foreach (var a in cis)
            {
                keys.Add(a.fov.ToString(floatPrecision));
            }
            return keys;
        }

        /// <summary>
        /// Creates an empty GameObject in the open scene only to read a fresh instance id; the
        /// caller owns it and must destroy it.
        /// </summary>
        static GameObject CreateTemObj(out string id)
        {
            GameObject go = new GameObject();
            id = go.GetInstanceID().ToString();
            return go;
        }

        /// <summary>
        /// Adds a light: a NodeAttribute from the Light component and a Light Model for its
        /// GameObject, with the model under the root and the attribute under the model. A
        /// directional light also gets a Null model for its own object and a temporary target one
        /// unit ahead, linked to the model's LookAtProperty. The target object is destroyed once
        /// its element has been built.
        /// </summary>
        public static void WriteMeshToXml(Light light)
        {
            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            Objects.AppendChild(GetElement(light));
            Objects.AppendChild(GetElement(light.gameObject, "Light"));

            string tId = light.gameObject.GetInstanceID().ToString();
            string lId = light.GetInstanceID().ToString();

            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", tId, "0" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", lId,tId }));

            if (light.type == LightType.Directional)
            {
                GameObject temTag = new GameObject(light.name+"Target");
                // One unit along the light's forward direction, so the look-at link reproduces the
                // direction the light points.
                temTag.transform.position = light.transform.position + light.transform.forward;

                Objects.AppendChild(GetElement(light.gameObject,"Null"));
                Objects.AppendChild(GetElement(temTag,"Null"));

                string tagId = temTag.GetInstanceID().ToString();

                Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", tagId, "0" }));
                Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", tagId, tId,"LookAtProperty" }));

                UnityEngine.Object.DestroyImmediate(temTag);


            }
            
        }

        /// <summary>
        /// Adds a mesh: its Geometry, a Mesh Model for the GameObject, and each shared material
        /// with its textures. The model goes under the root and the geometry under the model. Each
        /// material also goes under the model, and each texture into the material's DiffuseColor,
        /// Bump or ReflectionColor property.
        /// </summary>
        public static void WriteMeshToXml(MeshFilter mf)
        {
            XmlNode Objects = _doc.SelectSingleNode("FBX/Objects");
            Objects.AppendChild(GetElement(mf));
            Objects.AppendChild(GetElement(mf.gameObject, "Mesh"));
            List<List<int>> materialNums = new List<List<int>>();

            // Each material yields four ids (material, main texture, bump texture, reflection
            // texture), with 0 meaning none; mf.renderer must exist on the same object.
            foreach (Material mat in mf.renderer.sharedMaterials)
            {
                List<int> mids;
                // Elements come back only the first time a material or texture is seen; repeats
                // give a null slot or no material element. The ids are still returned, so this
                // mesh's connections are written.
                List<XmlElement> mats = GetElement(mat,out mids);
                if (mats != null)
                {                  
                    materialNums.Add(mids);
                    foreach (XmlElement xe in mats)
                    {
                        if (xe != null)
                            Objects.AppendChild(xe);
                    }
                }
            }

            string gOId = mf.gameObject.GetInstanceID().ToString();
            // MeshFilter.mesh gives this object's own mesh instance, copying the shared mesh on
            // first access, so this id matches the one GetElement(mf) wrote.
            string meshId = mf.mesh.GetInstanceID().ToString();

            XmlNode Connections = _doc.SelectSingleNode("FBX/Connections");
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", gOId, "0" }));
            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", meshId, gOId }));

            // ms[1], ms[2] and ms[3] are texture ids; a zero skips that channel's link.
            foreach (List<int> ms in materialNums)
            {

                if (ms[0] != 0)
                {
                    Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", ms[0].ToString(), gOId }));

                }
                if (ms[1] != 0)
                {
                    Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", ms[1].ToString(), ms[0].ToString(), "DiffuseColor" }));
                }

                if (ms[2] != 0)
                {
                    Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", ms[2].ToString(), ms[0].ToString(), "Bump" }));
                }

                if (ms[3] != 0)
                {
                    Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OP", ms[3].ToString(), ms[0].ToString(), "ReflectionColor" }));
                }
            }          

            Connections.AppendChild(CreateWriteAttribute("C", new string[] { "OO", meshId, gOId }));
        }
       
        /// <summary>
        /// Builds the Geometry element. Vertices are mirrored across X, which reverses triangle
        /// winding, so each triangle's index order is reversed and every per-corner layer (normals,
        /// UVs) is built from that reversed list. A material layer is added only when the mesh has
        /// several submeshes.
        /// </summary>
        private static XmlElement GetElement(MeshFilter mf)
        {

            Mesh mesh = mf.mesh;
            XmlElement Geometry = CreateWriteAttribute("Geometry", new string[] { mesh.GetInstanceID().ToString(), "Geometry::", "Mesh" });
            
            XmlElement Properties70 = _doc.CreateElement("Properties70");
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Color", "ColorRGB", "Color", "", Utility.ColorToString(Utility.RandomColor(), floatPrecision) }));
            Geometry.AppendChild(Properties70);
            XmlElement Vertices = CreateWriteAttribute("Vertices", new string[] { (mesh.vertexCount * 3).ToString() });
            // localToWorldMatrix.MultiplyVector applies the object's rotation and scale but not
            // its position; the Model's Lcl Translation carries the position instead.
            CreateWriteSub(Vertices, "a", VerticesToString(mf.transform,mesh.vertices));
            Geometry.AppendChild(Vertices);
            int[] reverseTriangles = ReverseTriangles(mesh.triangles);
            List<string> subMaterials = GetSubElementMaterial(mesh, reverseTriangles, mf);
            
            XmlElement PolygonVertexIndex = CreateWriteAttribute("PolygonVertexIndex", new string[] { reverseTriangles.Length.ToString() });
            // For example, triangle (0,1,2) is reversed to (0,2,1) and prints as 0,2,-2, with the
            // last corner stored as -1-index to end the polygon.
            CreateWriteSub(PolygonVertexIndex, "a", TrianglesToString(reverseTriangles));
            Geometry.AppendChild(PolygonVertexIndex);
            CreateWriteSub(Geometry, "GeometryVersion", "124");
            XmlElement LayerElementNormal = CreateWriteAttribute("LayerElementNormal", new string[] { "0" }, false);

            CreateWriteSub(LayerElementNormal, "Version", "101");
            CreateWriteSub(LayerElementNormal, "Name", "");
            CreateWriteSub(LayerElementNormal, "MappingInformationType", "ByPolygonVertex");
            CreateWriteSub(LayerElementNormal, "ReferenceInformationType", "Direct");
            // Direct and by polygon vertex: one normal per triangle corner, so the count is
            // corners times 3 floats.
            XmlElement Normals = CreateWriteAttribute("Normals", new string[] { (reverseTriangles.Length * 3).ToString() });
            CreateWriteSub(Normals, "a", NormalsToString(mf.transform,reverseTriangles, mesh.normals));
            LayerElementNormal.AppendChild(Normals);
            Geometry.AppendChild(LayerElementNormal);
            XmlElement LayerElementUV = CreateWriteAttribute("LayerElementUV", new string[] { "0" }, false);
            CreateWriteSub(LayerElementUV, "Version", "101");
            CreateWriteSub(LayerElementUV, "Name", "UVChannel_1");
            CreateWriteSub(LayerElementUV, "MappingInformationType", "ByPolygonVertex");
            CreateWriteSub(LayerElementUV, "ReferenceInformationType", "IndexToDirect");
            // IndexToDirect with one UV copied per corner and UVIndex 0,1,2,…, so each corner
            // points at its own UV; the count is corners times 2 floats.
            XmlElement UV = CreateWriteAttribute("UV", new string[] { (reverseTriangles.Length * 2).ToString() });
            CreateWriteSub(UV, "a", UVToString(reverseTriangles, mesh.uv));
            LayerElementUV.AppendChild(UV);
            XmlElement UVIndex = CreateWriteAttribute("UVIndex", new string[] { reverseTriangles.Length.ToString() });
            CreateWriteSub(UVIndex, "a", UVIndexToString(reverseTriangles));
            LayerElementUV.AppendChild(UVIndex);
            Geometry.AppendChild(LayerElementUV);
            if (subMaterials != null)
            {

                XmlElement LayerElementMaterial = CreateWriteAttribute("LayerElementMaterial", new string[] { "0" }, false);
                CreateWriteSub(LayerElementMaterial, "Version", "101");
                CreateWriteSub(LayerElementMaterial, "Name", "");
                CreateWriteSub(LayerElementMaterial, "MappingInformationType", "ByPolygon");
                CreateWriteSub(LayerElementMaterial, "ReferenceInformationType", "IndexToDirect");
                // By polygon: one submesh index per triangle, so the count is corners divided by
                // 3.
                XmlElement Materials = CreateWriteAttribute("Materials", new string[] { (reverseTriangles.Length / 3).ToString() });

                CreateWriteSub(Materials, "a", string.Join(",", subMaterials.ToArray()));

                LayerElementMaterial.AppendChild(Materials);
                Geometry.AppendChild(LayerElementMaterial);
            }


            // Layer 0 lists the element layers in use; the material layer is referenced only when
            // it was written above.
            XmlElement Layer = CreateWriteAttribute("Layer", new string[] { "0" }, false);
            CreateWriteSub(Layer, "Version", "100");

            XmlElement Layer1 = _doc.CreateElement("LayerElement");
            CreateWriteSub(Layer1, "Type", "LayerElementNormal");
            CreateWriteSub(Layer1, "TypedIndex", "0");
            Layer.AppendChild(Layer1);

            Layer1 = _doc.CreateElement("LayerElement");
            CreateWriteSub(Layer1, "Type", "LayerElementUV");
            CreateWriteSub(Layer1, "TypedIndex", "0");
            Layer.AppendChild(Layer1);

            if (subMaterials != null)
            {
                Layer1 = _doc.CreateElement("LayerElement");
                CreateWriteSub(Layer1, "Type", "LayerElementMaterial");
                CreateWriteSub(Layer1, "TypedIndex", "0");
                Layer.AppendChild(Layer1);
            }
            Geometry.AppendChild(Layer);
            return Geometry;
        }

        /// <summary>
        /// Returns one submesh index per triangle of the combined, reversed triangle list, or null
        /// for a single-submesh mesh so the caller omits the material layer. Each triangle is
        /// matched by exact corner order against each submesh's reversed triangles. The first
        /// submesh containing a match wins, and a triangle found in none gets -1. For example,
        /// submeshes (0,1,2) and (2,3,0) reverse to (0,2,1) and (2,0,3), which map to "0" and "1".
        /// </summary>
        private static List<string> GetSubElementMaterial(Mesh mesh, int[] reverseTriangles,MeshFilter mf)
        {
            if (mesh.subMeshCount > 1)
            {
                List<string> results = new List<string>();

                List<int[]> meshTr = new List<int[]>();
                Dictionary<int, int[]> indexToTri = new Dictionary<int, int[]>();

                for (int i = 0; i < mesh.subMeshCount; i++)
                {
                    meshTr.Add(ReverseTriangles(mesh.GetTriangles(i)));
                    indexToTri.Add(i, ReverseTriangles( mesh.GetTriangles(i)));
                }

                // Every triangle is compared with every submesh triangle, so the cost grows with
                // the square of the triangle count.
                for (int i = 0; i < reverseTriangles.Length / 3; i++)
                {
                    int t1 = reverseTriangles[i * 3];
                    int t2 = reverseTriangles[i * 3 + 1];
                    int t3 = reverseTriangles[i * 3 + 2];

                    int flag = -1;

                    foreach(var a in indexToTri)
                    {
                        for (int j = 0; j < a.Value.Length / 3; j++)
                        {
                            int tt1 = a.Value[j * 3];
                            int tt2 = a.Value[j * 3 + 1];
                            int tt3 = a.Value[j * 3 + 2];

                            if (t1 == tt1 && t2 == tt2 && t3 == tt3)
                            {
                                flag = a.Key;
                            }
                        }

                        if (flag != -1)
                            break;
                    }

                   results.Add(flag.ToString());
                }

                return results;
            }
            else
                return null;
        }

        /// <summary>
        /// Same lookup as GetSubElementMaterial, indexing the submeshes through a list instead of a
        /// dictionary.
        /// </summary>
        private static List<string> GetSubElementMaterial__(Mesh mesh, int[] reverseTriangles)
        {
            if (mesh.subMeshCount > 1)
            {
                List<string> results = new List<string>();

                List<int[]> meshTr = new List<int[]>();
                for (int i = 0; i < mesh.subMeshCount; i++)
                {
                    meshTr.Add(ReverseTriangles(mesh.GetTriangles(i)));
                }

                for (int i = 0; i < reverseTriangles.Length / 3; i++)
                {
                    int t1 = reverseTriangles[i * 3];
                    int t2 = reverseTriangles[i * 3 + 1];
                    int t3 = reverseTriangles[i * 3 + 2];

                    int flag = -1;
                    for (int j = 0; j < meshTr.Count; j++)
                    {
                        for (int k = 0; k < meshTr[j].Length / 3; k++)
                        {
                            int tt1 = meshTr[j][k * 3];
                            int tt2 = meshTr[j][k * 3 + 1];
                            int tt3 = meshTr[j][k * 3 + 2];

                            if (t1 == tt1 && t2 == tt2 && t3 == tt3)
                            {
                                flag = j;
                            }
                        }

                        if (flag != -1)
                            break;
                    }

                    results.Add(flag.ToString());
                }

                return results;
            }
            else
                return null;
        }

        /// <summary>
        /// Climbs to the root of obj's hierarchy and reports whether the root, or any active object
        /// below it, has a Light component. An object with no parent always gives false.
        /// </summary>
        private static bool IsLightModel(GameObject obj)
        {
            if (obj.transform.parent != null)
            {
                Transform temp = null;
                for (Transform trans = obj.transform.parent; trans != null; trans = trans.parent)
                {
                    temp = trans;
                }

                if (temp != null)
                {
                    Component light = temp.GetComponentInChildren<Light>();
                    if (light != null)
                        return true;
                }
            }

            return false;
        }
     
        /// <summary>
        /// Builds a Model element named "Model::" plus the object name, with the given subtype. The
        /// mirrored world position becomes Lcl Translation, rotation is written only for Light
        /// models, and the remaining properties are fixed values.
        /// </summary>
        private static XmlElement GetElement(GameObject obj, string type)
        {
            string name ="";
            
            // Objects that share a hierarchy with a light get "_LightExclude" appended to the
            // model name, so "Lamp" becomes "Model::Lamp_LightExclude".
            if(IsLightModel(obj))
            {
                name = "_LightExclude";
            }

            Vector3 pos = CoordinateConversion(obj.transform.position);
            // Euler angles get the same X negation as positions.
            Vector3 rot = CoordinateConversion(obj.transform.rotation.eulerAngles);
            Vector3 sca = obj.transform.transform.localScale;

            XmlElement Model = CreateWriteAttribute("Model", new string[] { obj.GetInstanceID().ToString(), "Model::" + obj.name+name, type });
           
            CreateWriteSub(Model, "Version", "232");
            XmlElement Properties70 = _doc.CreateElement("Properties70");
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "PreRotation", "Vector3D", "Vector", "", "0,0,0" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "RotationActive", "bool", "", "", "1"}));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "InheritType", "enum", "", "", "1" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "ScalingMax", "Vector3D", "Vector", "", "0,0,0" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "DefaultAttributeIndex", "int", "Integer", "", "0" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Lcl Translation", "Lcl Translation", "", "A", Utility.Vector3ToString(pos, floatPrecision) }));
            if(type == "Light")
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Lcl Rotation", "Lcl Rotation", "", "A", Utility.Vector3ToString(rot, floatPrecision) }));

            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "UDP3DSMAX", "KString", "", "U", "MapChannel:1 = UVChannel_1" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "MaxHandle", "int", "Integer", "UH", "2" }));
            Model.AppendChild(Properties70);

            CreateWriteSub(Model, "MultiLayer", "0");
            CreateWriteSub(Model, "MultiTake", "1");
            CreateWriteSub(Model, "Shading", "T");
            CreateWriteSub(Model, "Culling", "CullingOff");
            
            return Model;
        }

        /// <summary>
        /// Returns the texture's instance id, or 0 when the material lacks the property or has no
        /// texture assigned; 0 is the "no texture" value in the ids list.
        /// </summary>
        static int GetTextureChannel(Material mat, string channel)
        {
            int result = 0;
            if (mat.HasProperty(channel) && mat.GetTexture(channel) != null)
            {
                result = mat.GetTexture(channel).GetInstanceID();
            }

            return result;

        }

        /// <summary>
        /// Splits on "___", then splits the second part on "_", and returns the piece after that
        /// underscore only when each split gives exactly two parts; otherwise it returns an empty
        /// string. For example, "Wall___a_p" gives "p", while "Wall" and "Wall___a_b_c" give "".
        /// </summary>
        static string SplitMatName(string matName)
        {
            string result = "";
            string[] names = Regex.Split(matName, "___");
            if (names.Length == 2)
            {
                string[] ns = names[1].Split('_');
                if (ns.Length == 2)
                    result = ns[1];
            }

            return result;


        }

        /// <summary>
        /// Builds the Material element plus texture elements for the main, bump and reflection-mask
        /// channels. It returns them with ids [material, main, bump, reflect], using 0 for an
        /// absent texture. The material element is included only the first time its id is seen, and
        /// a texture slot is null when that texture was already written. A material whose instance
        /// id is 0 returns null.
        /// </summary>
        private static List<XmlElement> GetElement(Material mat, out List<int> ids)
        {
            int matId = mat.GetInstanceID();
            
            int main = GetTextureChannel(mat, "_MainTex");
            int bump = GetTextureChannel(mat, "_BumpMap");
            int reflect = GetTextureChannel(mat, "_Spec_Gloss_Reflec_Masks");
            string shader = mat.shader.name;

            // Opacity comes from the shader name: "Cut Out" gives 0, "Transparent" uses the
            // color's alpha, and anything else stays opaque at 1.
            float transparent = 1f;
            if (shader.IndexOf("Cut Out") >= 0)
            {
                transparent = 0;
            }
            else if (shader.IndexOf("Transparent") >= 0)
            {
                transparent = mat.color.a;
            }

            ids = new List<int>() { 0, 0, 0, 0 };
            XmlElement xe ;

            if (matId != 0)
            {
                List<XmlElement> results = new List<XmlElement>();
                Color diffuseColor = mat.HasProperty("_Color") ? mat.GetColor("_Color") : Color.white;
                Color specColor = mat.HasProperty("_SpecColor") ? mat.GetColor("_SpecColor") : Color.white;

                float mValue = 342.14047f;
                float am = 1f - 0.01f * mValue;
                // Shininess is _Shininess times mValue plus (1 - 0.01 times mValue). For
                // _Shininess 0.5 that is 171.0702 - 2.4214, about 168.6488; a missing property
                // gives about -2.4214.
                float shininess = (mat.HasProperty("_Shininess") ? mat.GetFloat("_Shininess") : 0) * mValue+am;
                Color emissiveColor = (mat.HasProperty("_Gloss") ? mat.GetFloat("_Gloss") : 0) * specColor;
                float specularFactor = (mat.HasProperty("_Reflection") ? mat.GetFloat("_Reflection") : 0);

               
                xe = CreateWriteAttribute("Material", new string[] { matId.ToString(), "Material::" + mat.name, "" });
                CreateWriteSub(xe, "Version", "102");
                CreateWriteSub(xe, "ShadingModel", "phong");
                CreateWriteSub(xe, "MultiLayer", "0");
                XmlElement Properties70 = _doc.CreateElement("Properties70");
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "ShadingModel", "KString", "", "", "phong" }));
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "DiffuseColor", "ColorRGB", "Color", "", Utility.ColorToString(diffuseColor,floatPrecision) }));
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "SpecularColor", "ColorRGB", "Color", "", Utility.ColorToString(diffuseColor,floatPrecision) }));
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "SpecularFactor", "double", "Number", "", specularFactor.ToString(floatPrecision) }));
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "ShininessExponent", "double", "Number", "", shininess.ToString(floatPrecision) }));
                Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Shininess", "double", "Number", "", shininess.ToString(floatPrecision) }));
                // Transparency properties appear only for non-opaque materials. An alpha of 0.25
                // gives TransparencyFactor 0.75 and Opacity 0.25, and a Cut Out shader gives 1 and
                // 0.
                if (transparent != 1)
                {
                    Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "TransparencyFactor", "double", "Number", "", (1 - transparent).ToString(floatPrecision) }));
                    Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "TransparentColor", "ColorRGB", "Color", "", Utility.ColorToString(diffuseColor,floatPrecision) }));
                    Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Opacity", "double", "Number", "", transparent.ToString(floatPrecision) }));
                }
                xe.AppendChild(Properties70);

                // The element is built every time but added to the result only on first sight, so
                // each material is written once per export.
                if (!materialIds.Contains(matId))
                {
                    results.Add(xe);
                    materialIds.Add(matId);
                }
                ids[0] = matId;
                if (main != 0)
                {
                    string name = mat.GetTexture("_MainTex").name;

                    Vector2 textureScale = mat.GetTextureScale("_MainTex");
                    Vector2 textureOffset = mat.GetTextureOffset("_MainTex");

                    string subName = SplitMatName(mat.name);

                    // The main texture is named with .png when the suffix that SplitMatName
                    // extracts from the material name contains "p"; otherwise it gets .jpg.
                    results.Add(CreateTextureXml(main, name, textureScale, textureOffset,(subName.IndexOf("p")>=0)));
                    ids[1] = main;
                }

                if (bump != 0)
                {
                    string name = mat.GetTexture("_BumpMap").name;
                    Vector2 textureScale = mat.GetTextureScale("_BumpMap");
                    Vector2 textureOffset = mat.GetTextureOffset("_BumpMap");
                    results.Add(CreateTextureXml(bump, name, textureScale, textureOffset,false));
                    ids[2] = bump;
                }

                if (reflect != 0)
                {
                    string name = mat.GetTexture("_Spec_Gloss_Reflec_Masks").name;
                    Vector2 textureScale = mat.GetTextureScale("_Spec_Gloss_Reflec_Masks");
                    Vector2 textureOffset = mat.GetTextureOffset("_Spec_Gloss_Reflec_Masks");
                    results.Add(CreateTextureXml(reflect, name, textureScale, textureOffset,false));
                    ids[3] = reflect;

                }
                return results;                
            }
            else
                return null;
        }

        /// <summary>
        /// Builds a Texture element for an id not yet written, or returns null if it was; the id is
        /// recorded before the element is built. The file name is the texture name plus its
        /// extension, RelativeFilename is left empty, and tiling and offset go into Scaling and
        /// Translation with Z fixed at 1.
        /// </summary>
        static XmlElement CreateTextureXml(int id, string name, Vector2 scale, Vector2 offset,bool isPNG)
        {
            if (textureIds.Contains(id))
                return null;
            else
                textureIds.Add(id);
            string format = defaultImageFormat;
            if(isPNG)
                format=".png";
            string area = defaultPath + name + format;
            string _name = name + format;

            XmlElement xe = CreateWriteAttribute("Texture", new string[] { id.ToString(), "Texture::" + name, "" });           
            CreateWriteSub(xe, "Type", "TextureVideoClip");   
            CreateWriteSub(xe, "Version", "202");          
            CreateWriteSub(xe, "TextureName", "Texture::" + name);

            XmlElement Properties70 = _doc.CreateElement("Properties70");
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Scaling", "Vector", "", "A", scale.x + "," + scale.y + "," + 1 }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "UVSet", "KString", "", "", "UVChannel_1" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "UseMaterial", "bool", "", "", "1" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Translation", "Vector", "", "A", offset.x + "," + -offset.y + "," + 1 }));
            xe.AppendChild(Properties70);

            CreateWriteSub(xe, "FileName", _name);
            CreateWriteSub(xe, "RelativeFilename", "");
            CreateWriteSub(xe, "ModelUVTranslation", "0,0");
            CreateWriteSub(xe, "ModelUVScaling", "1,1");
            CreateWriteSub(xe, "Texture_Alpha_Source", "None");
            CreateWriteSub(xe, "Cropping", "0,0,0,0");
            return xe;
        }
        
        /// <summary>
        /// Builds the light NodeAttribute. LightType is 1 for directional, 2 for spot and 0 for
        /// every other type. Intensity is scaled by 100 (0.8 becomes 80), except for directional
        /// lights, which always get 20. Both far-attenuation bounds are set to the light's range.
        /// </summary>
        private static XmlElement GetElement(Light light)
        {
            int id = light.GetInstanceID();
            int type = 0;
            float spotAngle = 0.5f;
            float coneAngle = 2;
            float intensity = light.intensity * 100;
            float attenuationEnd = light.range;
            intensity = light.intensity * 100;
            if (light.type == LightType.Directional)
            {
                type = 1;
                intensity = 20;
            }
            else if (light.type == LightType.Spot)
            {
                type = 2;
            }
                
            XmlElement NodeAttribute = CreateWriteAttribute("NodeAttribute", new string[] { id.ToString(), "NodeAttribute::" + light.name, "Light" });
            XmlElement Properties70 = _doc.CreateElement("Properties70");
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "LightType", "enum", "", "", type.ToString() }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Intensity", "Number", "", "A", intensity.ToString(floatPrecision) }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FarAttenuationStart", "Number", "", "A", attenuationEnd.ToString(floatPrecision) }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FarAttenuationEnd", "Number", "", "A", attenuationEnd.ToString(floatPrecision) }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Color", "Color", "", "A", Utility.ColorToString(light.color,floatPrecision) }));
            NodeAttribute.AppendChild(Properties70);
            CreateWriteSub(NodeAttribute, "TypeFlags", "Light");
            CreateWriteSub(NodeAttribute, "GeometryVersion", "124");
            return NodeAttribute;
        }
        
        /// <summary>
        /// Builds the camera NodeAttribute keyed by the camera transform's instance id, which the
        /// animated overload also uses to bind the FieldOfView curve. Aspect comes from the current
        /// screen size and position is mirrored; the film, color and clip-plane values are fixed.
        /// </summary>
        private static XmlElement GetCameraNodeElement(GameObject camera, CameraInfo ci)
        {
            int id = camera.transform.GetInstanceID();
            
            Vector3 pos = CoordinateConversion(camera.transform.position);

            XmlElement NodeAttribute = CreateWriteAttribute("NodeAttribute", new string[] { id.ToString(), "NodeAttribute::", "Camera" });
            XmlElement Properties70 = _doc.CreateElement("Properties70");

            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "BackgroundColor", "Color", "", "A", "0,0,0" }));            
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "AspectWidth", "double", "Number", "", Screen.width.ToString() }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "AspectHeight", "double", "Number", "", Screen.height.ToString() }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FilmWidth", "double", "Number", "", "1.41732287406921" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FilmHeight", "double", "Number", "", "1.06299209594727" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FilmAspectRatio", "double", "Number", "", "1.33333340809669" }));
            // Unlike the other floats, fov is printed with default formatting rather than six
            // decimals.
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FieldOfView", "FieldOfView", "", "A", ci.fov.ToString() }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "Color", "ColorRGB", "Color", "", "0.341176470588235,0.470588235294118,0.8" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "NearPlane", "double", "Number", "", "0.000" }));
            Properties70.AppendChild(CreateWriteAttribute("P", new string[] { "FarPlane", "double", "Number", "", "1000" }));

            NodeAttribute.AppendChild(Properties70);
            CreateWriteSub(NodeAttribute, "TypeFlags", "Camera");
            CreateWriteSub(NodeAttribute, "GeometryVersion", "124");
            CreateWriteSub(NodeAttribute, "Position", Utility.Vector3ToString(pos, floatPrecision));
            CreateWriteSub(NodeAttribute, "Up", "0,1,0");
            CreateWriteSub(NodeAttribute, "LookAt", "0,0,0");
            CreateWriteSub(NodeAttribute, "ShowInfoOnMoving", "1");
            CreateWriteSub(NodeAttribute, "ShowAudio", "0");
            CreateWriteSub(NodeAttribute, "AudioColor", "0,1,0");
            CreateWriteSub(NodeAttribute, "CameraOrthoZoom", "1");

            return NodeAttribute;
        }

        /// <summary>
        /// Shorthand for the starred form, in which a single value becomes a count attribute.
        /// </summary>
        private static XmlElement CreateWriteAttribute(string nodeName, string[] arr)
        {
            return CreateWriteAttribute(nodeName, arr, true);
        }

        /// <summary>
        /// Turns a positional array into attributes whose names and order drive GetAttributeValue.
        /// For P: a1, type and a3, then a4 and value for five items, or value for four. For C:
        /// type, identification1, identification2 and an optional value. For other nodes, one item
        /// becomes type for Take, count when star is true and id otherwise; three items become id,
        /// type and value.
        /// </summary>
        private static XmlElement CreateWriteAttribute(string nodeName, string[] arr,bool star)
        {
            XmlElement result = _doc.CreateElement(nodeName);
           
            if (nodeName == "P")
            {
                result.SetAttribute("a1", arr[0]);
                result.SetAttribute("type", arr[1]);
                result.SetAttribute("a3", arr[2]);
                if (arr.Length == 5)
                {
                    result.SetAttribute("a4", arr[3]);
                    result.SetAttribute("value", arr[4]);
                }
                else
                {
                    result.SetAttribute("value", arr[3]);
                }
            }
            else if (nodeName == "C")
            {
                result.SetAttribute("type", arr[0]);
                result.SetAttribute("identification1", arr[1]);
                result.SetAttribute("identification2", arr[2]);
                if (arr.Length == 4)
                    result.SetAttribute("value", arr[3]);
            }
            else
            {
                if (arr.Length == 1)
                {
                    if (nodeName == "Take")
                    {
                        result.SetAttribute("type", arr[0]);
                    }
                    else
                    {
                        if (star)
                        {
                            result.SetAttribute("count", arr[0]);
                        }
                        else
                        {
                            // With star false, the value becomes an id attribute printed bare, as
                            // in "LayerElementNormal: 0" rather than "*0".
                            result.SetAttribute("id", arr[0]);
                        }

                    }
                }
                else
                {
                    result.SetAttribute("id", arr[0]);
                    result.SetAttribute("type", arr[1]);
                    result.SetAttribute("value", arr[2]);
                }

            }
            return result;
        }

        /// <summary>
        /// Adds a leaf child whose text SetContent prints as "Name: value".
        /// </summary>
        private static void CreateWriteSub(XmlElement parent, string nodeName, string value)
        {
            XmlElement xe = _doc.CreateElement(nodeName);
            xe.InnerText = value;
            parent.AppendChild(xe);
        }

        /// <summary>
        /// Each vertex is rotated and scaled, mirrored, and then all are joined in vertex order.
        /// </summary>
        private static string VerticesToString(Transform t,Vector3[] vertices)
        {
            List<Vector3> tem = new List<Vector3>();

            foreach (Vector3 v in vertices)
            {
                Vector3 v1 = t.localToWorldMatrix.MultiplyVector(v);
                tem.Add(CoordinateConversion(v1));
            }
            return Vector3ToString(tem.ToArray());
        }
      
        private static string Vector3ToString(Vector3[] vertices)
        {
            List<string> results = new List<string>();

            foreach (Vector3 v in vertices)
            {
                results.Add(Utility.Vector3ToString(v,floatPrecision));
            }
            return string.Join(",", results.ToArray());
        }

        /// <summary>
        /// One normal per entry of triangles, looked up by vertex index, rotated by
        /// TransformDirection (which ignores scale) and mirrored. A vertex shared by several
        /// corners repeats its normal at each of them.
        /// </summary>
        private static string NormalsToString(Transform t,int[] triangles, Vector3[] normals)
        {
            List<Vector3> results = new List<Vector3>();

            foreach (int i in triangles)
            {
                Vector3 v =  t.TransformDirection( normals[i]);
                results.Add(CoordinateConversion(v));
            }

            return Vector3ToString(results.ToArray());
        }

        /// <summary>
        /// Copies each corner's vertex UV in corner order, which is why UVIndex can simply count
        /// upward.
        /// </summary>
        private static string UVToString(int[] triangles, Vector2[] uv)
        { 
            List<Vector2> results = new List<Vector2>();

            foreach (int i in triangles)
            {
                results.Add(uv[i]);
            }

            return Vector2ToString(results.ToArray());
        }

        private static string Vector2ToString(Vector2[] vertices)
        {
            List<string> results = new List<string>();

            foreach (Vector2 v in vertices)
            {
                results.Add(Utility.Vector2ToString(v,floatPrecision));
            }
            return string.Join(",", results.ToArray());
        }

        /// <summary>
        /// Swaps the second and third index of every triangle, so (0,1,2) becomes (0,2,1); indices
        /// beyond a multiple of three are dropped.
        /// </summary>
        private static int[] ReverseTriangles(int[] triangles)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < triangles.Length / 3; i++)
            {
                result.Add(triangles[i*3]);
                result.Add(triangles[i * 3+2]);
                result.Add(triangles[i * 3 + 1]);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Writes indices in order, replacing every third one with -1-i (its bitwise complement) to
        /// mark the end of a polygon. For example, 0,2,1,2,0,3 becomes 0,2,-2,2,0,-4.
        /// </summary>
        private static string TrianglesToString(int[] triangles)
        {
            List<string> results = new List<string>();
            int n = 0;
            foreach (int i in triangles)
            {
                n = n % 3;
                if (n == 2)
                {
                    results.Add((-1 - i).ToString());
                }
                else
                {
                    results.Add(i.ToString());
                }
                n++;
            }

            return string.Join(",", results.ToArray());
        }

        /// <summary>
        /// Counts from 0 to Length-1, one index per corner.
        /// </summary>
        private static string UVIndexToString(int[] triangles)
        {
            List<string> results = new List<string>();

            for(int i =0 ;i<triangles.Length;i++)
            {
                results.Add(i.ToString());
            }

            return string.Join(",", results.ToArray());
        }

        /// <summary>
        /// Mirrors across the YZ plane by negating X; the same mapping is used for positions,
        /// normals, Euler angles and animation keys. For example, (1,2,3) becomes (-1,2,3).
        /// </summary>
        private static Vector3 CoordinateConversion(Vector3 v)
        {
            return new Vector3(-v.x, v.y, v.z);
        }

        /// <summary>
        /// Element-wise mirror for an array, keeping order.
        /// </summary>
        private static Vector3[] CoordinateConversion(Vector3[] vs)
        {
            List<Vector3> results = new List<Vector3>();

            foreach (Vector3 v in vs)
            {
                results.Add(CoordinateConversion(v));
            }

            return results.ToArray();
        }

        /// <summary>
        /// Element-wise mirror for a list, keeping order.
        /// </summary>
        private static List<Vector3> CoordinateConversion(List<Vector3> vs)
        {
            List<Vector3> results = new List<Vector3>();

            foreach (Vector3 v in vs)
            {
                results.Add(CoordinateConversion(v));
            }

            return results;
        }


        /// <summary>
        /// Renders doc as indented XML into memory and decodes the bytes as UTF-8, the encoding
        /// XmlTextWriter uses when given a null encoding.
        /// </summary>
        private static string GetXMLString(XmlDocument doc)
        {
            String row = "";
            MemoryStream mStream = new MemoryStream();
            using (XmlTextWriter writer = new XmlTextWriter(mStream, null))
            {
                writer.Formatting = Formatting.Indented;
                doc.WriteContentTo(writer);
                writer.Close();
                byte[] result = mStream.ToArray();
                row = System.Text.Encoding.UTF8.GetString(result);
            }
            return row;
        }


    }
}
