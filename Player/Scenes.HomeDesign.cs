// The HomeDesign scene (see Scenes.cs): the floor-plan editor.
using UnityEngine;

public static partial class Scenes
{
    // The pop-up UI camera that NGUICommUIController looks for on the UI_Popup layer.
    static void PopupCamera()
    {
        Part<Camera>(null, "PopupCamera").gameObject.AddComponent<UICamera>();
    }

    static void HomeDesign()
    {
        PopupCamera();
    }
}
