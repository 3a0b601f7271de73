/*
 * Streams a render job's video from its URL and plays it, with its sound, as a looping texture
 * while progress sprites track the download and playback. Init starts the load. Once the movie is
 * ready, OnPlay and OnPause toggle the two buttons and record times that SetPos turns into a
 * marker position.
 */
using UnityEngine;
using System.Collections;

public class RenderViewOggController : MonoBehaviour {
		
	public GameObject oggPlayerButton;
	public GameObject oggPauseButton;
	
	public tk2dSprite progressbg;
	public tk2dSprite progress;
	public tk2dSprite progressPos;
	
	private RenderListInfo info;
	private MovieTexture mt;
	private AudioSource au;		
	
	private WWW wReadMovie;
	private float startTime;
	private float playProgress;
	private float pauseTime;
	private float bgLenght;
	
	void Start () {
		au = GetComponent<AudioSource>();
		bgLenght = progressbg.GetBounds().extents.x * 2;
		playProgress = 0;
		pauseTime = 0;
	}
	
	void Update(){
		if(wReadMovie!=null){
			// The download fraction becomes a whole-number x scale from 0 to 100, so 0.457 gives
			// 45.
			progress.scale = new Vector3( (int)(wReadMovie.progress * 100) ,1,1);
			progress.ForceBuild();
		}
		if(mt!=null && mt.isPlaying){
			SetPos();
		}
	}
	
	void SetPos(){
		// This is the seconds since the last OnPlay plus the time played before the last pause.
		// For example, 30 s into a 60 s video on a 400-wide bar puts the marker at x 200.
		playProgress = Time.time - startTime + pauseTime;
		float progress = playProgress / info.videoOggLenght;
		Vector3 pos = progressPos.transform.localPosition;
		pos.x = progress*bgLenght ;
		progressPos.transform.localPosition = pos;
	}
	
	public void Init(RenderListInfo info, ViewType type){
		this.info = info;
		StartCoroutine( LoadMovieStream(info.videoOggUrl) );
		playProgress = 0;
		pauseTime = 0;
		Debug.Log("Here/..."+info.videoOggUrl);
	}
	
	
	
	IEnumerator LoadMovieStream(string path){		
		wReadMovie = new WWW(path);
		MovieTexture mMovie = wReadMovie.movie;
		// Wait until movie is ready
		while (!mMovie.isReadyToPlay) {
			Debug.Log(wReadMovie.progress);
			// Yields each frame until the stream can start.
			yield return mMovie;
		}
		
		renderer.sharedMaterial.mainTexture = mMovie;		
		mt = mMovie;
		au.clip = mMovie.audioClip;
		mt.loop = true;
		au.loop = true;		
		OnPlay();

    }
	
	void OnPlay(){		
		oggPlayerButton.SetActive(false);
		oggPauseButton.SetActive(true);
		if(mt!=null && au!=null){
			mt.Play();
			au.Play();
			startTime = Time.time;
		}			
	}
	
	void OnPause(){
		oggPlayerButton.SetActive(true);
		oggPauseButton.SetActive(false);
		if(mt!=null && au!=null){
			mt.Pause();
			au.Pause();
			// Saved so that the next OnPlay resumes counting from this point.
			pauseTime = playProgress;
		}
	}
	
	void OnCloseWindow(){
		StopAllCoroutines();
		// The material is shared, so clearing it affects every renderer that uses it.
		renderer.sharedMaterial.mainTexture = null;
		Resources.UnloadUnusedAssets();			
		CommUIController cuic = FindObjectOfType<CommUIController>();
		if(cuic!=null)
			cuic.OnRenderQuery();
	}
}
