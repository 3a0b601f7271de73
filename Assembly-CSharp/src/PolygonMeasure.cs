/*
 * Declares PolygonMeasure, a class with no state and an empty constructor.
 */
using UnityEngine;

public class PolygonMeasure
{

    public PolygonMeasure()
    {

    }
}
