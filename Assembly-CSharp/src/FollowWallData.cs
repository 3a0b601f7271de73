/*
 * Pairs a wall name with the list of strings held in objMd5s.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zip;

public class FollowWallData
{	
	public string wallName;
	public List<string> objMd5s;
}
