/*
 * When the Player enters the trigger, fires the one-shot animation trigger and three seconds later
 * moves the object to fixed coordinates.
 */
using UnityEngine;

public class ExplosionHandler : MonoBehaviour {

	Animator _anim;
	int _onceTrigger = Animator.StringToHash ("onceTrigger");

	// Use this for initialization
	void Start () {
	   _anim=GetComponent<Animator>();
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if (other.tag=="Player" && _anim!=null) {
			_anim.SetTrigger(_onceTrigger);
			Invoke("Remove",3.0f);		
		}
	}

	void Remove(){
		transform.position=new Vector3(-20.0f,-60f,transform.position.z);		
	}
}
