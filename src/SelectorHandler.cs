/*
 * Turns the children of this object into a horizontal carousel seen by the main camera. Each frame
 * resizer picks the child nearest the camera's x as current and scales children by that distance,
 * and while lerp is set Update slides the container until current sits at the camera's x. The
 * selected child's name is kept in PlayerPrefs under selectionProperty. mainCamera is found in
 * OnEnable, which Unity runs before Start, so init and Update can use it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectorHandler : MonoBehaviour {

    public string selectionProperty = "snapSelection";
	
	// менее 1
	public float targetScale = 0.6f;
	
	public float minSensiveDistance = 0.001f;
	private float averageDist;
	/// <summary>
	/// Timing comes from realtimeSinceStartup, so the snap works even when timeScale is 0.
	/// </summary>
	private float prevTime, ownDeltaTime;

	/// <summary>
	/// Child nearest the camera, set by resizer each frame and by restoreSelection.
	/// </summary>
	protected Transform current;
	
	public bool updateable = true;

	protected bool lerp = false;

	public float speedKoeff = 2f;
	
	private Vector3 curTargetPos;

	protected GameObject mainCamera;
	
	protected float cameraX;

	protected int currentIndex = 0;

	void Start () {
		init();
		prevTime = Time.realtimeSinceStartup;
	}

	void OnEnable() {
		prevTime = Time.realtimeSinceStartup;
		mainCamera = GameObject.Find("Main Camera");
		restoreSelection();
	}
	
	/// <summary>
	/// Average spacing between neighbouring children sets the scaling range; the first child adds 0
	/// to the sum, so it is divided by the gaps.
	/// </summary>
	private void init() {
		Transform current = this.transform.GetChild(0);
		float sum = 0;
		int count = 0;
		for (int i=0; i<this.transform.childCount; i++) {
			count++;
			sum+=Mathf.Abs(this.transform.GetChild(i).position.x - current.position.x);
			current = this.transform.GetChild(i);
		}
		// Example: children at x 0, 2 and 5 give a sum of 0 + 2 + 3 = 5 over 2 gaps, so
		// averageDist is 2.5.
		averageDist = sum/(count-1);
		// updateable decides whether the ScrollRect can be dragged sideways.
		this.GetComponentInParent<ScrollRect>().horizontal = updateable;
		restoreSelection();
	}

	private float minDist = 10000;
	
	private float scale;
	private float absX;
	
	protected void Update () {
		resizer();
		ownDeltaTime = Time.realtimeSinceStartup - prevTime;
		prevTime = Time.realtimeSinceStartup;
		if (lerp) {
			// The target puts current exactly at the camera's x by shifting the container by their
			// gap.
			curTargetPos = new Vector3(this.transform.position.x - current.position.x + cameraX, this.transform.position.y, this.transform.position.z);
			// The fraction is frame time times speedKoeff, so each frame closes a share of the gap
			// and the motion slows near the end.
			this.transform.position = Vector3.Lerp(this.transform.position, curTargetPos, ownDeltaTime*speedKoeff);
			// Within minSensiveDistance it jumps onto the target and stops snapping.
			if (Vector3.Distance(this.transform.position, curTargetPos)<minSensiveDistance) {
				this.transform.position = curTargetPos;
				lerp = false;
			}
		}
	}

	public void OnDragOver() {
		// Turns snapping back on; OnDragStart turns it off.
		lerp = true;
	}
	
	public void OnDragStart() {
		lerp = false;
	}
	
	private void resizer() {
		scale = targetScale;
		absX = 0;
		minDist = 10000;
		cameraX = mainCamera.transform.position.x;
		// minDist resets each call, so current is chosen afresh; on a tie the earlier child wins.
		for (int i=0; i<this.transform.childCount; i++) {
			absX = Mathf.Abs(cameraX-this.transform.GetChild(i).position.x);
			if (absX<minDist) {
				minDist = absX;
				current = this.transform.GetChild(i);
				currentIndex = i;
			}
			
			if (absX<averageDist) {
				// Example: targetScale 0.6, averageDist 2 and a child 1 unit from the camera give
				// 0.6 + 0.4 × 0.5 = 0.8; a child at the camera gets 1.
				scale = targetScale + (1-targetScale)*(1-absX/averageDist);
			} else {
				scale = targetScale;
			}		
			this.transform.GetChild(i).localScale = new Vector3(scale, scale, 1);
		}
	}
	
	public virtual void saveSelection() {
		// Saved by name, so children need distinct names for restoreSelection to find the right
		// one.
		PlayerPrefs.SetString(selectionProperty, current.name);
	}
	
	protected virtual void restoreSelection() {
		string curName = PlayerPrefs.GetString(selectionProperty);
		if (curName==null) {
			return;
		}
		for (int i=0; i<this.transform.childCount; i++) {
			if (curName.Equals(this.transform.GetChild(i).name)) {
				current = this.transform.GetChild(i);
				currentIndex = i;
				cameraX = mainCamera.transform.position.x;
				curTargetPos = new Vector3(this.transform.position.x - current.position.x + cameraX, this.transform.position.y, this.transform.position.z);
				// A 100-unit step reaches the aligned position unless the gap is larger than that.
				this.transform.position = Vector3.MoveTowards(this.transform.position, curTargetPos, 100f);
				// Then local y and z are reset to 0, keeping only the horizontal shift.
				this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0, 0);
				current.localScale = new Vector3(1, 1, 1);
				// lerp finishes the alignment if the jump fell short.
				lerp = true;
			}
		}
	}
	
}
