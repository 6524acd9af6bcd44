/*
 * When this object is no longer seen by any camera, it asks the parent's SupportCablesRefresher,
 * if there is one, to move the cables away.
 */
using UnityEngine;

public class SupportCablesRemover : MonoBehaviour
{
	private SupportCablesRefresher refresher;
	// Use this for initialization
	void Start ()
	{
		refresher = transform.parent.gameObject.GetComponent<SupportCablesRefresher> ();
	}
	

	void OnBecameInvisible() {
		if (refresher != null) {
			refresher.removeCables ();
		}
	}
}
