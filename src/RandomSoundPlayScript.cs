/*
 * Plays one random AudioSource from this object at random intervals between minInterval and
 * maxInterval, each play scheduling the next.
 */
using UnityEngine;

public class RandomSoundPlayScript : MonoBehaviour {
		
	private AudioSource[] audios;
	private int size;	

	public float minInterval= 1.0f;
	public float maxInterval= 10.0f;
	
	PlayerHandler plHandle;
	public bool playOnlyPlayerAlive;
	public bool playNearCamera;
	public Camera mainCamera;
	
	// Use this for initialization
	void Start () {
		audios=GetComponents<AudioSource>();
		size=audios.Length;
		Invoke("PlayRandom",Random.Range(minInterval,maxInterval));
		plHandle=GameObject.Find("Player").GetComponent<PlayerHandler>();
	}	

	void PlayRandom(){
		if (playOnlyPlayerAlive && plHandle.IsDead) {
			// Returning here also ends the cycle, as no next call is scheduled.
			return;
		}
		if (size>0) {
			int i=Random.Range(0,size);
			if (playNearCamera) {
				// Plays only when the camera is within 12 units horizontally.
				if (Mathf.Abs(mainCamera.transform.position.x-transform.position.x)<12) {
					audios[i].Play();
				}
			} else {
				audios[i].Play();
			}
			Invoke("PlayRandom",Random.Range(minInterval,maxInterval));
		}
	}
	
	}
