/*
 * Swaps the parent panel for a settings panel that edits the cat's name; on closing it saves the
 * name to PlayerPrefs and asks the player's CostumeSelector to reselect its costume.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuHandler : MonoBehaviour {
	
	public GameObject parentPanel;

	private InputField catsName;
	
	void OnEnable() {
	}
	
	public void showSettings() {
		parentPanel.SetActive(false);
		this.gameObject.SetActive(true);
		// The lookup comes after activation because GameObject.Find returns only active objects.
		catsName = GameObject.Find("CatsName").GetComponent<InputField>();
		catsName.text = PlayerPrefs.GetString(SettingsConsts.CATS_NAME_CODE);
	}
	
	public void returnToParent() {
		parentPanel.SetActive(true);
		this.gameObject.SetActive(false);
		
		PlayerPrefs.SetString(SettingsConsts.CATS_NAME_CODE, catsName.text);

		//reselect costume
		CostumeSelector costumeSelector = GameObject.Find("Player").GetComponent<CostumeSelector>();
		if (costumeSelector != null) {
			costumeSelector.reselectCostume();
		}
	}
	
	/// <summary>
	/// Update runs only while this panel is active, so Escape closes settings only when they are
	/// shown.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			returnToParent();
		}
	}
}
