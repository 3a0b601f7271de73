/*
 * Toggles the open background and shows the popup file list in Exist or Myself mode. Because OnPop
 * toggles, calling OnExist or OnMyself while the background is visible hides it.
 */
using UnityEngine;

public class UpPanelController : MonoBehaviour
{
    public GameObject openBackground;
    public GameObject popWindows;
    public FileListController filelistController;


    void OnPop()
    {
        openBackground.SetActive(!openBackground.activeSelf);
    }
    void OnCloseWindow()
    {   
        popWindows.SetActive(false);
    }

    void OnExist()
    {
        OnPop();
        popWindows.SetActive(true);
        filelistController.SetType(OpenFileType.Exist);
    }

    void OnMyself()
    {
        OnPop();
        popWindows.SetActive(true);
        filelistController.SetType(OpenFileType.Myself);
    }
}
