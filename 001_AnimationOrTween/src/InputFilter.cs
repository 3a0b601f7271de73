using UnityEngine;
using HomeTypeCore;
using XmlData;
using NG = NGUIDefined;

/// <summary>
/// Has no members.
/// </summary>
public class InputFilter {

}
