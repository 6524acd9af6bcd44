/*
 * Specializes the snapping carousel to remember a costume by its costumeIndex through
 * CostumeSelector instead of by child name, and to snap back to that costume when it is enabled.
 */
using UnityEngine;

public class CostumeSelectorHandler : SelectorHandler {
	public override void saveSelection() {
		// A locked costume is not saved, so the stored index keeps its last open value.
		if (current.GetComponent<ElementHandler>().isOpened()) {
			CostumeSelector.setCurrentCostumeIndex(current.GetComponent<ElementHandler>().costumeIndex);
		}
	}
	
	protected override void restoreSelection() {
		ElementHandler[] cntrElem = this.GetComponentsInChildren<ElementHandler>();
		foreach (ElementHandler elem in cntrElem) {
			int costumeIndex = CostumeSelector.getCurrentCostumeIndex();
			if (elem.costumeIndex==costumeIndex) {
				current = elem.transform;
				cameraX = mainCamera.transform.position.x;
				// Shifts the container by the gap between the camera and the matched element, so
				// that element lands at the camera's x at once; lerp then keeps it snapped.
				this.transform.position = new Vector3(cameraX + this.transform.position.x - current.position.x, this.transform.position.y, this.transform.position.z);
				current.localScale = new Vector3(1f, 1f, 1f);
				lerp = true;
			}
		}
	}
}
