/*
 * Draws a login form with Unity's immediate-mode GUI, writing the typed username and password
 * straight into Database.userInfo. Pressing Return calls OnLogin, which posts the credentials as a
 * form through the JSonManager found at Start and names OnLoginCallback as the method to call
 * back. On a success code the callback stores the session id and marks the user logged in. It then
 * hides this object and swaps the login button for the exit button.
 */
using UnityEngine;

public class LoginController : MonoBehaviour {

	public GameObject loginButton;
	public GameObject exitLoginButton;
	public SessionController sc;
	public GUISkin skin;
	private WWW www;
	public Transform accountPos;
	public Transform passPos;
	public LoadProgressController lpc;
	
	private Rect usernameRect;
	private Rect passworldRect;
	private Rect hintInfoRect;
	private string hintInfo = string.Empty;	
	
	private JSonManager jsonManager;
	
	void Start () {
		// GUI coordinates start at the top-left, so y is flipped against Screen.height; a y of 500
		// on a 768-high screen gives 268.
		usernameRect 	= new Rect(accountPos.position.x+40f,Screen.height - accountPos.position.y,380f,27f);
		passworldRect 	= new Rect(passPos.position.x+40f,Screen.height - passPos.position.y,300f,27f);
		hintInfoRect 	= new Rect(passworldRect.x,passworldRect.y+40f,300f,27f);
		
		// A JSonManager must already be in the scene, or OnLogin has nothing to send through.
		jsonManager = (JSonManager)FindObjectOfType(typeof(JSonManager));
	}
	
	void OnGUI()
	{
		// OnGUI runs on every GUI event, so the fields read from and write back to the shared user
		// info each time.
		Database.userInfo.userName  = GUI.TextField(usernameRect, Database.userInfo.userName,skin.GetStyle("TextField"));
		Database.userInfo.passworld = GUI.PasswordField(passworldRect, Database.userInfo.passworld, '*',skin.GetStyle("TextField"));
		GUI.Label(hintInfoRect, hintInfo);
	}
	
	void Update()
	{
		// GetKeyUp is true only in the frame the key is released, so one press sends one request.
		if(Input.GetKeyUp(KeyCode.Return))
		{
			OnLogin();
		}
	}
	
	void OnLogin__(){
		if(Database.userInfo.userName == string.Empty || Database.userInfo.passworld == string.Empty){
			hintInfo = "用户帐号或者密码没填写！";
			return;
		}		
		Debug.Log(sc);
		StartCoroutine(sc.Login(new SessionController.OnNetResult(OnNetResult),Database.userInfo.userName, Database.userInfo.passworld, Database.tradeId_userLogin, Database.jsonURL));
	}
	
	void OnNetResult (SessionController.ReturnCode code, string result)
	{
		Debug.Log("OK");
		Debug.Log(code.ToString());
		Debug.Log(result);
		// Success here is judged only by the exact result text; the code is just logged.
		if(result == "Login ok"){
			Database.userInfo.isLogin = true;			
			gameObject.SetActive(false);
			loginButton.SetActive(false);
			exitLoginButton.SetActive(true);
			hintInfo = string.Empty;
			Database.isScreenWindowPop = false;
		}
	}
	
	void OnLogin(){
		if(Database.userInfo.userName == string.Empty || Database.userInfo.passworld == string.Empty){
			hintInfo = "用户帐号或者密码没填写！";
			return;
		}
		WWWForm form = new WWWForm();
		form.AddField("tradeId", Database.tradeId_userLogin);
		form.AddField("userName", Database.userInfo.userName);
		form.AddField("password", Database.userInfo.passworld);	
		StartCoroutine(jsonManager.SendRequest(Database.jsonURL,form,this,"OnLoginCallback"));
	}
	
	void OnLoginCallback(){
		// When jsonData is null the hint is left as it was.
		if(jsonManager.jsonData != null){
			hintInfo = jsonManager.jsonData[Database.retMsg].ToString();
			if(jsonManager.jsonData[Database.retCode].ToString() == Database.respond_success){
				Database.userInfo.jsessionid = jsonManager.jsonData[Database.jsessionid].ToString();				
				Database.userInfo.isLogin = true;
				gameObject.SetActive(false);
				loginButton.SetActive(false);
				exitLoginButton.SetActive(true);
				hintInfo = string.Empty;
				Database.isScreenWindowPop = false;
			}
		}
	}
	
	//外链
	void OnRegister(){
		// Runs JavaScript in the hosting web page to open the registration URL in a new window.
		Application.ExternalEval("window.open('" + Database.newUserLogin + "')");	
	}
	
	void OnForgetPassworld()
	{
		Application.ExternalEval("window.open('" + Database.forgetPassworld + "')");			
	}
}
