/*
 * Plain holder of a Polygon plus vertex lists and lists of vertex lists, with no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class PolygonResult
{
    public Polygon del;
    public List<Vector3> clipvs;
    public List<Vector3> subvs;
    public List<List<Vector3>> subdivides;
    public List<List<Vector3>> clipvsAll;
}
