/*
 * Adds page dots and previous and next buttons to the carousel: after the base update, a change of
 * currentIndex lights the matching dot's Full child, hides the previous button on the first item
 * and the next button on the last, and saves the selection.
 */
using UnityEngine;

public class SnapNavSelectorHandler : SelectorHandler {
	
	public GameObject snapNavPanel;
	
	public GameObject prevButton;
	public GameObject nextButton;
	
	private Transform tmpObj;

	private int prevIndex = -1;
	
	new void Update() {
		base.Update();
		// prevIndex starts at -1, so the first frame always refreshes the dots.
		if (prevIndex!=currentIndex) {
			// Dot i is matched to carousel child i, so both need the same count.
			for (int i=0; i<snapNavPanel.transform.childCount; i++) {
				tmpObj = snapNavPanel.transform.GetChild(i);
				if (i==currentIndex) {
					tmpObj.FindChild("Full").gameObject.SetActive(true);
					if (i==0) {
						prevButton.SetActive(false);
						nextButton.SetActive(true);
					} else 
					if (i==snapNavPanel.transform.childCount-1) {
						prevButton.SetActive(true);
						nextButton.SetActive(false);
					} else {
						prevButton.SetActive(true);
						nextButton.SetActive(true);
					}
				} else {
					tmpObj.FindChild("Full").gameObject.SetActive(false);
				}
			}
			saveSelection();
			prevIndex = currentIndex;
		}
	}
	
	public void moveNext() {
		// Writes the neighbour's name as the saved selection and reuses restoreSelection to snap
		// to it.
		PlayerPrefs.SetString(selectionProperty, this.transform.GetChild(currentIndex+1).name);
		restoreSelection();
	}
	
	public void movePrevious() {
		PlayerPrefs.SetString(selectionProperty, this.transform.GetChild(currentIndex-1).name);
		restoreSelection();
	}
}
