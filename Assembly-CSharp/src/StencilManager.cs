/*
 * Loads a picture onto the stencil plane and shows or hides it. OnSelectPicture clears the stored
 * position and scale before loading, while OnLoadPicture keeps them, so a non-zero stored position
 * puts the plane back where it was. On success, loading scales the plane from the image size,
 * places it under the design camera, activates it and records the URL in Database; on failure it
 * clears that URL. The FileBrowser members draw a file picker in OnGUI and record the chosen path.
 */
using UnityEngine;

using System.Collections;
using System.IO;
using System.Collections.Generic;

public class StencilManager : MonoBehaviour {
    public GameObject stencil;
    /// <summary>
    /// The same shared material that the plane controller tints and clears.
    /// </summary>
    Material mat;
    Camera camera;


    protected string m_textPath;
    protected FileBrowser m_fileBrowser;

    [SerializeField]
    protected Texture2D m_directoryImage,
    m_fileImage;
	// Use this for initialization
	void Start () {
        mat = stencil.renderer.sharedMaterial;//mat 贴的图片
        // Needs a scene object named CameraDesign with a camera.
        camera = GameObject.Find("CameraDesign").camera;
	}
    void OpenFileBrowser()
    {
        StartCoroutine(LoadBackgroundImage("file:/C:/H.JPG"));
    }

    public void OnSelectPicture(string path)
    {
        Database.stencilScale = Vector3.zero;
        Database.stencilPosition = Vector3.zero;
        // Zeroing stencilPosition makes the load centre the new picture under the camera instead
        // of reusing the old spot.
        StartCoroutine(LoadBackgroundImage(path));
    }

    public void OnLoadPicture(string path)
    {
        StartCoroutine(LoadBackgroundImage(path));
    }

    IEnumerator LoadBackgroundImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex = www.error == null ? www.texture : null;
        if (tex != null)
        {
            mat.mainTexture = tex;
            stencil.transform.localScale = Utility.ScalePicture(tex.width, tex.height, 100);
            //按照宽高比缩放
 
            //平面上面移动相机位置
            stencil.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, stencil.transform.position.z);
            // A stored position of exactly zero counts as none, so a stencil saved at the origin
            // is recentred.
            if (Database.stencilPosition != Vector3.zero)
            {
                stencil.transform.position = Database.stencilPosition;
            }
            StencilImagePlaneController spc = stencil.GetComponent<StencilImagePlaneController>();
            // The plane is activated only after its texture, scale and position are set.
            stencil.SetActive(true);
            // The URL is recorded only on success; the failure branch clears it.
            Database.stencilFileName = url;
            
        }
        else
        {
            Database.stencilFileName = string.Empty;
            Debug.Log(www.error);
        }
    }

    public void OnShowHide(bool value)
    {
        stencil.SetActive(value);
    }
    public void OnShowHide()
    {
        StencilImagePlaneController s = stencil.GetComponent<StencilImagePlaneController>();
        // Toggles only when a picture is loaded; after Delete has cleared the texture, this does
        // nothing.
        if (s.mat != null && s.mat.mainTexture!=null)
        {
            stencil.SetActive(!stencil.activeSelf);
        }
    }

    public bool IsStencilShow()
    {
        return stencil.activeSelf;
    }

     protected void OnGUI()
    {
        if (m_fileBrowser != null)
        {
            // The browser draws itself on each GUI pass while it exists; FileSelectedCallback sets
            // it to null, which closes it.
            m_fileBrowser.OnGUI();
        }
    }

    protected void OnGUIMain()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Text File", GUILayout.Width(100));
        GUILayout.FlexibleSpace();
        GUILayout.Label(m_textPath ?? "none selected");
        if (GUILayout.Button("...", GUILayout.ExpandWidth(false)))
        {
            // Each click creates a new browser, replacing any open one.
            m_fileBrowser = new FileBrowser(
                new Rect(100, 100, 600, 500),
                "Choose Text File",
                FileSelectedCallback
                );
            m_fileBrowser.SelectionPattern = "*.txt";
            m_fileBrowser.DirectoryImage = m_directoryImage;
            m_fileBrowser.FileImage = m_fileImage;
        }
        GUILayout.EndHorizontal();
    }
    protected void FileSelectedCallback(string path)
    {
        m_fileBrowser = null;
        m_textPath = path;
        Debug.Log("path====>" + path);
    }

     void FBBFileSelectedCallback(string path)
    {
    }

     public void LoadBackgroundImage______()
     {
         FileBrowserBase fbb = new FileBrowserBase(
                new Rect(100, 100, 600, 500),
                "Choose Text File",
                FBBFileSelectedCallback
                );
         if (!fbb.ReturnUpLevel())
         {
             Debug.Log("Computer...");
         }
     }

    public void LoadBackgroundImage___()
    {
        m_fileBrowser = new FileBrowser(
              new Rect(100, 100, 600, 500),
              "Choose Text File",
              FileSelectedCallback
              );
        // Lists only .jpg files; the chosen path goes to FileSelectedCallback, which just records
        // it in m_textPath.
        m_fileBrowser.SelectionPattern = "*.jpg";
        m_fileBrowser.DirectoryImage = m_directoryImage;
        m_fileBrowser.FileImage = m_fileImage;
    }
}
