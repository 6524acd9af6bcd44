/*
 * Shows one costume tile as locked or open from Opener's state for costumeIndex, and on request
 * opens that index and updates the lock image, button and unlock button to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementHandler : MonoBehaviour {
	
	public int costumeIndex = -1;
	
	private GameObject lockPicture;
	private GameObject unlockButton;
	
	private Button _button;

	void Start () {
		// The Lock child is required here, since unlockThis uses lockPicture without a null check;
		// UnlockButton is optional.
		lockPicture= this.transform.FindChild("Lock").gameObject;
		_button = this.GetComponent<Button>();
		if (this.transform.FindChild("UnlockButton")!=null) {
			unlockButton= this.transform.FindChild("UnlockButton").gameObject;
		}
		refreshVisibleAccess();
	}

	/// <summary>
	/// On the first enable OnEnable runs before Start, while the references are still null, which
	/// is why refreshVisibleAccess checks each one.
	/// </summary>
	void OnEnable() {
		refreshVisibleAccess();
	}
	
	/// <summary>
	/// Only hides or disables; showing the tile as open after a purchase is left to unlockThis.
	/// </summary>
	private void refreshVisibleAccess() {
		if (isOpened()) {
			if (lockPicture!=null) { 
				lockPicture.SetActive(false);
			}
			if (unlockButton!=null) { 
				unlockButton.SetActive(false);
			}
		} else {
			if (_button!=null) { 
				_button.enabled = false;
			}
		}
	}

	public void unlockThis() {
		Opener.openAccessLevel(costumeIndex);
		lockPicture.SetActive(false);
		if (_button!=null) { 
			_button.enabled = true;
		}
		if (unlockButton!=null) { 
			unlockButton.SetActive(false);
		}
	}

	public bool isOpened() {
		return Opener.isOpened(costumeIndex);
	}
	
}
