/*
 * Keeps the text of placed-model parameters in step with a wall polygon as its segments move.
 * Modity stores the parameter string, and the first non-empty call only takes a snapshot of the
 * polygon's segments. Each later call compares the current segments with that snapshot, segment by
 * segment. Find pulls out the parenthesised entries attached to each segment, and ModifyRotation
 * and ModifyPosition rewrite their rotation and position values, patching the stored string by
 * text replacement. The snapshot is then refreshed, so the next call measures only new movement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HomeTypeCore;
using UnityEngine;
using System;
public class ModelLoadParamModify
{
    List<Vector3> lastVS = null;
    /// <summary>
    /// Segment snapshot from the previous call; it stays null until the first non-empty parameter
    /// string arrives.
    /// </summary>
    List<PolySegment> lastPolySegment = null;

    Polygon p = null;
    /// <summary>
    /// Working copy of the parameter text; ModifyRotation and ModifyPosition edit it, and Modity
    /// returns it.
    /// </summary>
    string param;

    public ModelLoadParamModify(Polygon p)
    {
        this.p = p;
    }

    public string Modity(string param)
    {
        this.param = param;

        // Null or empty input is returned as is and takes no snapshot.
        if (string.IsNullOrEmpty(param)) return param;

        if (lastPolySegment == null)
        {
            lastPolySegment = CopySegment(p.polySegment);
        }
        else
        {
            // Added or removed segments break the pairing of old and new segments by index, so the
            // snapshot is retaken from the current segments and this call sees their positions as
            // unchanged.
            if (p.polySegment != null && lastPolySegment.Count != p.polySegment.Count) lastPolySegment = CopySegment(p.polySegment);

            CalculateDeviation(p.polySegment);
        }

        return this.param;
    }


    List<PolySegment> CopySegment(List<PolySegment> seg)
    {
        List<PolySegment> rel = new List<PolySegment>();
        if (seg != null)
        {
            foreach (var s in seg)
            {
                PolySegment ss = new PolySegment(s.p0, s.p1);
                ss.p0.v = s.p0.v;
                ss.p1.v = s.p1.v;

                rel.Add(ss);
            }
        }

        return rel;
    }

    void CalculateDeviation(List<PolySegment> seg)
    {
        // Any exception is logged; edits already made to this.param are kept, but the snapshot is
        // not refreshed.
        try
        {
            List<PolySegment> polyNew = CopySegment(seg);

            for (int i = 0; i < seg.Count; i++)
            {
                // matchedNew carries each entry through both edits, so the position step searches
                // this.param for the already-rotated text.
                var matched = Find(polyNew[i].p0.index, polyNew[i].p1.index);
                string[] matchedNew = new string[matched.Length];
                matched.CopyTo(matchedNew, 0);

                Vector3 orgDir = (lastPolySegment[i].p1.v - lastPolySegment[i].p0.v).normalized;
                Vector3 newDir = (polyNew[i].p1.v - polyNew[i].p0.v).normalized;
                // Segments lie in the XY plane, so the sign of the cross product's z gives the
                // turn direction: old (1,0,0) to new (0,1,0) gives cross z = -1, so the angle is
                // -90.
                Vector3 cross = Vector3.Cross(newDir, orgDir);
                float angle = Vector3.Angle(orgDir, newDir) * Mathf.Sign(cross.z);

                if (angle != 0)
                {
                    for (int mt = 0; mt < matched.Length; mt++)
                    {
                        matchedNew[mt] = ModifyRotation(angle, matchedNew[mt]);
                    }
                }

                if (!polyNew[i].p0.v.Equals(lastPolySegment[i].p0.v) || !polyNew[i].p1.v.Equals(lastPolySegment[i].p1.v))
                {
                    // Segment points are stored as (x, y), but model positions use the XZ ground
                    // plane, so points are remapped before projecting.
                    Vector3 orgP0 = ConvertPlaneToXZ(lastPolySegment[i].p0.v);
                    Vector3 orgP1 = ConvertPlaneToXZ(lastPolySegment[i].p1.v);
                    Vector3 P0 = ConvertPlaneToXZ(polyNew[i].p0.v);
                    Vector3 P1 = ConvertPlaneToXZ(polyNew[i].p1.v);
                    for (int mt = 0; mt < matched.Length; mt++)
                    {
                        matchedNew[mt] = ModifyPosition(orgP0, orgP1, P0, P1, matchedNew[mt]);
                    }
                }
            }

            // The snapshot becomes this call's segments, so the next call compares against them.
            lastPolySegment = CopySegment(polyNew);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    string ModifyRotation(float angleOffset, string param)
    {
        Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        string rel = param;
        if (kv.ContainsKey("rotation"))
        {
            Quaternion curr = HomeTypeCore.Utility.ParseRotation(kv["rotation"][0]);

            string currs = HomeTypeCore.Utility.GetToString(curr,Database.floatPrecision);

            // Left-multiplying applies the yaw about world Y on top of the model's current
            // rotation.
            Quaternion last = Quaternion.Euler(0, angleOffset, 0) * curr;
            string lasts = HomeTypeCore.Utility.GetToString(last,Database.floatPrecision);

            // The replacement only happens if the parsed rotation, formatted again with
            // Database.floatPrecision, matches the text in the entry exactly; otherwise the entry
            // comes back unchanged.
            rel = param.Replace("rotation=" + currs, "rotation=" + lasts);
            Debug.Log("rotation=" + currs + ",rotation=" + lasts);

            // The stored string is patched too, by replacing the whole old entry text with the
            // edited one.
            this.param = this.param.Replace(param, rel);
        }

        return rel;
    }

    Vector3 ConvertPlaneToXZ(Vector3 v)
    {
        // For example (3, 4, 0) becomes (3, 0, 4).
        v.z = v.y;
        v.y = 0;

        return v;
    }

    string ModifyPosition(Vector3 lv0, Vector3 lv1, Vector3 cv0, Vector3 cv1, string param)
    {
        Dictionary<string, List<string>> kv = HomeTypeCore.Utility.ParseKeyValueRegex(param);
        string rel = param;
        if (kv.ContainsKey("position"))
        {
            Vector3 position = HomeTypeCore.Utility.ParseVector<Vector3>(kv["position"][0]);
            Vector3 positionXZ = position;
            float height = position.y;
            positionXZ.y = 0;

            float t;
            // t places the model's ground position along the old segment; the same fraction is
            // then applied along the new segment, so the model keeps its relative place on the
            // wall.
            Vector3 g = GeometryLib.GetFootpoint(positionXZ, lv0, lv1, out t);

            Vector3 localToWorld = Vector3.Lerp(cv0, cv1, t);
            // Moves the point half a wall thickness sideways, along the horizontal normal of the
            // new segment, and then restores the original height.
            localToWorld = HomeTypeCore.Utility.MovePointAlongDir(localToWorld, Vector3.Cross(cv0 - cv1, Vector3.up), Database.homeWallThick / 2);
            localToWorld.y = height;

            string currs = HomeTypeCore.Utility.GetToString(position, Database.floatPrecision);
            string lasts = HomeTypeCore.Utility.GetToString(localToWorld, Database.floatPrecision); ;

            rel = param.Replace("position=" + currs, "position=" + lasts);

            this.param = this.param.Replace(param, rel);
        }

        return rel;
    }

    string[] Find(int p0Index, int p1Index)
    {
        // Entries are found by their adhere tag, which names this polygon and the segment's two
        // endpoint indices.
        string pattern = @"adhere=HomeRoot_" + p.id + "@True_wall_inner_" + p0Index + "," + p1Index;

        List<string> rel = new List<string>();

        Match m = Regex.Match(this.param, pattern);

        while (m.Success)
        {
            // Each entry runs from the nearest '(' before the match to the first ')' after it; the
            // slice starts just after the '(' and ends with the ')'.
            int s = this.param.LastIndexOf("(", m.Index);
            int e = this.param.IndexOf(")", m.Index);

            rel.Add(this.param.Substring(s + 1, e - s));

            m = m.NextMatch();
        }


        return rel.ToArray();
    }
}
