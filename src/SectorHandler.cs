/*
 * Reports to the wheel's TrackWheel the sector that a Player-tagged collider enters.
 */
using UnityEngine;

public class SectorHandler : MonoBehaviour 
{
	public GameObject wheel;
	
	public int SectorId;
	
	TrackWheel tw;

	void Start () 
	{
		tw = wheel.GetComponent<TrackWheel> ();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			tw.selectedSector = SectorId;
		}
	}
}
