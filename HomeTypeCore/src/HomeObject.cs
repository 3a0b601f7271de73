/*
 * Defines plain data records for holes, labels, posts and stairs, plus static helpers that work on
 * lists of holes. HoleData stores a hole's place along a wall segment as a fraction (rate). Its
 * GetHolePoints overloads turn that fraction, or the stored holeP0/holeP1 points, into four corner
 * points offset along z by rise and height. FindByIndex, FindByID and DeleteByType search or edit
 * a List<HoleData> owned by the caller, and FindByIndex returns its matches sorted by
 * RateComparer. StairsData.Copy and CopyList build field-by-field copies of stairs records.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace HomeTypeCore
{
    /// <summary>
    /// build hole data by clicking
    /// </summary>
    public class HoleData
    {
        /// <summary>
        /// GetHolePoints passes rate to Vector3.Lerp as the factor between v0 and v1, so 0 gives v0
        /// and 1 gives v1, and Lerp clamps values outside 0..1. RateComparer also sorts on this
        /// field.
        /// </summary>
        public float rate;//distance / wall dis
        /// <summary>
        /// index0 and index1 together form the key that FindByIndex matches on. Both must be equal,
        /// in order, so a hole stored as (1, 2) does not match a query for (2, 1).
        /// </summary>
        public int index0;
        public int index1;

        public Vector3 v0;
        public Vector3 v1;

        //hole only properties
        public Vector3 center;
        public Quaternion q;
        public float width;
        public float height;
        public float thick;
        public Quads quad;
        public HoleType type;
        public int id;

        //door only properties
        public DoorDirction doorDirction;

        //window only properties
        public float rise = 0f;
        public Vector3 worldCenter = Vector3.one * 10000;
        public Quaternion worldRotation = Quaternion.identity;
        /// <summary>
        /// In this document, holeP0 and holeP1 are read only by the three-argument GetHolePoints,
        /// which projects them onto the v0–v1 line.
        /// </summary>
        public Vector3 holeP0;
        public Vector3 holeP1;
        public string modelurl;
        public string mid;

        public FurnitureAnimType animType;
        public LayerName setLayer;

        public List<string> maturls;
        public List<string> mnames;
        public string iconMatResource;


        //add function to get hole points to match assist line.
        public static Vector3[] GetHolePoints(HoleData hd, Vector3 v0,Vector3 v1,float width,float height,float rise)
        {
            // Corners 0 and 3 lie on either side of the center, width/2 away via
            // Utility.MovePointAlongDir (toward -dir and dir), and both are shifted by -rise along
            // z. Corners 1 and 2 are 0 and 3 shifted a further -height along z. Example with a
            // wall in the z = 0 plane, rise 0.3 and height 2: corners 0 and 3 end at z -0.3 and
            // corners 1 and 2 at z -2.3.
            Vector3[] results = new Vector3[4];
            Vector3 center=Vector3.Lerp(v0,v1,hd.rate);
            Vector3 dir=v1-v0;
            results[0] = Utility.MovePointAlongDir(center, -dir, width * 0.5f)-Vector3.forward*rise;
            results[1] = results[0] - Vector3.forward * height;
            results[3] = Utility.MovePointAlongDir(center, dir, width * 0.5f)-Vector3.forward*rise;
            results[2] = results[3] - Vector3.forward * height;
            return results;
        }

        public static Vector3[] GetHolePoints(HoleData hd, Vector3 v0, Vector3 v1, float width,float height)
        {
            // Same as the five-value overload with rise 0.
            return GetHolePoints(hd, v0, v1, width, height, 0f);
        }
        public static Vector3[] GetHolePoints(HoleData hd, Vector3 v0,Vector3 v1)
        {
            Vector3[] results=new Vector3[4];
            float rate;
            // This overload ignores rate and width and reads holeP0, holeP1, height and rise from
            // the hole itself. Each stored point is replaced by its foot point on the v0–v1 line
            // from GeometryLib.GetFootpoint, and the out rate is discarded.
            results[0] = GeometryLib.GetFootpoint(hd.holeP0, v0, v1,out rate)-Vector3.forward*hd.rise;
            results[1] = results[0] - Vector3.forward * hd.height;
            results[3] = GeometryLib.GetFootpoint(hd.holeP1, v0, v1, out rate)-Vector3.forward*hd.rise;
            results[2] = results[3] - Vector3.forward * hd.height;
            return results;
        }

        public static List<HoleData> FindByIndex(List<HoleData> hds,int index0,int index1)
        {
            // A null list gives null, not an empty list. A list with no matches gives an empty
            // list.
            if (hds != null)
            {
                List<HoleData> temps = new List<HoleData>();
                foreach (HoleData hd in hds)
                {
                    if (hd.index0 == index0 && hd.index1 == index1)
                    {
                        temps.Add(hd);
                    }
                }
                // The matches come back in ascending rate, which is their order along the v0–v1
                // segment.
                temps.Sort(new RateComparer());
                return temps;
            }
            else
                return null;
        }

        public static List<HoleData> DeleteByType(List<HoleData> hds,HoleType type)
        {
            // Matches are collected first and removed in a second pass because removing from a
            // List<T> inside a foreach over it throws InvalidOperationException. The list passed
            // in is changed in place and returned, and a null list throws NullReferenceException.
            List<HoleData> temps = new List<HoleData>();
            foreach(HoleData hd in hds)
            {
                HoleData temp = hd;
                if(temp.type==type)
                    temps.Add(temp);
            }
            foreach(HoleData hd in temps)
            {
                HoleData temp = hd;
                hds.Remove(temp);
            }
            return hds;
        }

        public static HoleData FindByID(List<HoleData> hds, int id)
        {
            foreach(HoleData hd in hds)
            {
                // Returns the first hole with this id, so any later duplicates are never reached.
                // Returns null when no hole matches.
                if (hd.id == id) return hd;
            }
            return null;
        }
    }


    public class RateComparer : IComparer<HoleData>
    {
        public int Compare(HoleData x, HoleData y)
        {
            // Sorts ascending by rate. A null argument throws NullReferenceException.
            return x.rate.CompareTo(y.rate);
        }
    }

    public class LabelData
    {
        public int id;
        public Vector3 position;
        public int associateFaceId;
        public Vector2 size;
        public string iconMatResource;

        public int objId;
    }

    public class PostData
    {

        public Rect floorRect;

        public string mid;
        public string modelurl;
        public float width;
        public float height;
        public float length;
        public float rise;


        public string url;
        public string iconMatResource;

        public LayerName setLayer;

        public Vector3 worldCenter;
        public Quaternion worldRotation;

        public int objId;

        public float rectRotation;

        public PostType postType;
        public List<Vector3> postVs;
        public float radius;
    }

    public class StairsData
    {

        public Rect floorRect;

        public string baseMid;
        public string baseModelurl;
        public float baseWidth;
        public float baseHeight;
        public float baseLength;
        public float baseRise;

        public string stepMid;
        public string stepModelurl;
        public float stepWidth;
        public float stepHeight;
        public float stepLength;
        public float stepRise;

        public string fenceMid;
        public string fenceModelurl;
        public float fenceWidth;
        public float fenceHeight;
        public float fenceLength;
        public float fenceRise;

        public string fenceJoinMid;
        public string fenceJoinModelurl;
        public float fenceJoinWidth;
        public float fenceJoinHeight;
        public float fenceJoinLength;
        public float fenceJoinRise;


        public string iconMatResource;
        public LayerName setLayer;


        public Vector3[] floorHole;
        public Vector3[] ceilingHole;

        public int tilingNum;

        public Vector3 worldCenter;
        public Quaternion worldRotation;

        public int objId;

        public float rectRotation;

        public static StairsData Copy(StairsData sd)
        {
            // Copies the base, step, icon, layer, hole, tiling, transform and rect-rotation
            // fields. The fence and fenceJoin fields and objId are not assigned, so they keep
            // their type defaults in the result. floorRect, worldCenter and worldRotation are
            // structs and are copied by value, while the hole arrays go through
            // Utility.CopyVectorList.
            StairsData temp = new StairsData()
            {
                floorRect = sd.floorRect,
                baseMid = sd.baseMid,
                baseModelurl = sd.baseModelurl,
                baseWidth = sd.baseWidth,
                baseHeight = sd.baseHeight,
                baseLength = sd.baseLength,
                baseRise = sd.baseRise,

                stepMid = sd.stepMid,
                stepModelurl = sd.stepModelurl,
                stepWidth = sd.stepWidth,
                stepHeight = sd.stepHeight,
                stepLength = sd.stepLength,
                stepRise = sd.stepRise,

                iconMatResource = sd.iconMatResource,
                setLayer = sd.setLayer,

                floorHole = Utility.CopyVectorList(sd.floorHole),
                ceilingHole = Utility.CopyVectorList(sd.ceilingHole),

                tilingNum = sd.tilingNum,

                worldCenter = sd.worldCenter,
                worldRotation = sd.worldRotation,

                rectRotation = sd.rectRotation
            };
            return temp;
        }

        public static List<StairsData> CopyList(List<StairsData> sds)
        {
            // A null list gives null. Each element goes through Copy, so a null element throws
            // NullReferenceException there.
            if (sds == null) return null;
            List<StairsData> result = new List<StairsData>();
            foreach (StairsData sd in sds)
            {
                result.Add(Copy(sd));
            }
            return result;
        }
    }
}
