/*
 * Panel with no members of its own beyond PanelController.
 */
using UnityEngine;

public class RoomStyleSelectController : PanelController
{

}
