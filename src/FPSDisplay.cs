/*
 * In debug builds, shows a smoothed frame time and frame rate in the screen's top-left corner.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    public Color textColor = new Color(0.0f,0.0f,0.5f,1.0f);
    
    float deltaTime = 0.0f;
    GUIStyle style;
    int w, h;
    
    void Start()
    {
        w = Screen.width;
        h = Screen.height;
        
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        // Font size and label height are 2% of the screen height read at start, e.g. 1080 px gives
        // 21.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = textColor;
    }
    
    void Update()
    {
		if (Debug.isDebugBuild) {
        	// Moves the running average a tenth of the way toward each new frame time.
        	deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }
    }
    
    void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
          Rect rect = new Rect(0, 0, w, h * 2 / 100);
          float msec = deltaTime * 1000.0f;
          float fps = 1.0f / deltaTime;
          string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
          GUI.Label(rect, text, style);
        }
    }
}
