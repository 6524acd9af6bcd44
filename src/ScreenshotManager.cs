/*
 * Captures a square shot of the player from a separate camera and keeps it as a Texture2D for
 * other scripts. MakeScreenshot sizes the UI border panels, writes the result text and sets a
 * flag; LateUpdate turns the flag into a coroutine that waits for the end of the frame, plays a
 * sound and replaces the old texture. CaptureImage briefly enables the screenshot camera, renders
 * it into its target texture and reads the pixels back. GetTexture2D and GetSprite return the
 * latest shot, or null before the first one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenshotManager : MonoBehaviour {

	public Camera screenshotCamera;
	public GameObject player;
	private bool screenshotNeeded=false;
	private Texture2D screenshot;
	private AudioSource sound;
	private Text resultText;
	private Text score;
  public int borderPercent = 5;
  public int bottomBorderPercent = 15;

	// Use this for initialization
	void Start () {	
     resultText = GameObject.Find("PhotoResultsText").GetComponent<Text>();
     score = GameObject.Find("scoreText").GetComponent<Text>();
     if (screenshotCamera.isActiveAndEnabled){
        screenshotCamera.gameObject.SetActive(false);
     }
     AudioSource[] audios =GetComponents<AudioSource>();
     // Requires at least two AudioSources on this object; the second is the one playSound plays.
     sound = audios[1];
	}

	private void initBorders(){
		RectTransform leftPanelTransform = GameObject.Find("LeftPanel").GetComponent<RectTransform>();
		RectTransform rightPanelTransform = GameObject.Find("RightPanel").GetComponent<RectTransform>();

		RectTransform topPanelTransform = GameObject.Find("TopPanel").GetComponent<RectTransform>();
		RectTransform bottomPanelTransform = GameObject.Find("BottomPanel").GetComponent<RectTransform>();
    	RectTransform nameTransform = GameObject.Find("CatRunnerText").GetComponent<RectTransform>();

   	int longSide = Screen.width;
   	int shortSide = Screen.height;
    
    	int tempValue=longSide;
    
    	// Swaps so longSide is the larger dimension in either orientation.
    	if ( shortSide > longSide )
    	{
        	longSide = shortSide;
        	shortSide = tempValue;
    	}
    
		// Half the gap between the sides plus borderPercent of the shorter side. With 1920×1080 at
		// 5%: 840/2 + 54 = 474, in integer arithmetic.
		int horDelta = (longSide - shortSide) / 2 + shortSide * borderPercent / 100;

		leftPanelTransform.anchoredPosition = new Vector2 (horDelta / 2, 0);
		leftPanelTransform.sizeDelta = new Vector2 (horDelta, 0);

		rightPanelTransform.anchoredPosition = new Vector2 (-horDelta / 2, 0);
		rightPanelTransform.sizeDelta = new Vector2 (horDelta, 0);

		// for top panel
		topPanelTransform.sizeDelta = new Vector2 (0, shortSide * borderPercent/ 50);
    nameTransform.sizeDelta = new Vector2 (nameTransform.sizeDelta.x, topPanelTransform.sizeDelta.y);
    // Name text takes the top panel's height and sits just right of the left border.
    nameTransform.anchoredPosition =  new Vector2(horDelta + nameTransform.sizeDelta.x / 2, -0.5f * nameTransform.sizeDelta.y);
    nameTransform.GetComponent<Text>().fontSize = Mathf.RoundToInt (topPanelTransform.sizeDelta.y / 3);

		// At 15% of 1080 the bottom panel is 162 px high.
		int vertDelta = shortSide * bottomBorderPercent / 100;
		bottomPanelTransform.anchoredPosition = new Vector2 (0, vertDelta / 2);
		bottomPanelTransform.sizeDelta = new Vector2 (0, vertDelta);

		GameObject.Find("PhotoResultsText").GetComponent<Text>().fontSize = Mathf.RoundToInt (topPanelTransform.sizeDelta.y / 2);
	}

	void LateUpdate () {
	   if (screenshotNeeded) {
	       StartCoroutine(MakeScreenshotInt()); 
  	     // Cleared after starting so each request yields one capture.
  	     screenshotNeeded = false; 
  	 }
	}

	public void MakeScreenshot(){
		initBorders();
		string name = PlayerPrefs.GetString (SettingsConsts.CATS_NAME_CODE);
    resultText.text =name + " runned " + player.GetComponent<ScoreHandler>().Points + " m";
    screenshotNeeded=true;
  }
 
 public void DelayedScreenshot(float maxDelay){
   Invoke("MakeScreenshot",Random.Range(0,maxDelay));
 }
   
  	public Texture2D GetTexture2D(){
    	return screenshot;
 	} 

	public Sprite GetSprite(){
	    if (screenshot!=null) {
			return Sprite.Create(screenshot, new Rect(0, 0, screenshot.width, screenshot.height), new Vector2(0.5f, 0.5f));
		}
		return null;
  	} 
  	
  public void playSound(){
    sound.Play();
  }
   
	IEnumerator MakeScreenshotInt (){
  		yield return new WaitForEndOfFrame ();
       playSound();
       // Frees the previous texture before replacing it.
       Destroy(screenshot);
      	// Takes a centered square of side Screen.height; 1920×1080 gives x = 420.
      	screenshot=CaptureImage ((Screen.width-Screen.height)/2,0, Screen.height,Screen.height);
	}

	Texture2D CaptureImage (int x, int y, int width, int height)
	{ 
      // Camera y is the player's y but never below the follow camera's minY minus 1.5.
      float minCamY= Camera.main.GetComponent<Camera2DFollow>().minY-1.5f;
      if (player.transform.position.y>minCamY){
        minCamY=player.transform.position.y;
      }
      Texture2D screenShot = new Texture2D (width, height);
      screenshotCamera.gameObject.SetActive(true);
      screenshotCamera.transform.position = new Vector3(player.transform.position.x, minCamY,screenshotCamera.transform.position.z);
      screenshotCamera.Render ();
      RenderTexture.active = screenshotCamera.targetTexture;
      // Reads from the RenderTexture made active just above.
      screenShot.ReadPixels (new Rect (x, y, width, height), 0, 0);
      screenShot.Apply ();          
      RenderTexture.active = null; 
      screenshotCamera.gameObject.SetActive(false);    
      return screenShot; 
	}


}
