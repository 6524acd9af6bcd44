/*
 * Moves the object vertically inside a band that follows the main camera. It turns back at the
 * band edges, or when the ground check finds a second overlapping collider. isVisible mirrors the
 * renderer's visibility callbacks.
 */
using UnityEngine;

public class AsteroidHandler: MonoBehaviour {

	public float asteroidSpeed = 20f;
	
	public float minY = -5; 
	public float maxY = 5;
	
	public bool isVisible;

	public LayerMask groundLayer;
	public float checkGroundRadius = 0.4f;

	private Collider2D[] GroundOverlap;

	private Transform mainCamera;
	
	private float curMinY;
	private float curMaxY;
	
	private float direction = 0.001f;
		
	// Use this for initialization
	void Start () 
	{
		GroundOverlap = new Collider2D[25];

		mainCamera = Camera.main.transform;
	}
	
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		// The band is rebuilt every tick from the camera height: with the camera at y = 10 and the
		// defaults, it runs from 5 to 15.
		curMaxY = mainCamera.position.y + maxY;
		curMinY = mainCamera.position.y + minY;
		
		// Each tick moves direction × asteroidSpeed, which is 0.02 units with the defaults; later
		// code changes only the sign of direction.
		transform.position = new Vector3(transform.position.x, transform.position.y + direction * asteroidSpeed, transform.position.z);
		
		// Outside the band the asteroid heads back towards it: up when below, down when above.
		if (transform.position.y < curMinY || transform.position.y > curMaxY)
		{
			direction = transform.position.y < curMinY ? Mathf.Abs(direction) : -Mathf.Abs(direction);
			Debug.Log("Change " + name + " direction by border");
		}else
		{
			// Slot 1 is cleared first so a hit left from an earlier tick cannot count, and the
			// reversal fires only when at least two colliders overlap the circle.
			GroundOverlap[1] = null;
			if(Physics2D.OverlapCircleNonAlloc(transform.position, checkGroundRadius, GroundOverlap, groundLayer,0) > 0)
			{
				if(GroundOverlap[1] != null)
				{
					//стена
					Debug.Log("Change " + name + " direction by ground");
					direction = direction * -1;
					transform.position = new Vector3(transform.position.x, transform.position.y + direction * checkGroundRadius, transform.position.z);
				}
			}
		}
	}
	
	void OnBecameVisible()
	{
		isVisible = true;
	}
	
	void OnBecameInvisible()
	{
		isVisible = false;
	}
}
