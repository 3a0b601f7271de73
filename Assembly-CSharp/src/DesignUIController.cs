/*
 * Handles input for the design screen's tk2d UI. OnScale sets the ruler sprite's width, the three
 * button handlers each show one of the home, window and door list sprites and hide the other two,
 * and OnYes hides the message object.
 */
using UnityEngine;
using HomeTypeCore;

public class DesignUIController : MonoBehaviour
{
    /// <summary>
    /// 刻度尺
    /// </summary>
    public tk2dSlicedSprite metreRule;
    public tk2dSprite drawLineCursor;

    public tk2dSprite homeList;
    public tk2dSprite windowList;
    public tk2dSprite doorList;

    public GameObject messageObj;

    /// <summary>
    /// 缩放改变刻度尺
    /// </summary>
    /// <param name="obj"></param>
    private void OnScale(object obj)
    {
        Debug.Log("#####################" + obj);
        // Vector2 is a struct, so the copy is edited and then assigned back to take effect.
        Vector2 vect = metreRule.dimensions;
        // The argument must be a boxed float; a boxed int or double throws InvalidCastException
        // when unboxed.
        vect.x = (float)obj;
        metreRule.dimensions = vect;
    }

    private void OnHomeTypeButton()
    {
        homeList.gameObject.SetActive(true);
        windowList.gameObject.SetActive(false);
        doorList.gameObject.SetActive(false);
    }

    private void OnWindowButton()
    {
        homeList.gameObject.SetActive(false);
        windowList.gameObject.SetActive(true);
        doorList.gameObject.SetActive(false);
    }

    private void OnDoorButton()
    {
        homeList.gameObject.SetActive(false);
        windowList.gameObject.SetActive(false);
        doorList.gameObject.SetActive(true);
    }

    private void OnYes()
    {
        messageObj.SetActive(false);
    }

    private void OnGUI()
    {
    }
}
