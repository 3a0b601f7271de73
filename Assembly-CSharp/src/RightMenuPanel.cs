/*
 * Panel with no members of its own beyond PanelController.
 */
using UnityEngine;
using HomeTypeCore;

public class RightMenuPanel : PanelController
{
}
