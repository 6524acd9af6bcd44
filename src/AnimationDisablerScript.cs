/*
 * Runs the Animator only while this object's renderer is visible to a camera, optionally disabling
 * it at start.
 */
using UnityEngine;

public class AnimationDisablerScript : MonoBehaviour {

	Animator _anim;
	public bool disableOnStart=true;

	void Start () {
		_anim = GetComponent<Animator> ();
		if (disableOnStart) {
			_anim.enabled=false;
		} 
	}

	void OnBecameVisible() {
		_anim.enabled=true;
	}

	void OnBecameInvisible() {
		_anim.enabled=false;
	}

}
