// Per-model data stored in a bundle as the "conchData" asset: the sub-objects and, index for index, their lightmap and bounds data.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ConchData : ScriptableObject
{
    public List<string> subs;
    public List<int> lightmapIndex;
    public List<Vector3> boundsMin;
    public List<Vector3> boundsMax;
    public List<Vector4> tilingOffsets;
    // Each sub-object's lightmap UVs as text: "u,v;u,v;...".
    public List<string> uv2;

    public Vector2[] ParseUVs(string s)
    {
        string[] f = s.Split(new char[] { ',', ';', ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        Vector2[] uvs = new Vector2[f.Length / 2];
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(float.Parse(f[2 * i], CultureInfo.InvariantCulture), float.Parse(f[2 * i + 1], CultureInfo.InvariantCulture));
        }
        return uvs;
    }
}
