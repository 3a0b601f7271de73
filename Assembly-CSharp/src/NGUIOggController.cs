/*
 * Plays a streamed movie with its sound on an NGUI texture and draws two progress bars. OnEnable
 * starts loading the movie at the static oggPath; once it is ready, its texture and audio clip are
 * attached and both loop. Update sizes the load bar from the download progress and the play bar
 * from elapsed play time wrapped by oggLength.
 */
using UnityEngine;
using System.Collections;

public class NGUIOggController : MonoBehaviour {

	public static string oggPath;
	public static float oggLength;
	public GameObject progressUI;

	UISprite loadPointer;
	UISprite playPointer;
	int pointerHeight = 8;
	/// <summary>
	/// Full bar width in pixels; a progress of 0.5 gives 225.
	/// </summary>
	float pointerWidth = 450;

	MovieTexture mt;
	AudioSource au;
	UITexture oggScreen;

	WWW wReadMovie;

	float startTime;
	float playProgress;
	float pauseTime;
	float bgLenght;

	void Update () {
		if( wReadMovie != null) {
			loadPointer.SetDimensions((int)(wReadMovie.progress * pointerWidth), pointerHeight);
		}


		if( mt != null && mt.isPlaying){
			// Time since OnPlay plus the time banked by OnPause. Example: startTime 10, now 15 and
			// pauseTime 3 give 8; with oggLength 6 this wraps to 2, a bar width of 150.
			playProgress = Time.time - startTime + pauseTime;
			if( mt.loop && oggLength > 0){
				playProgress = Mathf.Repeat(playProgress, oggLength);
			}

			float r = playProgress / oggLength;
			playPointer.SetDimensions( (int)(r * pointerWidth), pointerHeight);
		}
		
	}

	void Start () {
		au = GetComponent<AudioSource>();
		oggScreen = transform.FindChild("Screen").GetComponent<UITexture>();

		loadPointer = progressUI.transform.FindChild("LoadPointer").GetComponent<UISprite>();
		playPointer = progressUI.transform.FindChild("PlayPointer").GetComponent<UISprite>();
	}

	void OnEnable(){
		pauseTime = 0;
		StartCoroutine(LoadMovieStream(oggPath));
	}

	IEnumerator LoadMovieStream(string path){
		Debug.Log("path" + path);
		wReadMovie = new WWW(path);

		MovieTexture mMovie = wReadMovie.movie;

		while(!mMovie.isReadyToPlay) {
			Debug.Log(wReadMovie.progress);
			// Checks once per frame until the movie can play.
			yield return mMovie;
		}

		oggScreen.mainTexture = mMovie;
		
		
		mt = mMovie;
		au.clip = mMovie.audioClip;

		mt.loop = true;
		au.loop = true;

		OnPlay();
	}

	public void OnPlay () {
		if( mt != null && au != null){
			mt.Play();
			au.Play();

			startTime = Time.time;
		}
	}

	public void OnPause () {
		if( mt != null && au != null){
			mt.Pause();
			au.Pause();

			// Banks the position so the next OnPlay continues counting from it.
			pauseTime = playProgress;
		}
	}

	public void OnSwitch ( GameObject obj ) {
		UIToggle uit = obj.GetComponent<UIToggle>();
		if(uit != null){
			if(uit.value){
				OnPause();
			}else{
				OnPlay();
			}
		}
	}

	public void ReturnToList ()
	{
		// Stops loading and frees the screen texture before the UI state is switched.
		this.OnDisable();
		transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.Normal);
		transform.root.GetComponent<NGUICommUIController>().SetState(NGUICommUIController.UIState.RenderBrowse);
	}

	void OnDisable(){
		StopAllCoroutines();

		oggScreen.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}
}
