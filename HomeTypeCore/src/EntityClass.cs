/*
 * Holds the data classes for a Unity home-layout program: light settings, selections, door and
 * window properties, save and user records, polygon measurement and camera path data. LightParam
 * turns parsed key/value text into light settings, and SetLightParams copies them onto a scene
 * object. SelectedObject's static helpers keep a list of selections, where two selections are the
 * same when their container and model match. PolygonMeasure turns a point list into six-point
 * segment records with CreateMeasureData, then draws them and yields length and angle labels.
 * CameraInfo turns a camera key list into cumulative times and AnimationCurves for playback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HomeTypeCore
{
    /// <summary>
    /// Light settings read from a dictionary of text values; any key that is missing falls back to
    /// a fixed default.
    /// </summary>
    public class LightParam
    {
        public LightType type;
        public Color color;
        public float intensity;
        public LightShadows shadows;
        public float shadowStrength;
        public float shadowSoftness;
        public float range;
        public float spotAngle;
        public bool enabled;
        public Vector3 position;
        public Quaternion rotation;
        public string name;
        public bool controll;

        /// <summary>
        /// Only the first string of each key's list is read. A key that is present with an empty
        /// list would throw on the [0] index.
        /// </summary>
        public LightParam(Dictionary<string, List<string>> keyValue)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"(?is)(?<=\()[^\)]+(?=\))");
            string strType = keyValue.ContainsKey("type") ? keyValue["type"][0] : "";
            // An empty or missing type gives Point. Any other text goes to Enum.Parse, which
            // throws when the text is not a LightType name.
            this.type = strType != "" ? (LightType)System.Enum.Parse(typeof(LightType), strType) : LightType.Point;
            this.color = keyValue.ContainsKey("color") ? Utility.ParseColor(keyValue["color"][0]) : Color.white;
            this.intensity = keyValue.ContainsKey("intensity") ? Utility.ParseFloat(keyValue["intensity"][0]) : 0.5f;
            string strShadows = keyValue.ContainsKey("shadows") ? keyValue["shadows"][0] : "";
            // An empty or missing value casts 0 to LightShadows. Text that is present must be a
            // LightShadows name.
            this.shadows = (LightShadows)(strShadows != "" ? (int)System.Enum.Parse(typeof(LightShadows), strShadows) : 0);
            this.shadowStrength = keyValue.ContainsKey("shadowStrength") ? Utility.ParseFloat(keyValue["shadowStrength"][0]) : 1.0f;
            this.shadowSoftness = keyValue.ContainsKey("shadowSoftness") ? Utility.ParseFloat(keyValue["shadowSoftness"][0]) : 4.0f;

            this.range = keyValue.ContainsKey("range") ? Utility.ParseFloat(keyValue["range"][0]) : 10.0f;
            this.spotAngle = keyValue.ContainsKey("spotAngle") ? Utility.ParseFloat(keyValue["spotAngle"][0]) : 30.0f;
            this.enabled = keyValue.ContainsKey("enabled") ? Utility.ParseBool(keyValue["enabled"][0]) : true;
            this.position = keyValue.ContainsKey("position") ? Utility.ParseVector<Vector3>(keyValue["position"][0]) : Vector3.zero;
            this.rotation = keyValue.ContainsKey("rotation") ? Utility.ParseRotationEquals(keyValue["rotation"][0]) : Quaternion.identity;
            this.name = keyValue.ContainsKey("name") ? keyValue["name"][0] : "NoName";
        }

        /// <summary>
        /// A null object is ignored. Without a Light component only the position and rotation are
        /// applied. Setting l.name renames the GameObject the light is on.
        /// </summary>
        public static void SetLightParams(GameObject light, LightParam lp)
        {
            if (light == null)
                return;
            Light l = light.GetComponent<Light>();
            if (l != null)
            {
                l.type = lp.type;
                l.color = lp.color;
                l.intensity = lp.intensity;
                l.shadows = lp.shadows;
                l.shadowStrength = lp.shadowStrength;
                l.shadowSoftness = lp.shadowSoftness;
                l.range = lp.range;
                l.spotAngle = lp.spotAngle;
                l.enabled = lp.enabled;
                l.name = lp.name;
                // Overrides the parsed enabled flag, so the light always ends up on.
                l.enabled = true;
                // The type-specific values below replace the parsed ones. A Directional light
                // always gets intensity 0.3 and shadow strength 0.7. A Point light always gets
                // intensity 0.5 and white, whatever the source text held.
                if (l.type == LightType.Directional)
                {
                    l.shadowStrength = 0.7f;
                    l.intensity = 0.3f;
                }
                if (l.type == LightType.Point)
                {
                    l.intensity = 0.5f;
                    l.color = Color.white;
                }
            }
            light.transform.position = lp.position;
            light.transform.rotation = lp.rotation;
        }
    }

    /// <summary>
    /// One selection entry. subList, subIndexList, subNameList and matList are grown together by
    /// Add_, so the same position in each list describes one selected part.
    /// </summary>
    public class SelectedObject
    {
        public GameObject container;
        public GameObject obj;
        public List<GameObject> subList; //当前对象的所有子对象(或者选中对象)
        public GameObject group;
        public GameObject model;
        public string title;
        public List<int> subIndexList;
        public List<Material> matList;
        public List<string> subNameList;
        public Vector3[] modeBounds;
        public SelectedObject() { }

        /// <summary>
        /// Builds a text summary of the entry. It needs subList, subIndexList, subNameList and
        /// matList to be non-null, or the foreach loops throw.
        /// </summary>
        public void Print()
        {
            string s = "";
            s += "container=" + container;
            s += ";mode=" + model;
            s += ";group=" + group;
            foreach (var ss in subList)
            {
                s += ";sub=" + ss;
            }
            foreach (var ss in subIndexList)
            {
                s += ";subIndex=" + ss;
            }
            foreach (var ss in subNameList)
            {
                s += ";subName=" + ss;
            }

            foreach (var ss in matList)
            {
                s += ";mat=" + ss;
            }
        }

        /// <summary>
        /// Matches on the container and model pair only; the sub-lists are not compared. A null
        /// list gives false.
        /// </summary>
        public static bool isExist(SelectedObject s, List<SelectedObject> selectedObjects)
        {
            if (selectedObjects != null)
            {
                foreach (var ss in selectedObjects)
                {
                    if (s.container == ss.container && s.model == ss.model)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Appends without checking for a duplicate; use isExist or Add_ when the pair may already
        /// be there.
        /// </summary>
        public static List<SelectedObject> Add(SelectedObject s, List<SelectedObject> selectedObjects) { selectedObjects.Add(s); return selectedObjects; }
        /// <summary>
        /// Removes only the first entry whose container and model match s. The same list is
        /// returned, so callers can chain or reassign it.
        /// </summary>
        public static List<SelectedObject> Remove(SelectedObject s, List<SelectedObject> selectedObjects) 
        {
            int i = -1;
            if (selectedObjects != null)
            {
                for (int k = 0; k < selectedObjects.Count; k++) 
                {
                    if (s.container == selectedObjects[k].container && s.model == selectedObjects[k].model)
                    {
                        i = k;
                        break;
                    }
                }
            }
            // When nothing matches, i stays -1 and the list is left as it was.
            if(i!=-1)selectedObjects.RemoveAt(i);
            return selectedObjects; 
        }

        /// <summary>
        /// Merges a single-part selection into the list. If the container and model pair already
        /// exists, the new parts are appended to that entry. Otherwise s is added as a new entry.
        /// </summary>
        public static bool Add_(SelectedObject s, List<SelectedObject> selectedObjects)
        {
            foreach (var ss in selectedObjects)
            {
                if (s.container == ss.container && s.model == ss.model)
                {
                    foreach (var sss in ss.subNameList)
                    {
                        // Only s.subNameList[0] is checked, so s must carry at least one name. A
                        // repeated name returns false and leaves the entry unchanged.
                        if (sss == s.subNameList[0]) return false;
                    }
                    ss.subList.AddRange(s.subList);
                    ss.subIndexList.AddRange(s.subIndexList);
                    ss.subNameList.AddRange(s.subNameList);
                    ss.matList.AddRange(s.matList);
                    return true;
                }
            }
            // No entry had the same pair, so s joins the list as it is, and true is returned.
            selectedObjects.Add(s);
            return true;
        }

        /// <summary>
        /// Returns the index of the entry whose model is the one that was hit, or -1 when there is
        /// no match. The container is not compared here.
        /// </summary>
        public static int IsSelected(RaycastHit hit, List<SelectedObject> selectedObjects)
        {
            if (hit.collider == null) return -1;
            // The hit object is resolved to its model by Utility.GetModelObject before it is
            // compared.
            GameObject model = Utility.GetModelObject(hit);
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                if (selectedObjects[i].model == model)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Placement data for doors, windows and posts. The fields ending in 2, 3 and 4 repeat the
    /// size, rise, model address and id for further model parts.
    /// </summary>
    public class DoorWindowProperty
    {
        public float width, height, rise;
        public string modelurl, mid;
        public FurnitureAnimType animType;
        public LayerName setLayer;
        public List<string> maturls, mnames;
        public string iconMatResource;

        public DoorDirction dirction;
        public float length;
        public int tilingNum;
        public float totalLength;

        public Rect drawRect;


        public float width2, height2, length2, rise2;
        public string modelurl2, mid2;

        public float width3, height3, length3, rise3;
        public string modelurl3, mid3;

        public float width4, height4, length4, rise4;
        public string modelurl4, mid4;

        public float radius;
        public PostType postType;
    }

    /// <summary>
    /// Descriptive fields stored with a saved room; the int fields hold coded values for furniture,
    /// type, style, space and sharing.
    /// </summary>
    public class SaveFileInfo
    {
        public string roomName;
        public string province; //省
        public string city;   //市
        public string area;   //区
        public string address;  //详细地址
        public int furniture;
        public int roomType;
        public int roomStyle;
        public int roomSpace;
        public float roomArea;
        public int shareFlag;
    }

    /// <summary>
    /// Login session and save state for the current user.
    /// </summary>
    public class UserInfo
    {
        public string userName = "";
        public string passworld = "";
        public string jsessionid;
        public bool isLogin;
        /// <summary>
        /// Starts true, so a new session counts as saved until something clears the flag.
        /// </summary>
        public bool isSaved = true;
        public string saveFileName = "";
        public SaveFileInfo saveFileInfo;

        public string curSaveRoomId = "";
        public string roomName = "";


        public string mCode;
        public string sCode;
        public string validTimeStr;
        public string sysTimeStr;
        public System.DateTime validTime;
        public System.DateTime sysTime;

        public List<string> curRenderIDs;
    }
    /// <summary>
    /// Default values for one door or window entry. It mirrors DoorWindowProperty, with the second,
    /// third and fourth part sizes ending in 2, 3 and 4.
    /// </summary>
    public class DefaultDoorAndWindowData
    {
        public string url;
        public List<string> maturls, mnames;
        public float width, height, length, rise;
        public string iconMatResource;
        public string iconNormal, iconActive, iconDrag;
        public float name, pid;
        public DoorDirction dirction;

        public string url2;
        public float width2, height2, length2, rise2;

        public string url3;
        public float width3, height3, length3, rise3;

        public string url4;
        public float width4, height4, length4, rise4;
        public float radius;
        public PostType postType;
    }

    /// <summary>
    /// Draws dimension lines and angle arcs through gl and returns their labels. gl, radius and
    /// color must be set before any Measure method is called.
    /// </summary>
    public class PolygonMeasure
    {
        protected GLDrawLine gl;
        protected float radius;
        protected Color color;
        public List<Vector3[]> pointVerticalLines;

        /// <summary>
        /// Builds one six-point record per segment. The points are: start+offset, start,
        /// start−offset, end+offset, end, end−offset, where the offsets are 0.5 along the segment's
        /// normal.
        /// </summary>
        public static List<Vector3[]> CreateMeasureData(List<Vector3> vs, bool isLoop)
        {
            List<Vector3[]> result = new List<Vector3[]>();
            LoopData l = new LoopData(vs.Count);
            l.isLoop = isLoop;
            for (int i = 0; i < l.Length; i++)
            {
                int next = l.NextNode(i);
                // A -1 from NextNode means this point has no following segment, so no record is
                // made for it.
                if (next == -1) continue;
                // The cross product with the −Z axis gives a normal in the XY plane. For example,
                // the segment (1,0,0) gives (0,1,0), so the offsets move the ends up and down in
                // Y.
                Vector3 forward = Vector3.Cross(vs[next] - vs[i], -Vector3.forward);
                Vector3[] s = new Vector3[] { 
                    Utility.MovePointAlongDir(vs[i], forward, 0.5f), 
                    vs[i], 
                    Utility.MovePointAlongDir(vs[i], forward, -0.5f),
                    Utility.MovePointAlongDir(vs[next],forward,0.5f), 
                    vs[next], 
                    Utility.MovePointAlongDir(vs[next], forward, -0.5f), 
                };
                result.Add(s);
            }
            return result;
        }

        protected void Clear()
        {
            gl.Clear();
            gl.ClearTriangles();
        }

        /// <summary>
        /// Draws every segment record and collects one length label for each. It then draws arcs
        /// and collects angle labels at each point that has both neighbours.
        /// </summary>
        public void MeasureLineLength(List<Vector3[]> pvls, List<Vector3> pvs, bool isLoop, 
            out List<MeasuureResult> lResult, out List<MeasuureResult> aResult)
        {
            lResult = new List<MeasuureResult>();
            aResult = new List<MeasuureResult>();
            foreach (var s in pvls)
            {
                gl.Set(s[0], s[1], color);
                gl.Set(s[3], s[4], color);
                gl.AddArrow(s[0], s[3], color);

                // The label turns from the X axis toward the dimension line. Setting the Euler y
                // to zero removes any yaw and keeps only the x and z rotation.
                Quaternion qq = Quaternion.FromToRotation(Vector3.right, s[0] - s[3]);
                Vector3 eu = qq.eulerAngles;
                eu.y = 0;
                qq = Quaternion.Euler(eu);

                MeasuureResult mr = new MeasuureResult();
                // Measured between the two offset end points, then multiplied by 100 and labelled
                // in cm. For example, 2.5 units gives "250 cm".
                mr.value = (s[0] - s[3]).magnitude * 100;
                mr.text = mr.value.ToString("f0") + " cm";
                mr.position = (s[0] + s[3]) * 0.5f;
                mr.rotation = qq;

                lResult.Add(mr);
            }

            // Uses its own LoopData over the point list, so pvs may differ in count from pvls.
            LoopData l = new LoopData(pvs.Count);
            l.isLoop = isLoop;

            for (int i = 0; i < l.Length; i++)
            {
                int pre = l.PreNode(i);
                int next = l.NextNode(i);
                // End points of an open chain lack one neighbour and get no angle.
                if (next == -1 || pre == -1) continue;
                // Angle between the two edges meeting at point i, from 0 to 180 degrees.
                float angle = Vector3.Angle(pvs[i] - pvs[pre], pvs[i] - pvs[next]);
                string s = angle.ToString("f0");
                // Straight and right angles are skipped after rounding. For example, 89.6 prints
                // as "90" and gets no arc or label.
                if (s == "180" || s == "90") continue;
                gl.SetArc(pvs[i], pvs[pre], pvs[next], radius, color);

                // The label sits between two points at 0.8 × radius along each edge, so it falls
                // inside the arc.
                Vector3 pre1 = Utility.MovePointAlongDir(pvs[i], pvs[pre] - pvs[i], radius * 0.8f);
                Vector3 next1 = Utility.MovePointAlongDir(pvs[i], pvs[next] - pvs[i], radius * 0.8f);
                Vector3 v = Vector3.Slerp(pre1, next1, 0.5f);
                // A fixed z of -9 moves the angle label off the drawing plane. MeasureLineAngle
                // does not do this.
                v.z = -9;
                MeasuureResult mr = new MeasuureResult();
                mr.value = angle;
                mr.text = mr.value.ToString("f0") + "°";
                mr.position = v;
                mr.rotation = Quaternion.identity;
                aResult.Add(mr);
            }
        }

        /// <summary>
        /// Draws and labels a single record pvls[index] in the given color. It builds the label the
        /// same way as the loop in the list overload.
        /// </summary>
        public void MeasureLineLength(List<Vector3[]> pvls, int index, Color color,
            out List<MeasuureResult> lResult)
        {
            lResult = new List<MeasuureResult>();
            Vector3[] s = pvls[index];
            gl.Set(s[0], s[1], color);
            gl.Set(s[3], s[4], color);
            gl.AddArrow(s[0], s[3], color);

            Quaternion qq = Quaternion.FromToRotation(Vector3.right, s[0] - s[3]);
            Vector3 eu = qq.eulerAngles;
            eu.y = 0;
            qq = Quaternion.Euler(eu);

            MeasuureResult mr = new MeasuureResult();
            mr.value = (s[0] - s[3]).magnitude * 100;
            mr.text = mr.value.ToString("f0") + " cm";
            mr.position = (s[0] + s[3]) * 0.5f;
            mr.rotation = qq;

            lResult.Add(mr);
        }

        /// <summary>
        /// Draws one arc at vs[i] between the given neighbours and returns its label. No 90° or
        /// 180° skip applies here, and the label keeps the z of the slerped point.
        /// </summary>
        public void MeasureLineAngle(List<Vector3> vs, int i,int pre,int next, Color color,
            out MeasuureResult result)
        {
            gl.SetArc(vs[i], vs[pre], vs[next], radius, color);
            float angle = Vector3.Angle(vs[i] - vs[pre], vs[i] - vs[next]);
            Vector3 pre1 = Utility.MovePointAlongDir(vs[i], vs[pre] - vs[i], radius * 0.8f);
            Vector3 next1 = Utility.MovePointAlongDir(vs[i], vs[next] - vs[i], radius * 0.8f);
            Vector3 v = Vector3.Slerp(pre1, next1, 0.5f);

            result = new MeasuureResult();
            result.value = angle;
            result.text = angle.ToString("f0") + "°";
            result.position = v;
            result.rotation = Quaternion.identity;
        }

        public void MeasureLineAngle(Vector3 v, Color color)
        {

        }

    }

    /// <summary>
    /// One text label: the measured value, the text to show, and its position and rotation.
    /// </summary>
    public class MeasuureResult
    {
        public float value;
        public string text;
        public Vector3 position;
        public Quaternion rotation;
    }

    /// <summary>
    /// One camera key: the pose, field of view, projection mode and the point the camera looks at.
    /// </summary>
    public class CameraInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public float fov;
        public bool isOrtho;
        public Vector3 targetPosition;


        /// <summary>
        /// List the keys' camera positions or target positions, in order.
        /// </summary>
        public static List<Vector3> GetCameraPositions(List<CameraInfo> cis) 
        {
            return GetPositions(cis, "Camera");
        } 
        public static List<Vector3> GetCameraTargetPositions(List<CameraInfo> cis) 
        {
            return GetPositions(cis, "CameraTarget");
        }
        /// <summary>
        /// Any type other than the exact string "Camera" returns target positions.
        /// </summary>
        private static List<Vector3> GetPositions(List<CameraInfo> cis, string type)
        {
            List<Vector3> ps = new List<Vector3>();
            foreach (CameraInfo ci in cis)
            {
                if (type == "Camera") ps.Add(ci.position);
                else ps.Add(ci.targetPosition);
            }
            return ps;
        }

        /// <summary>
        /// Cumulative times as integer strings, starting at "0". Each step adds the largest of the
        /// position move, the target move and a tenth of the fov change. The sum is then scaled by
        /// a fixed factor.
        /// </summary>
        public static List<string> GetTimes(List<CameraInfo> cis)
        {
            List<string> ts = new List<string>();
            ts.Add("0");
            float sum = 0f;
            for (int i = 1; i < cis.Count; i++)
            {
                float posD = (cis[i].position - cis[i - 1].position).magnitude;
                float tarD = (cis[i].targetPosition - cis[i - 1].targetPosition).magnitude;
                // Only a fov increase can win the Max. A decrease gives a negative term, so the
                // distances decide the step. For example, 2, 1 and +30° give a step of max(2, 1,
                // 3) = 3.
                float fovD = (cis[i].fov - cis[i - 1].fov) * 0.1f;
                float snd = Mathf.Max(Mathf.Max(posD, tarD), fovD);
                sum = sum + snd;
                ts.Add(System.Convert.ToInt64(sum*46186156000).ToString());
            }
            return ts;
        }

        /// <summary>
        /// The same cumulative times without the fov term or any scaling. For example, moves of 2
        /// and then 1 give 0, 2, 3.
        /// </summary>
        public static List<float> GetFloatTimes(List<CameraInfo> cis)
        {
            List<float> ts = new List<float>();
            ts.Add(0.0f);
            float sum = 0f;
            for (int i = 1; i < cis.Count; i++)
            {
                float snd =  Mathf.Max((cis[i].position - cis[i - 1].position).magnitude,
                    (cis[i].targetPosition - cis[i - 1].targetPosition).magnitude);
                sum = sum + snd;
                ts.Add(sum);
            }
            return ts;
        }

        /// <summary>
        /// Builds X, Y and Z curves, plus W for "cameraRotation", keyed on GetFloatTimes.
        /// "cameraTarget" uses target positions. Any other type uses camera positions.
        /// </summary>
        public static List<AnimationCurve> CreateCameraAnimationCurve(List<CameraInfo> cis, string type)
        {
            List<Keyframe> kXs = new List<Keyframe>();
            List<Keyframe> kYs = new List<Keyframe>();
            List<Keyframe> kZs = new List<Keyframe>();
            List<Keyframe> kWs = new List<Keyframe>();
            List<float> times = GetFloatTimes(cis);
            for (int i = 0; i < cis.Count; i++)
            {
                // A Vector3 widened to Vector4 has w = 0, so the W curve is flat except for
                // rotations.
                Vector4 v4 = cis[i].position;
                if(type=="cameraTarget"){
                    v4 = cis[i].targetPosition;
                }else if(type=="cameraRotation"){
                    v4.x=cis[i].rotation.x;
                    v4.y=cis[i].rotation.y;
                    v4.z=cis[i].rotation.z;
                    v4.w=cis[i].rotation.w;
                }
                Keyframe kX = new Keyframe(times[i], v4.x);
                Keyframe kY = new Keyframe(times[i], v4.y);
                Keyframe kZ = new Keyframe(times[i], v4.z);
                Keyframe kW = new Keyframe(times[i], v4.w);
                kXs.Add(kX);
                kYs.Add(kY);
                kZs.Add(kZ);
                kWs.Add(kW);
            }
            AnimationCurve aX = new AnimationCurve(kXs.ToArray());
            AnimationCurve aY = new AnimationCurve(kYs.ToArray());
            AnimationCurve aZ = new AnimationCurve(kZs.ToArray());
            AnimationCurve aW = new AnimationCurve(kWs.ToArray());
            // Tangents are smoothed with weight 0.5 on the X, Y and Z curves only; the W curve
            // keeps its default tangents.
            for (int i = 0; i < cis.Count; i++)
            {
                aX.SmoothTangents(i, 0.5f);
                aY.SmoothTangents(i, 0.5f);
                aZ.SmoothTangents(i, 0.5f);
            }
            // Only "cameraRotation" returns four curves; every other type returns three.
            if(type=="cameraRotation")
                return new List<AnimationCurve>() { aX, aY, aZ,aW };
            else
                return new List<AnimationCurve>() { aX, aY, aZ };
        }
    }
}
