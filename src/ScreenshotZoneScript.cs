/*
 * When the Player enters this trigger, asks the ScreenshotManager on the gameLayer object for a
 * screenshot.
 */
using UnityEngine;

public class ScreenshotZoneScript : MonoBehaviour {

private ScreenshotManager sm; 

  // Use this for initialization
  void Start () {
    sm = GameObject.Find("gameLayer").GetComponent<ScreenshotManager>();
  }
  
  
  void OnTriggerEnter2D(Collider2D other)
  {
    if (other.tag=="Player") {
      sm.MakeScreenshot();
    }
    
  }
  
}
