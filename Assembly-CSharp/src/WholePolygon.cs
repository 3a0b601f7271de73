/*
 * Groups one outline point list with a list of hole point lists.
 */
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

public class WholePolygon
{
    public List<Vector3> profile;
    public List<List<Vector3>> holes;
}
