/*
 * Sets branding sprite names in Database and applies them to NGUI sprites. SetMellevia also turns
 * off the upgrade check. Each static Change method passes one of those names to Change, which sets
 * the sprite name and resizes the widget to fit.
 */
using UnityEngine;

public class NGUISeparationCustomer : MonoBehaviour
{

    public NGUISeparationCustomer()
    {
    }

    void Awake()
    {
    }

    /// <summary>
    /// Only assigns the Database names; the static Change methods must run afterwards for any
    /// sprite to show them.
    /// </summary>
    void SetMellevia()
    {
        Database.isCheckUpgrade = false;

        Database.logo = "2Dlogo_mellevia";
        Database.aboutLogo = "大Logo_mellevia";

        Database.loginBg = "登录_mellevia";
        Database.registerBg = "注册_mellevia";

        Database.quitAppBg = "谢谢使用_mellevia";
        Database.timeout = "连接超时_mellevia";

        Database.exitButton = "立刻退出_mellevia";
    }

    public static void ChangeLogo(GameObject obj)
    {
        Change(obj, Database.logo);
    }

    public static void ChangeAboutLogo(GameObject obj)
    {

        Change(obj, Database.aboutLogo);
    }

    public static void ChangeLoginBg(GameObject obj)
    {
        Change(obj, Database.loginBg);
    }

    public static void ChangeRegisterBg(GameObject obj)
    {
        Change(obj, Database.registerBg);
    }

    public static void ChangeQuitAppBg(GameObject obj)
    {
        Change(obj, Database.quitAppBg);
    }

    public static void ChangeTimeoutBg(GameObject obj)
    {
        Change(obj, Database.timeout);
    }

    public static void ChangeExitButtonBg(GameObject obj)
    {
        Change(obj, Database.exitButton);
    }

    /// <summary>
    /// Does nothing when the object is null, has no UISprite, or the name is null or empty.
    /// UISprite is an NGUI widget, and MakePixelPerfect sizes the widget to the new sprite's native
    /// pixels.
    /// </summary>
    static void Change(GameObject obj, string img)
    {
        UISprite u = null;
        if (obj != null)
        {
            u = obj.GetComponent<UISprite>();
        }

        if (!string.IsNullOrEmpty(img) && u != null)
        {
            u.spriteName = img;
            UIWidget w = u.GetComponent<UIWidget>();
            w.MakePixelPerfect();
        }
    }
}
