/*
 * Redraws the curved-line cables under this object one second after start, and again when
 * removeCables moves the parent to (-60, -20) while keeping its z.
 */
using UnityEngine;

public class SupportCablesRefresher : MonoBehaviour
{
	private CruvedLineScript[] cables;
	// Use this for initialization
	void Start ()
	{
		cables = transform.GetComponentsInChildren<CruvedLineScript> ();
		Invoke ("refreshCables",1.0f);
	}

	public void removeCables(){
		transform.parent.position = new Vector3 (-60, -20, transform.parent.position.z);
		refreshCables();
	}

	private void refreshCables(){
		for (int i=0; i<cables.Length; i++) {
			cables[i].Refresh();
		}
	}


}
