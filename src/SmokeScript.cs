/*
 * Drifts a smoke sprite steadily upward and fades it in and out while it is on screen.
 */
using UnityEngine;

public class SmokeScript : MonoBehaviour
{
	public Vector2 speed = new Vector2(0.01f, 5);
	public float appearing = 0.1f;
	public float disappearing = 0.01f;
	private float deltaX, deltaY;
	private SpriteRenderer _renderer;
	private int speedSign = 1;
	private float prevY;
	public float alphaLevel;
	private bool isDisappearing=false;
	private bool isVisible=false;
	// Use this for initialization
	void Start ()
	{
		_renderer = GetComponent<SpriteRenderer> ();
		horizontalMovement ();
		prevY = transform.position.y;
	}

	void Update(){
		if (isVisible) {
			// A drop in y since the last frame, as when the puff is moved back down, restarts the
			// fade from transparent.
			if (prevY > transform.position.y) {
				alphaLevel = 0;
				isDisappearing = false;
			}
										
			if (!isDisappearing) {
				// With appearing at 0.1, the sprite takes about 10 seconds to reach full opacity;
				// then, with disappearing at 0.01, it takes about 100 seconds to fade out.
				alphaLevel = alphaLevel + (appearing * Time.deltaTime);
				if (alphaLevel > 1) {
					alphaLevel = 1;
					isDisappearing = true;
				}
			} else {
				alphaLevel = alphaLevel - (disappearing * Time.deltaTime);
			}
		
			_renderer.color = new Color (1.0f, 1.0f, 1.0f, alphaLevel);
			prevY = transform.position.y;
		}
	}

	void LateUpdate ()
	{
		deltaX = speed.x*Time.deltaTime;
		deltaY = speed.y*Time.deltaTime;
		// Assigning a Vector2 sets z to 0.
		transform.position = new Vector2(transform.position.x+deltaX, transform.position.y + deltaY);
	}

	void horizontalMovement(){
		speedSign = speedSign * -1;
		Invoke("horizontalMovement", Random.Range(1, 5));
	}

	void OnBecameVisible() {
		isVisible = true;
	}
	
	void OnBecameInvisible() {
		isVisible=false;
	}
}
