/*
 * Draws a full-screen texture whose opacity steps toward black or toward targetFaded on each
 * repaint; FadeToBlack, FadeToClean and FadeStop only set the direction and, on first use, the
 * starting opacity.
 */
using UnityEngine;

public class FadeScreenScript : MonoBehaviour {
	public Texture2D fadeTexture;
	
	/// <summary>
	/// -1 marks an opacity never set; nothing is drawn while alpha is not above 0.
	/// </summary>
	public float alpha = -1f;
	
	public float targetFaded;
	
	private int fadeDirection; //-1 - in, 1 - out
	
	public float fadeSpeed = 0.2f;
	public int drawDepth = -1000;

	private void OnGUI() {
		// OnGUI runs for several events a frame; the fade steps on the one repaint.
		if (fadeDirection != 0 && Event.current.type == EventType.Repaint)
		{
			// Direction -1 raises alpha; at fadeSpeed 0.2 a full fade from 0 to 1 takes 5 seconds.
			alpha -= fadeDirection * fadeSpeed * Time.deltaTime;
			alpha = Mathf.Clamp01(alpha);
			
			if ((fadeDirection < 0 && alpha >= 1f) || (fadeDirection > 0 && alpha <= targetFaded))
			{
				fadeDirection = 0;
			}
		}
		
		if (alpha > 0f)
		{
			// A new Color has RGB 0, so the texture is tinted black at this opacity.
			GUI.color = new Color() { a = alpha };
			GUI.depth = drawDepth;
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeTexture);
		}
	}
	
	public void FadeToBlack() {
		// Only the first call picks the start point; later calls carry on from the current
		// opacity.
		if (alpha == -1f)
			alpha = 0f;

		fadeDirection = -1;
	}
	
	public void FadeToClean() {
		if (alpha == -1f)
			alpha = 1f;

		fadeDirection = 1;
	}
	
	public void FadeStop() {
		fadeDirection = 0;
	}
}
