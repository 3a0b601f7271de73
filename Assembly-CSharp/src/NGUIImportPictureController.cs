using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIImportPictureController : MonoBehaviour
{
	public UITexture previewTexture;
	public GameObject listContainer;
	public UIScrollBar bar;
	public UIScrollView scrollView;
	private FileBrowserBase filebase;
	private string temPath;
	/// <summary>
	/// One entry per grid item: icon indexes iconFiles (0 drive, 1 directory, 2 file) and path is
	/// the label text, a name inside the current directory or a drive.
	/// </summary>
	private class FileItemInfo
	{
		public int icon;
		public string path;
	}
	private string iconPrefab = "Icon_Directory";
	private string[] iconFiles = new string[]{
		"文件浏览_硬盘",
		"文件浏览_目录",
		"文件浏览_文件"
	};
	public string fileinfo;
	public string currentPreivew;
	public string selectFilePath;

	private NGUICommUIController commController;
	private List<FileItemInfo> infos;
	
	void Awake ()
	{
		commController = FindObjectOfType(typeof(NGUICommUIController))as NGUICommUIController;
		filebase = new FileBrowserBase(this.fileSelectedCallback); 
		filebase.Pattern = "*.jpg|*.png";
		// The extension is appended later, so every preview of the same type overwrites one copy,
		// such as tem.png.
		temPath = Application.dataPath+"/tem";
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void fileSelectedCallback (string path)
	{
		
	}

	void OnEnable ()
	{
		Debug.Log ("OK");
		CreateFileBrowser (filebase.Directories, filebase.Files);
	}
	
	void OnDisable ()
	{
		Debug.Log ("Dis");
		
		previewTexture.mainTexture = null;

		ClearFileBrowser ();
		
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
	
	private void ClearFileBrowser ()
	{
		//clear
		int count = listContainer.transform.childCount;
		// DestroyImmediate removes a child at once and the next one shifts down, so child 0 is
		// taken count times.
		for (int i = 0; i < count; i++) {
			DestroyImmediate (listContainer.transform.GetChild (0).gameObject);
		}
	}
	
	private void CreateFileBrowser (string[] directories, string[] files)
	{
		currentPreivew = string.Empty;
		SetTexture (null);
		infos = new List<FileItemInfo> ();
		if (listContainer != null) {
			// If either array is null, the drives are listed instead, under the root title.
			if (directories != null && files != null) {
				// Files are numbered after the directories so that names stay unique indices into
				// infos: 3 directories and 2 files give 0 to 2, then 3 and 4.
				int indexOffset = CreateFileBorwserIcon (directories, 1, 0);
				CreateFileBorwserIcon (files, 2, indexOffset);
				commController.popTitle = "导入户型图片 " + filebase.CurrentDirectory;
			} else {
				CreateFileBorwserIcon (filebase.Drives, 0, 0);
				commController.popTitle = "导入户型图片 我的电脑";
			}
			
			listContainer.GetComponent<UIGrid> ().Reposition ();
			bar.value = 0;
			bar.ForceUpdate ();
			scrollView.UpdatePosition ();
			scrollView.UpdateScrollbars (true);
		}
	}
	
	/// <summary>
	/// Adds one prefab per entry, names it by its running index and appends to infos in the same
	/// order, so name and list position match; returns the count as the next offset.
	/// </summary>
	private int CreateFileBorwserIcon (string[] contents, int icon, int indexOffset)
	{
		int i = 0;
		foreach (string item in contents) {
			GameObject go = NGUITools.AddChild (listContainer, Resources.Load (iconPrefab)as GameObject);
			go.name = (i + indexOffset).ToString ();
			UILabel lb = go.GetComponentInChildren (typeof(UILabel))as UILabel;
			lb.text = item;
			UISprite sp = go.GetComponentInChildren (typeof(UISprite))as UISprite;
			sp.spriteName = iconFiles [icon];
			UIEventListener uiel = go.GetComponent (typeof(UIEventListener))as UIEventListener;
			uiel.onDoubleClick += OnBorwserItemDoubleClick;
			uiel.onClick += OnBorwserItemClick;
			FileItemInfo info = new FileItemInfo ();
			info.icon = icon;
			info.path = item;
			infos.Add (info);
			i++;
		}
		return i;
	}
	
	/// <summary>
	/// Null clears the preview and fileinfo; a texture is scaled by Utility.ScalePicture and
	/// described as width x height, such as "1024x768".
	/// </summary>
	private void SetTexture (Texture2D tex)
	{
		previewTexture.mainTexture = tex;
		if (tex != null) {
			previewTexture.transform.localScale = Utility.ScalePicture (tex.width, tex.height, 1.8f, 2.0f);
			fileinfo = tex.width + "x" + tex.height;
		} else {
			fileinfo = string.Empty;
		}
		Resources.UnloadUnusedAssets ();
	}
	
	private void OnBorwserItemDoubleClick (GameObject obj)
	{
		Debug.Log (obj);
		// The name is the index that CreateFileBorwserIcon gave the item.
		int index = int.Parse (obj.name);
		FileItemInfo curInfo = infos [index];
		if (curInfo.icon == 2) {
			currentPreivew = GetTargetPath (System.IO.Path.Combine (filebase.CurrentDirectory, curInfo.path));
			OnSelectPicture ();
		} else {
			// An empty current directory means a drive is being opened, so its name is used alone;
			// otherwise a backslash separator is added, unless the directory's last backslash is
			// its first character. Doubled backslashes are then collapsed, so "C:\" plus "\" plus
			// "Data" becomes "C:\Data".
			string curDirectory;
			if (filebase.CurrentDirectory == string.Empty) {
				curDirectory = string.Empty;
			} else if (filebase.CurrentDirectory.LastIndexOf ("\\") == 0) {
				curDirectory = filebase.CurrentDirectory;
			} else {
				curDirectory = filebase.CurrentDirectory + "\\";
			}
			string curpath = curDirectory + curInfo.path;
			curpath = curpath.Replace ("\\\\", "\\");
			Debug.Log (curpath);
			filebase.IntoDirectory (curpath);
			
			ClearFileBrowser ();
			CreateFileBrowser (filebase.Directories, filebase.Files);
		}
	}
	
	/// <summary>
	/// The old preview and selection are cleared before loading, so a failed load leaves nothing
	/// selected; only files (icon 2) load.
	/// </summary>
	private void OnBorwserItemClick (GameObject obj)
	{
		Debug.Log (obj);
		int index = int.Parse (obj.name);
		FileItemInfo curInfo = infos [index];		
		SetTexture (null);
		currentPreivew = string.Empty;
		selectFilePath = string.Empty;
		if (curInfo.icon == 2) {
			string curpath = System.IO.Path.Combine (filebase.CurrentDirectory, curInfo.path);
			StartCoroutine (LoadPreviewPicture (curpath));
		}
	}
	
	/// <summary>
	/// An empty URL means the copy failed and nothing is loaded. currentPreivew is set only after a
	/// texture decodes, although selectFilePath was already set by the copy.
	/// </summary>
	private IEnumerator LoadPreviewPicture (string path)
	{
		string url = GetTargetPath (path);
		if (!string.IsNullOrEmpty (url)) {
			WWW www = new WWW (url);
			yield return www;
			Texture2D tex = www.error == null ? www.texture : null;
			if (tex != null) {
				SetTexture (tex);
				currentPreivew = url;
			} else {
				Debug.Log (www.error);
			}
		}
	}
	
	public void OnReturnDirectories ()
	{
		selectFilePath = string.Empty;
		if (filebase.ReturnDirectory ()) {
			ClearFileBrowser ();
			CreateFileBrowser (filebase.Directories, filebase.Files);
		}
	}

	/// <summary>
	/// Does nothing without a StencilManager or a loaded preview; otherwise passes the URL on,
	/// closes the window, shows the stencil and hides the design grid.
	/// </summary>
	public void OnSelectPicture ()
	{
		StencilManager sm = FindObjectOfType (typeof(StencilManager))as StencilManager;
		if (sm != null && currentPreivew != string.Empty) {
			sm.OnSelectPicture (currentPreivew);
			commController.OnCloseWindow ();
			sm.OnShowHide (true);
			CameraDesignController cc = FindObjectOfType (typeof(CameraDesignController))as CameraDesignController;
			if (cc != null) {
				cc.showGrid = false;
			}
		}
	}
	
	private string GetTargetPath (string path)
	{
		try {
			System.IO.FileInfo fileinfo = new System.IO.FileInfo (path);
			string targetPath = temPath + ((System.IO.FileSystemInfo)fileinfo).Extension;
			System.IO.File.Copy (path, targetPath, true);
			selectFilePath = path;
			return "file://" + targetPath.Replace ("\\", "/");
		} catch {
			return string.Empty;
		}
	}
}
