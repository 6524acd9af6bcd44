/*
 * Keeps a pool of fog objects parked at (100, 100) and, at random intervals, moves the next one in
 * turn to just above the tube with a small random x shift.
 */
using UnityEngine;

public class SmokeTubeScript : MonoBehaviour
{
	public int fogsCount=10;
	public float fogMaxLag = 0.5f;
	public float fogMinLag = 0.2f;
	private GameObject[] fogs;
	private int currentFog;
	private float xDiff;


	// Use this for initialization
	void Start ()
	{
		fogs = new GameObject[fogsCount];
		for (int i = 0; i < fogsCount; i++) {
			fogs [i] = Instantiate(Resources.Load("Common/fog", typeof(GameObject))) as GameObject;
			fogs [i].transform.parent = transform;
			fogs [i].transform.position = new Vector2 (100, 100);
		}
		raiseFog ();
	}

	void raiseFog(){
		// Round-robin index: with 10 fogs the first call uses index 1, then 2 through 9, then
		// wraps to 0.
		currentFog++;
		if (currentFog >= fogsCount) {
			currentFog = 0;
		}
		xDiff = Random.Range (-0.07f, 0.07f);
		fogs [currentFog].transform.position = new Vector2 (transform.position.x+xDiff, transform.position.y + 0.35f);
		Invoke ("raiseFog", Random.Range (fogMinLag, fogMaxLag));
	}


}
