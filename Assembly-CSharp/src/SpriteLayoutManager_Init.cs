/*
 * Lays out the start-up screens and draws immediate-mode text fields over them. The base class
 * calls Layout for each component; it registers each known screen in compsdic and scales it to the
 * screen. Start turns the positions of marker objects into GUI rectangles. OnGUI draws the
 * register or login fields while that screen is active, reading and writing account, password,
 * sCode and msg. SetProgress stretches the bar on the client-upgrade screen.
 */
using UnityEngine;

public class SpriteLayoutManager_Init : SpriteLayoutManager
{
    public GUISkin skin;
    Rect mCodeRect;
    Rect sCodeRect;

    Rect accountRect;
    Rect passwordRect;
    Rect msgRect;

    Rect accountRect2;
    Rect passwordRect2;
    Rect msgRect2;

    /// <summary>
    /// Set only when UI_ClientUpgrade is laid out, and SetProgress relies on it.
    /// </summary>
    tk2dSprite progress;
    public string sCode = string.Empty;
    public string account = "demouser";
    public string password = "YOUR_PASSWORD";
    public string msg = string.Empty;
    /// <summary>
    /// Horizontal scale of the progress sprite at full length, reached when value is 1.
    /// </summary>
    float progressLength = 263.7f;

    protected override void Layout(Component comp)
    {
        // The current screen size is copied into SpriteLayout before each layout, so scaling
        // follows the resolution.
        SpriteLayout.width = Screen.width;
        Debug.Log(" SpriteLayout.width"+SpriteLayout.width);
        SpriteLayout.height = Screen.height;
        switch (comp.name)
        {
            case "UI_Register":
                // Dictionary.Add throws if the same screen name is laid out twice.
                compsdic.Add(comp.name, comp.gameObject);
                SpriteLayout.Layout(comp.gameObject, AlignMode.ScaleVertical | AlignMode.ScaleHorizontal);
                break;
            case "UI_Login":
                compsdic.Add(comp.name, comp.gameObject);
                SpriteLayout.Layout(comp.gameObject, AlignMode.ScaleVertical | AlignMode.ScaleHorizontal);
                break;
            case "UI_MainUpgrade":
                compsdic.Add(comp.name, comp.gameObject);
                SpriteLayout.Layout(comp.gameObject, AlignMode.ScaleVertical | AlignMode.ScaleHorizontal);
                break;
            case "UI_ClientUpgrade":
                compsdic.Add(comp.name, comp.gameObject);
                SpriteLayout.Layout(comp.gameObject, AlignMode.ScaleVertical | AlignMode.ScaleHorizontal);
                progress = comp.transform.FindChild("Progress").GetComponent<tk2dSprite>();
                break;
            case "UI_Timeout":
                compsdic.Add(comp.name, comp.gameObject);
                SpriteLayout.Layout(comp.gameObject, AlignMode.ScaleVertical | AlignMode.ScaleHorizontal);
                break;
        }
    }

    void Start()
    {

        Debug.Log("????" + account);
        int w = 200;
        int h = 30;
        foreach (Component comp in comps)
        {
            // Each marker name sets one rectangle. Other names are skipped, and a rectangle whose
            // marker is absent keeps zero size.
            switch (comp.name)
            {
                case "Textpos_1":
                    // Markers 1 and 2 get 500-pixel-wide fields and the rest get 300; all are 30
                    // pixels high.
                    this.mCodeRect = GetPos(comp.transform.position, 500, h);
                    break;
                case "Textpos_2":
                    this.sCodeRect = GetPos(comp.transform.position, 500, h);
                    break;
                case "Textpos_3":
                    this.accountRect = GetPos(comp.transform.position, 300, h);
                    break;
                case "Textpos_4":
                    this.passwordRect = GetPos(comp.transform.position, 300, h);
                    break;

                case "Textpos_5":
                    this.accountRect2 = GetPos(comp.transform.position, 300, h);
                    break;
                case "Textpos_6":
                    this.passwordRect2 = GetPos(comp.transform.position, 300, h);
                    break;
                case "Textpos_7":
                    this.msgRect2 = GetPos(comp.transform.position, 300, h);
                    break;

                case "Textpos_8":
                    this.msgRect = GetPos(comp.transform.position, 300, h);
                    break;
            }
        }
    }
    Rect GetPos(Vector3 v, int w, int h)
    {
        Rect r = new Rect(0, 0, w, h);
        r.x = v.x;
        // The position is treated as screen pixels with y counted from the bottom, while GUI
        // counts from the top. So y = 100 on a 768-pixel screen becomes 668.
        r.y = Screen.height - v.y;
        return r;
    }

    void OnGUI()
    {
        GUI.skin = skin;
        GUIStyle lableStyle = skin.GetStyle("Label");
        // Indexing compsdic throws unless both UI_Register and UI_Login were laid out.
        if (compsdic["UI_Register"].activeSelf)
        {
            // The mCode value is drawn in a text field whose return value is discarded, so edits
            // to it do not persist.
            GUI.TextField(mCodeRect, Database.userInfo.mCode, lableStyle);
            sCode = GUI.TextArea(sCodeRect, sCode, lableStyle);
            account = GUI.TextField(accountRect, account, lableStyle);
            password = GUI.PasswordField(passwordRect, password, '*', lableStyle);
            GUI.Label(msgRect, msg, lableStyle);
        }
       

        // Both screens share account, password and msg, so a value typed on one screen appears on
        // the other.
        if (compsdic["UI_Login"].activeSelf)
        {
            account = GUI.TextField(accountRect2, account, lableStyle);
            password = GUI.PasswordField(passwordRect2, password, '*', lableStyle);
            GUI.Label(msgRect2, msg, lableStyle);
        }

    }

    public  void SetProgress(float value)
    {
        // A value of 0.5 gives an x scale of about 131.85; ForceBuild makes the sprite rebuild
        // with the new scale.
        float sl = this.progressLength * value;
        this.progress.scale = new Vector3(sl, 1, 1);
        this.progress.ForceBuild();
    }

}
