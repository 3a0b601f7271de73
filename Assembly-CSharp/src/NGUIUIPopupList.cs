/*
 * Subclasses UIPopupList unchanged, registered under its own NGUI component menu entry.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Other/Popup List")]
public class NGUIUIPopupList : UIPopupList
{
}
