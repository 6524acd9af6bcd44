/*
 * Moves this object by the target's per-step movement, scaled per axis, to give a parallax effect;
 * a missing target defaults to the main camera.
 */
using UnityEngine;

public class TargetFollowScript : MonoBehaviour
{
	public Transform target;
	public Vector3 parallaxKoeff = new Vector3 (0.0f, 0.0f, 0.0f);
	private Vector3 m_CurrentVelocity;
	Vector3 prev;
	// Use this for initialization
	void Start ()
	{
		if (target == null) {
			Debug.Log("Target to follow for object "+transform.name+" is undefined. Set default target to Main Camera!");
			target = Camera.main.transform;
		}
		prev = target.position;
	}

	void FixedUpdate ()
	{
		Vector3 delta = target.position - prev;
		// For example, if the target moved 2 units in x and parallaxKoeff.x is 0.5, this object
		// moves 1; the default zero factors keep it still.
		Vector3 targetPos = transform.position + new Vector3(delta.x*parallaxKoeff.x, delta.y*parallaxKoeff.y, delta.z*parallaxKoeff.z);
		Vector3 newPos = Vector3.SmoothDamp(transform.position, targetPos, ref m_CurrentVelocity, 0.0f);
		transform.position = newPos;
		prev = target.position;
	}


}
