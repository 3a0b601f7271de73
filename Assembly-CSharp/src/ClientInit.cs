/*
 * Drives the client's startup in a Unity scene. It first launches a helper program that writes a
 * machine identifier to a data file, polls until that file appears, and then derives a machine
 * code and checks the stored license code against it. It can then ask the server for a newer
 * updater (type 2) and after that a newer main client (type 1), each answer arriving through a
 * named callback run by JSonManager, before it switches to the login or register screen. Assigning
 * CurrentState both stores the State and shows the matching panel, while writing the state field
 * directly changes only which branch the handlers take. After a successful login or registration
 * it fills Database.userInfo, confirms the remote config file can be fetched, and loads the Config
 * scene.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Ionic.Zip;
using System.Diagnostics;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using HomeTypeCore;
using AutoUpdate;
using UnityEngine;
using Debug = UnityEngine.Debug;
/// <summary>
/// 启动客户端进行检查
/// <para>判断顺序如下：</para>
/// <para>1、检查辅助升级程序是否有更新【如果有，提示更新】</para>
/// <para>2、检查客户端是否有更新【如果有，提示更新】</para>
/// <para>3、客户端注册验证，未注册进入注册界面，已注册进入登陆界面</para>
/// <para>4、注册或登陆成功后进入配置场景</para>
/// </summary>
public class ClientInit : MonoBehaviour
{
	/// <summary>
	/// ChangeState looks for a child of the UIRoot whose name is the enum name. A value with no
	/// such child, such as Empty or Connecting, shows the loading message instead of a panel.
	/// </summary>
	enum State
	{
		Empty,
		Update,
		Login,
		Connecting,
		Register,
		Upgrader,
		UpgraderIsRuning,
		Timeout
	}

	public GameObject loginBg, registerBg, timeoutBg, exitButtonBg;
	public GameObject nguiObject;

	public SpriteLayoutManager_Init slm;
	/// <summary>
	/// Base address for the JSON endpoint and for the config and cubemap paths. Its text also
	/// decides which of the two path layouts Awake__ uses.
	/// </summary>
	public static string host = "http://www.sample-diy.example";
	
	public string errorMessage;
	public NGUILoadingController loading;
	public UISprite progress;
	
	public string msg = string.Empty;
	private string info = string.Empty;
	private string info2 = string.Empty;
	private string info3 = string.Empty;
	private string updateResult = string.Empty;
	private string updateParams = "-urlhttp:// -time2014";
	
	private JSonManager jsonManager;
	private string jsonURL;
	
	private bool showLogin = false;
	public string account;
	public bool rememberMe;
	private string password;
	private string updateEXEURL;
	private string updateRAR;
	private string updateTIME, updateTime = string.Empty;
	
	private string localPath;

	/// <summary>
	/// Holds only a file name here. Awake prefixes it with the folder above the data folder, so
	/// from then on it is a full path, and the same is true of exe.
	/// </summary>
	private string dat = "localInfo.dat";
	private string exe = "systemInfo.exe";
	private string sysid = string.Empty;
	
	public string m_Code;
	/// <summary>
	/// Awake__ replaces this with the value saved under the "s_Code" PlayerPrefs key, which is an
	/// empty string when nothing was saved.
	/// </summary>
	private string s_Code = "LICENSE_CODE_PLACEHOLDER";
	private bool isRegister;
	
	private string upgrader_Version = string.Empty;
	private string main_Version = string.Empty;
	private Resolution[] res;
	
	private State state;
	private AutoUpdate.StartupInfo si;
	private VersionInfo upgraderInfo;
	private VersionInfo mainInfo;
	private string upgraderMsg = string.Empty;
	private WWW www;
	private RegisterClass rc;
	
	/// <summary>
	/// The setter stores the value and refreshes the visible panel at once. The callbacks,
	/// OnRegister and OnLogin often write the state field instead, which changes the logic but
	/// leaves the panel as it is.
	/// </summary>
	private State CurrentState
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
			ChangeState(value);
		}
	}
	
	private UIRoot root;
	private List<GameObject> uis;
	
	/// <summary>
	/// Collects every direct child of the first UIRoot that has no Camera component; these are the
	/// panels ChangeState toggles. With no UIRoot the list stays empty, and ChangeState then does
	/// nothing.
	/// </summary>
	private void FindUIs() 
	{
		uis = new List<GameObject>();
		root = UIRoot.list.Count>0 ? UIRoot.list[0] : null;
		if(root != null)
		{
			foreach(Transform t in root.transform)
			{
				if(t.camera == null)
				{
					uis.Add(t.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Full width of the progress bar in pixels. Update scales download progress onto it, so a
	/// progress of 0.5 gives a width of 264.
	/// </summary>
	float totalLength = 528;
	
	/// <summary>
	/// The paths are made absolute before CallSystemInfo runs, because both the delete check and
	/// the helper launch use them.
	/// </summary>
	private void Awake()
	{
		localPath = Application.dataPath + "/../";
		dat = localPath + dat;
		exe = localPath + exe;
		
		CallSystemInfo();
	}
	
	private void CallSystemInfo()
	{
		try
		{
			// Deleting the old data file first makes CheckDatFile wait for a file written by this
			// run of the helper.
			if(File.Exists(dat))
			{
				File.Delete(dat);
			}
			
			Process self = new Process();
			self.StartInfo.FileName = exe;
            self.Start();

			// If deleting the file or starting the helper throws, the catch below ends the call
			// before this line, and no later startup step runs.
			StartCoroutine("CheckDatFile");
		}
		catch
		{
			
		}
	}
	
	/// <summary>
	/// Waits one second, then checks once per frame until the data file exists, then waits one more
	/// second before reading it. The file is deleted after it is read. Awake__ runs only when the
	/// trimmed text is not empty; an empty file or a read error leaves the scene at its first
	/// screen.
	/// </summary>
	private IEnumerator CheckDatFile()
	{
		yield return new WaitForSeconds(1);

		while(!File.Exists(dat))
		{
			// A yielded value that is not a YieldInstruction resumes the coroutine on the next
			// frame, so this loop has no timeout.
			yield return File.Exists(dat);
		}
		
		yield return new WaitForSeconds(1);

		try
		{
			sysid = File.ReadAllText(dat).Trim();
			
			Debug.Log("OK" + sysid);
			
			if(File.Exists(dat))
			{
				File.Delete(dat);
			}
			
			if(!string.IsNullOrEmpty(sysid))
			{
				Awake__();
			}
		}
		catch
		{
			
		}
	}
	
	/// <summary>
	/// Reached only from CheckDatFile with a non-empty sysid. FindUIs must run before the first
	/// CurrentState assignment, because ChangeState reads uis.
	/// </summary>
	private void Awake__()
	{
		FindUIs();
		
		NGUITools.SetActive(progress.gameObject, false);
		Database.userInfo = new HomeTypeCore.UserInfo();
		
		CurrentState = State.Empty;
		// The account is overwritten a few lines down by the saved PlayerPrefs value, which is
		// empty when none was saved. The password keeps this value until OnLogin or OnRegister
		// sets it.
		account = "demo_user";
		password = "PASSWORD_PLACEHOLDER";
		
		CurrentState = State.Empty;
		rc = new RegisterClass();
		s_Code = PlayerPrefs.GetString ("s_Code");
		// RegisterClass derives the machine code from sysid. The saved license counts as
		// registered only if RegistIt accepts it for that code; otherwise it is wiped from memory
		// and from PlayerPrefs, so the register screen starts empty.
		m_Code = rc.CreateMachineCode(sysid);
		isRegister = rc.RegistIt(m_Code, s_Code);

		Database.userInfo.mCode = m_Code;

		if(isRegister)
		{
			Database.userInfo.sCode = s_Code;
		}
		else 
		{
			s_Code = string.Empty;
			PlayerPrefs.DeleteKey("s_Code");
		}

		//读取PlayerPrefs配置的username
		account = PlayerPrefs.GetString ("Account");
		// A saved account name pre-ticks remember me.
		if (!string.IsNullOrEmpty(account))
		{
			rememberMe = true;
		}

		try
		{
			// ReturnPath points at the updater executable. Its version and the main executable's
			// version are kept for the comparisons with the server's versions.
			si = new AutoUpdate.StartupInfo();
			si.ReturnPath = Application.dataPath + "/../Update/Update.exe";
			upgrader_Version = GetVersion (Application.dataPath + "/../Update/Update.exe");
			main_Version = GetVersion (Application.dataPath + "/../diy.exe");
			Database.version_main = main_Version;
			Database.version_help = upgrader_Version;
            
			// Application.Quit only requests the quit and does not return, so the rest of this
			// method still runs in the current frame.
			if (AutoUpdate.Core.IsRunning()) 
			{
				Application.Quit();
			}
			
			if (AutoUpdate.Core.IsRunning(si.ReturnPath)) 
			{
				Application.Quit();
			}

			jsonURL = host + "/diy3d/json.html";
			jsonManager = GetComponent<JSonManager>();
			
			//可更改路径
			if(host.IndexOf("other-diy") >= 0 || host.IndexOf("sample-diy") >= 0 || host.IndexOf("192.168.1.5") >= 0)
			{
				Config.configPath = host + "/upload/unity3d/Browser/config_Client.xml";
				Config.cubemapPath = host + "/upload/unity3d/Browser/GrayCloudyDaySkybox.u43.unity3d";
			}
			else
			{
				Config.configPath = host + "/core/upload/unity3d/Browser/config_Client.xml";
				Config.cubemapPath = host + "/core/upload/unity3d/Browser/GrayCloudyDaySkybox.u43.unity3d";
			}

			Database.sqlite = new SQLiteManager(si.selfDir.Parent + "\\" + Database.sqlDatabase, Database.sqlTables);
			
			
			// With upgrade checks on and no startup arguments, the updater query is sent first.
			// When arguments are present, only update=succeed goes on to the login or register
			// decision; any other set of arguments quits.
			if(Database.isCheckUpgrade)
			{
				Debug.Log("????" + si.ArgsList);
                if (si.ArgsList == null)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("tradeId", "diy3d_queryClientVersion");
                    //1是核心，2是辅助升级
                    form.AddField("type", "2");

                    StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_QueryClientVersion_Upgrade"));
                }
                else
                {
                    if (si.ArgsList.ContainsKey("update") && si.ArgsList["update"] == "succeed")
                    {
                        IsRegisterOrLogin();
                    }
                    else//如果不是由更新程序调用，终止程序
                    {
                        Application.Quit();
                    }
                }
			}
			else
			{
				IsRegisterOrLogin();
			}
		
		}
		catch
		{
			// Any exception during this setup, including one from the version reads or the SQLite
			// setup, marks info3 and requests a quit.
			info3 = "Error!!";
			Application.Quit();
		}
    }

    /// <summary>
    /// Returns the first 11 characters of the file's ProductVersion. A missing file, a missing
    /// version or one shorter than 11 characters throws inside the try; the error text goes to info
    /// and an empty string is returned. The callbacks compare versions as text, so an empty local
    /// version sorts below any server version and that version counts as newer.
    /// </summary>
    public string GetVersion(string path)
    {
        string newv = string.Empty;

        try
        {
            //创建一个组件引用，指定版本信息位置 
            FileInfo fileInfo = new FileInfo(path);
            //创建文件系统信息对象   
            FileVersionInfo myFileVersion = FileVersionInfo.GetVersionInfo(fileInfo.FullName);
            //获取一个文件的版本信息 
            newv = myFileVersion.ProductVersion.Substring(0, 11);
        }
        catch (Exception e)
        {
            info += e.ToString();
        }

        return newv;
    }
	
	/// <summary>
	/// Runs before CheckDatFile has finished its first one-second wait, so it only swaps background
	/// art and relies on nothing from the startup chain.
	/// </summary>
	private void Start()
	{
		NGUISeparationCustomer.ChangeLoginBg(loginBg);
		NGUISeparationCustomer.ChangeRegisterBg(registerBg);
		NGUISeparationCustomer.ChangeTimeoutBg(timeoutBg);
		NGUISeparationCustomer.ChangeExitButtonBg(exitButtonBg);
	}
	
	/// <summary>
	/// Called by name once the updater query finishes. A successful answer with a qualifying newer
	/// updater shows the Upgrader panel. "No upgrade data" or an offer that does not qualify goes
	/// on to the main-client query. Null data or any other code shows Timeout with the manager's
	/// error text. A parse exception only fills info and leaves the panel as it was.
	/// </summary>
	private void OnCallback_QueryClientVersion_Upgrade()
	{
		Debug.Log(jsonManager.rawString);
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			try
			{
				upgraderInfo = JSonManager.ParseUpgradeInfo(jsonManager.jsonData);
				//此处判断为暂时，因为不支持下载本文件（更新程序在下载时占用本进程）
				if(upgraderInfo.updFlag == "1" && 
					!string.IsNullOrEmpty(upgraderInfo.version) &&
					!string.IsNullOrEmpty(upgraderInfo.md5) &&
					!string.IsNullOrEmpty(upgraderInfo.url) &&
					string.Compare(upgraderInfo.version, upgrader_Version) > 0)
				{
					// Type "2" marks the updater package. LoadUpgrade uses it in the zip file name
					// and the backup folder name.
					upgraderInfo.type = "2";
					CurrentState = State.Upgrader;
					upgraderMsg = "系统需要更新数据，单击确定开始......";
				}
				else
				{
					IsClientUpdate();
				}
			}
			catch(Exception e)
			{
				info = e.ToString();
			}
		}
        else if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_noUpgradeData)
        {
            IsClientUpdate();
        }
		else
		{
			UnityEngine.Debug.Log ("No Network!");
			errorMessage = jsonManager.errorMessage;
			CurrentState = State.Timeout;
		}
	}
	
	/// <summary>
	/// Downloads the updater package and rejects it unless its MD5 matches the server's value. It
	/// saves the package as a zip in the updater folder and extracts it into Temps. Only if
	/// si.Check accepts the extracted executable and data folder does it back up the current ones
	/// and copy the new ones in. Any failure goes to info and stops the flow there. An HTTP error
	/// instead sets upgraderMsg.
	/// </summary>
	private IEnumerator LoadUpgrade(string url)
	{
		loading.OnChange(1, " ");

		NGUITools.SetActive(progress.gameObject, true);
		www = new WWW(url);
		yield return www;
       
		if (www.error == null) 
		{
			try
			{
				//检查MD5
				if(HomeTypeCore.Utility.MD5Encrypt(www.bytes) != upgraderInfo.md5)
				{
					// Throwing jumps to the catch, so a package whose hash does not match is never
					// written to disk.
					throw new Exception();
				}

				string DIY = si.SetDirectory(AutoUpdate.DirPos.Parent, string.Empty);
				string UPDATE = si.SetDirectory(AutoUpdate.DirPos.Return, string.Empty);
				string TEMPS = si.SetDirectory(AutoUpdate.DirPos.Return, "Temps");
				// The folder name joins type and updTime; for example, type "2" and updTime "0101"
				// give History/2_0101BAK under the updater folder. The same path is also written
				// into info.
				string BACKUP = info = si.SetDirectory(AutoUpdate.DirPos.Return, "History/" + upgraderInfo.type + "_" + upgraderInfo.updTime + "BAK");

				// Clearing both folders first keeps files from an earlier package out of this
				// backup and extraction.
				si.ClearDirectory(BACKUP);
				si.ClearDirectory(TEMPS);
				
				string saveFile = UPDATE + @"\" + upgraderInfo.type + "_" + upgraderInfo.updTime + ".zip";

				FileStream fs = new FileStream(saveFile, FileMode.Create, FileAccess.Write);
				fs.Write(www.bytes, 0, www.bytes.Length);
				fs.Flush();
				fs.Close();
				//下载成功之后
				using (ZipFile zip = new ZipFile(saveFile))
				{
					zip.Password = AutoUpdate.Core.zipPassword;
					zip.ExtractAll(TEMPS, ExtractExistingFileAction.OverwriteSilently);
				}
				// This local exe hides the field of the same name. It is a relative name appended
				// to each folder, not the helper's path.
				string exe = @"\Update.exe";
				string data = @"\Update_Data";

				//检查一下本次更新的文件是否可用
				if(si.Check(TEMPS + exe, TEMPS + data))
				{
					//备份当前目录，只备份当前子目录
					si.BackupDirectory(UPDATE + data, BACKUP + data);
					si.BackupFile(UPDATE + exe, BACKUP + exe);
					
					//拷贝临时文件夹内容到当前目录
					si.BackupDirectory(TEMPS + data, UPDATE + data);
					si.BackupFile(TEMPS + exe, UPDATE + exe);
					
					// Only Database.version_help is updated; upgrader_Version keeps the old value
					// for the rest of this run.
					Database.version_help = upgraderInfo.version;
				}
				else
				{
					throw new Exception();
				}
				
				// Reached only after a successful install. A failed check or copy throws to the
				// catch, and the main-client query is not sent.
				IsClientUpdate();
			}
			catch(Exception e)
			{
				info = e.ToString();
				UnityEngine.Debug.Log("Error!" + e.ToString());
			}
		}
        else
		{
			upgraderMsg = "URL 连接错误！";
			UnityEngine.Debug.Log("Error!");
		}

		// Runs whether or not the download succeeded, so the progress bar is always hidden again.
		loading.OnChange(1, string.Empty);
		NGUITools.SetActive(progress.gameObject, false);
		www = null;
    }
	
	/// <summary>
	/// Sends the same query as the updater check but with type "1", and routes the answer to
	/// OnCallback_QueryClientVersion.
	/// </summary>
	private void IsClientUpdate()
	{
		WWWForm form = new WWWForm();
		form.AddField("tradeId", "diy3d_queryClientVersion");
		//1是核心，2是辅助升级
		form.AddField("type", "1");
		
		StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_QueryClientVersion"));
	}
	
	/// <summary>
	/// Follows the same rules as the updater callback, but for the main executable. A qualifying
	/// newer version shows the Update panel, where OnMianUpdate hands off to the updater; otherwise
	/// the flow goes to login or register. info3 collects the received fields as debug text.
	/// </summary>
	private void OnCallback_QueryClientVersion()
	{
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			try
			{
				mainInfo = JSonManager.ParseUpgradeInfo(jsonManager.jsonData);

				info3 = string.Empty;
				info3 += "mainInfo.updFlag=" + mainInfo.updFlag + System.Environment.NewLine;
				info3 += "(mainInfo.version=" + mainInfo.version + System.Environment.NewLine;
				info3 += "mainInfo.md5=" + mainInfo.md5 + System.Environment.NewLine;
				info3 += "mainInfo.url=" + mainInfo.url + System.Environment.NewLine;
				info3 += "mainInfo.version=" + mainInfo.version + System.Environment.NewLine;
				info3 += "main_Version=" + main_Version + System.Environment.NewLine;
		
				//此处判断为暂时，因为不支持下载本文件（更新程序在下载时占用本进程）
				if(mainInfo.updFlag == "1" && 
					!string.IsNullOrEmpty(mainInfo.version) &&
					!string.IsNullOrEmpty(mainInfo.md5) &&
					!string.IsNullOrEmpty(mainInfo.url) &&
					string.Compare(mainInfo.version, main_Version) > 0)
				{
					mainInfo.type = "1";
					Debug.Log(mainInfo.CreateParam());
					CurrentState = State.Update;
				}
				else
				{
					IsRegisterOrLogin();
				}
			}
			catch(Exception e)
			{
				info = e.ToString();
			}
		}
        else if (jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_noUpgradeData)
        {
            IsRegisterOrLogin();
        }
		else
		{
			errorMessage = jsonManager.errorMessage;
			CurrentState = State.Timeout;
		}
	}
	
	private void IsRegisterOrLogin()
	{
		info3 = "IsRegisterOrLogin:" + isRegister.ToString();
		
		if(isRegister)
		{
			CurrentState = State.Login;
		}
		else
		{
			CurrentState = State.Register;
		}

		//为Register和Login能够显示，要延迟状态变更
		StartCoroutine(DelayChangeState());
	}
	
	private IEnumerator DelayChangeState()
	{
		yield return new WaitForEndOfFrame();
		ChangeState(CurrentState);
	}
	
	/// <summary>
	/// On success, the license must also pass HomeTypeCore.Core.ActivationPlayer for this sysid
	/// before the user info is filled. Convert.ToDateTime throws on date text it cannot parse. If
	/// activation is refused, the codes are only logged. A server error message sets state back to
	/// Login so OnLogin accepts another try. With no data, ChangeState shows Timeout while state
	/// keeps its earlier value.
	/// </summary>
	private void OnCallback_Login()
	{
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			if(HomeTypeCore.Core.ActivationPlayer(s_Code, sysid))
			{
				Database.userInfo.userName = account;
				Database.userInfo.passworld = password;
				Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();
				Database.userInfo.isLogin = true;
				Database.userInfo.validTimeStr = jsonManager.jsonData["validTime"].ToString();
				Database.userInfo.sysTimeStr = jsonManager.jsonData["sysTime"].ToString();
				Database.userInfo.validTime = Convert.ToDateTime(Database.userInfo.validTimeStr);
				Database.userInfo.sysTime = Convert.ToDateTime(Database.userInfo.sysTimeStr);

				if (rememberMe) 
				{
					// The account name is saved only after a successful login, and it is cleared
					// when remember me is off.
					PlayerPrefs.SetString("Account",account);
				} 
				else 
				{
					PlayerPrefs.DeleteKey("Account");
				}

				StartCoroutine(PrepareGoto());
			}
			else
			{
				UnityEngine.Debug.Log(s_Code + "," + m_Code);
			}
		}
		else if(jsonManager.jsonData != null )
		{
			msg = jsonManager.jsonData[Database.retMsg].ToString();
			state = State.Login;
		}
		else
		{
			msg = "网络连接超时";
			ChangeState(State.Timeout);
		}
	}

	/// <summary>
	/// Works like OnCallback_Login, but a successful registration also saves s_Code to PlayerPrefs,
	/// so the next start treats the machine as registered. Every branch ends with state set to
	/// Register, even after success.
	/// </summary>
	private void OnCallback_Register()
	{
		if(jsonManager.jsonData != null && jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success)
		{
			//注册成功之后，先判断一下然后再继续继续
			if(HomeTypeCore.Core.ActivationPlayer(s_Code, sysid))
			{
				Database.userInfo.userName = account;
				Database.userInfo.passworld = password;
				Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();
				Database.userInfo.isLogin = true;
				Database.userInfo.sCode = s_Code;
				PlayerPrefs.SetString("s_Code", s_Code);
				Database.userInfo.validTimeStr = jsonManager.jsonData["validTime"].ToString();
				Database.userInfo.sysTimeStr = jsonManager.jsonData["sysTime"].ToString();
				Database.userInfo.validTime = Convert.ToDateTime(Database.userInfo.validTimeStr);
				Database.userInfo.sysTime = Convert.ToDateTime(Database.userInfo.sysTimeStr);
				StartCoroutine(PrepareGoto());
			}
		}
		else if(jsonManager.jsonData != null)
		{
			msg = jsonManager.jsonData[Database.retMsg].ToString();
		} 
		else
		{
			msg = "网络连接超时";
			ChangeState(State.Timeout);
		}

		state = State.Register;
	}
	
	/// <summary>
	/// Re-applies the state field through the setter at the end of the frame, so the visible panel
	/// catches up with a state that was written directly.
	/// </summary>
	private IEnumerator Pop()
	{
		yield return new WaitForEndOfFrame();
		CurrentState = state;
	}
  
    /// <summary>
    /// Hides every collected panel except "Close" and "UI_Loading", then shows the root child named
    /// exactly like the state; for example, State.Login shows the child "Login". When no child
    /// matches, the loading overlay shows its wait text. An empty uis, which includes the case of
    /// no UIRoot, returns before root is used.
    /// </summary>
    private void ChangeState(State state)
    {
		if(uis.Count == 0)
		{
			return;
		}
		
		foreach(GameObject go in uis)
		{
			if(go.name != "Close" && go.name != "UI_Loading")
			{
				NGUITools.SetActive(go, false);
			}
		}

		Transform t = root.transform.FindChild(state.ToString());
		Debug.Log("????" + t);
		if(t != null)
		{
			NGUITools.SetActive(t.gameObject, true);
			loading.OnChange(1, string.Empty);
		}
		else
		{
			loading.OnChange(0, "正在加载……请稍候。");
		}
    }
	
	/// <summary>
	/// An alternative panel switch using slm.compsdic, keyed by "UI_" names. It hides every entry
	/// and then shows the one for the state. Empty, Connecting and UpgraderIsRuning show nothing,
	/// and a missing key makes the indexer throw.
	/// </summary>
	private void ChangeState__(State state)
    {
		if(slm.compsdic == null)
		{
			return;
		}
		
		foreach (KeyValuePair<string, GameObject> k in slm.compsdic)
      	{
        	k.Value.SetActive(false);
      	}
		
		info3 = state.ToString();
		switch (state)
		{
			case State.Upgrader:
				slm.compsdic["UI_ClientUpgrade"].SetActive (true);
			break;
			case State.Update:
				slm.compsdic["UI_MainUpgrade"].SetActive (true);
			break;
			case State.Register :
            	slm.compsdic["UI_Register"].SetActive (true);
			break;
            case State.Login:
				info3 = "ChangeStateXXX:" + state;
            	slm.compsdic["UI_Login"].SetActive (true);
			break;
            case State.Timeout :
            	slm.compsdic["UI_Timeout"].SetActive (true);
            break;
		}
    }

    private void OnGUI______()
    {
		GUILayout.TextArea(info3);
		
		if(GUILayout.Button("Test"))
		{
		}
    }
	
	private void OnGUI()
    {
    }
	
    /// <summary>
    /// An immediate-mode GUI version of the same screens. It draws controls for the current state
    /// on each GUI pass, and its buttons send the same requests as the public handlers.
    /// </summary>
    private void OnGUI__()
    {
      	if(state == State.Upgrader)
      	{
        	GUILayout.Label(upgraderMsg);
        	if(GUILayout.Button("确定升级"))
        	{
				state = State.UpgraderIsRuning;
				upgraderMsg = "系统升级，请不要关闭程序，否则DIY可能无法正常启动！";
				StartCoroutine(LoadUpgrade(upgraderInfo.url));
        	}
			
        	if(GUILayout.Button("取消"))
        	{
				IsClientUpdate();
        	}
      	}
		
      	if(state == State.UpgraderIsRuning)
      	{
        	GUILayout.Label(upgraderMsg);
			
        	if(www != null)
        	{
          		// Progress runs from 0 to 1, so 0.25 is shown as 25.
          		GUILayout.Label("Progress: " + (www.progress*100));
        	}
      	}
		
        if(state == State.Register)
      	{
			//注册
	        GUILayout.TextField(m_Code);
	        s_Code = GUILayout.TextField(s_Code).Trim();
	        account = GUILayout.TextField(account).Trim();
	        password = GUILayout.PasswordField(password, '*').Trim();
	
			if(GUILayout.Button("Register"))
	        {
				if(!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
				{
					//注册
					if(rc.RegistIt(m_Code, s_Code))
					{
						WWWForm form = new WWWForm();
						form.AddField("tradeId", Database.tradeId_clientLogin);
						form.AddField("userName", account);
						form.AddField("password", password);
						form.AddField("machineCode", m_Code);
						form.AddField("license", s_Code);
			
						StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Register"));
					}
					else
					{ 
						msg = "注册码错误，请重新填写！";
					}
				}
	        }
	        
	        GUILayout.Label(msg);
		}
	        
        if (state == State.Login)
        {
	        //登陆
	        account = GUILayout.TextField(account).Trim();
	        password = GUILayout.PasswordField(password, '*').Trim();
			
	        if(GUILayout.Button("Login"))
	        {
         		if(!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
         		{
					//登陆
					WWWForm form = new WWWForm();
					form.AddField("tradeId", Database.tradeId_clientLogin);
					form.AddField("userName", account);
					form.AddField("password", password);
					form.AddField("machineCode", m_Code);
					form.AddField("license", s_Code);
		
					StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Login"));
				}
        	}
        	
            GUILayout.Label(msg);
        }
        else if(state == State.Update)
        {
	        //更新
	        GUILayout.Label("有最新版本，是否升级？");

	        if(GUILayout.Button("Upgrade"))
	        {
				state = State.Connecting;
				DestroyImmediate(jsonManager);
				
				AutoUpdate.Core.GotoEXE(si.ReturnPath, mainInfo.CreateParam());
	        }
	
	        if(GUILayout.Button("Cancel"))
	        {
				IsRegisterOrLogin();
	        }
        }
		
		GUILayout.TextArea(info);
		GUILayout.TextArea(info2);
    }
    
    /// <summary>
    /// During an updater download, stretches the progress sprite each frame to progress times
    /// totalLength wide and 3 high.
    /// </summary>
    private void Update()
    {
		if(www != null && 
			state == State.UpgraderIsRuning &&
			progress != null)
		{
			int v = (int)(www.progress * totalLength);
			progress.SetDimensions(v, 3);
		}
    }
	
	/// <summary>
	/// Acts only in the Upgrader state. Switching to UpgraderIsRuning before the download starts
	/// makes a second press do nothing.
	/// </summary>
	public void OnClientUpgrade()
	{
		if(state == State.Upgrader)
       	{
			state = State.UpgraderIsRuning;
			upgraderMsg = "系统升级，请不要关闭程序，否则DIY可能无法正常启动！";
			StartCoroutine(LoadUpgrade(upgraderInfo.url));
        }
	}
	
	/// <summary>
	/// Stops all coroutines, including a running download. With updFlag "0" it goes on to the
	/// main-client check, and with "1" it quits. The callback enters Upgrader only when updFlag is
	/// "1", so cancelling from that screen quits.
	/// </summary>
	public void OnClientUpgradeCancel()
	{
		StopAllCoroutines();
		
		if(upgraderInfo.updFlag == "0")
		{
			IsClientUpdate();
		}
		else if(upgraderInfo.updFlag == "1")
		{
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Removes the JSonManager component at once, then starts the updater at ReturnPath with the
	/// parameters from mainInfo.CreateParam.
	/// </summary>
	public void OnMianUpdate()
	{
		if(state == State.Update)
        {
			state = State.Connecting;
			DestroyImmediate(jsonManager);
			Debug.Log(si.ReturnPath);
			Debug.Log(mainInfo.CreateParam());
			AutoUpdate.Core.GotoEXE(si.ReturnPath, mainInfo.CreateParam());
        }
	}
	
	/// <summary>
	/// With updFlag "0" the user continues to login or register. With "1" the client quits, which
	/// is the only flag that led to the Update screen.
	/// </summary>
	public void OnMianUpdateCancel()
	{
		if(mainInfo.updFlag == "0")
		{
			IsRegisterOrLogin();
		}
		else if(mainInfo.updFlag == "1")
		{
			StopAllCoroutines();
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Acts only in the Register state and sets Empty at once, so repeat calls are ignored while a
	/// request is in flight. A rejected license or an empty field returns to Register with a
	/// message. The parameters hide the fields, so this. is needed to store them. msg is copied to
	/// slm.msg for display.
	/// </summary>
	public void OnRegister(string sCode, string account, string password)
    {
		if(state == State.Register)
		{
			state = State.Empty;
			
	        s_Code = sCode.Trim();
	        account = account.Trim();
	        password = password.Trim();
	        this.account = account;
	        this.password = password;
					
			if(!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
			{
				//注册
				if(rc.RegistIt(m_Code, s_Code))
				{
					state = State.Empty;
					WWWForm form = new WWWForm();
					form.AddField("tradeId", Database.tradeId_clientRegister);
					form.AddField("userName", account);
					form.AddField("password", password);
					form.AddField("machineCode", m_Code);
					form.AddField("license", s_Code);
					
					Utility.PrintForm(form);

					StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Register"));
				}
				else
				{ 
					msg = "注册码错误，请重新填写！";
					state = State.Register;
				}
			}
			else
			{ 
				msg = "帐号、密码不能为空！";
				state = State.Register;
			}
			
			slm.msg = msg;
		}
    }	
	
	public void OnLogin(string account, string password, bool remember)
    {
		Debug.Log("####" + account);
		Debug.Log("####" + remember);
		Debug.Log("####" + state);

		// The remember flag is stored even when the call is ignored because state is not Login.
		this.rememberMe = remember;
		
		if(state == State.Login)
		{
	        account = account.Trim();
	        password = password.Trim();
	        this.account = account;
	        this.password = password;
			
	       	if(!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
	       	{
				state = State.Empty;
				//登陆
				WWWForm form = new WWWForm();
				form.AddField("tradeId", Database.tradeId_clientLogin);
				form.AddField("userName", account);
				form.AddField("password", password);
				form.AddField("machineCode", m_Code);
				form.AddField("license", s_Code);
				
				Utility.PrintForm(form);
				
				StartCoroutine(jsonManager.SendRequest(jsonURL, form, this, "OnCallback_Login"));
	       	}
       		else
			{
				// The state stays Login so the user can retry. This message is not copied to
				// slm.msg.
				msg = "帐号、密码不能为空！";
			}
		}
    }
	
	public void OnLoginCancel()
    {
		Debug.Log(" OnLoginCancel");
    }
	
	public void QuitApplication()
	{
		UnityEngine.Application.Quit();
	}
	
	/// <summary>
	/// Fetches the remote config file only to confirm it can be reached. On success it loads the
	/// scene named Database.isTouch plus "Config"; on failure it shows Timeout with the URL and the
	/// error. The local www hides the field, so Update's progress bar is not touched.
	/// </summary>
	private IEnumerator PrepareGoto()
	{
		Debug.Log(Config.configPath);
		WWW www = new WWW(Config.configPath);
		yield return www;

		if (www.error == null)
		{
			Application.LoadLevel(Database.isTouch + "Config");
		} 
		else
		{
			errorMessage = www.url + "::" + www.error.ToString();
			ChangeState(State.Timeout);
		}
	}
	
	public void T1Cancel()
	{
		Debug.Log(" 11111111111111111");
	}
	
	public void T2Cancel()
	{
		Debug.Log(" 22222222222222222");
	}
	
	/// <summary>
	/// Loads the Config scene directly, without the login request or the config reachability check.
	/// </summary>
	public void SuperEnter()
	{
		Application.LoadLevel(Database.isTouch + "Config");
	}
	
	/// <summary>
	/// Clears the license and the remembered account, then shows the Register panel through the
	/// setter.
	/// </summary>
	public void ResetSCode()
	{
		s_Code = string.Empty;
		PlayerPrefs.DeleteKey("s_Code");
		PlayerPrefs.DeleteKey("Account");
		CurrentState = State.Register;
	}
}
