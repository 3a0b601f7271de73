/*
 * Declares an empty data type with only a parameterless constructor.
 */
using UnityEngine;
using HomeTypeCore;

public class WallData
{
    public WallData()
    {

    }
}
