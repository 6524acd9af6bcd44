/*
 * Gives the object named Player a single push of force when a Player-tagged collider enters this
 * trigger; the rigidbody is looked up once at start.
 */
using UnityEngine;

public class WindZoneScript : MonoBehaviour
{
	public Vector2 force = new Vector2(0.0f, 0.0f);
	private Rigidbody2D _playerRB;
	// Use this for initialization
	void Start ()
	{
		_playerRB = GameObject.Find ("Player").GetComponent<Rigidbody2D> ();
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Player") {
			_playerRB.AddForce (force);
		}
		
	}

}
