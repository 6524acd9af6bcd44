/*
 * Plays this object's AudioSource when a 2D trigger is entered, optionally only by the
 * Player-tagged collider, without restarting a clip that is already playing.
 */
using UnityEngine;

public class OnCollisionSoundHandler : MonoBehaviour {

    AudioSource asource;
    public bool onlyPlayer = true;

    // Use this for initialization
    void Start () {
        this.asource = gameObject.GetComponent<AudioSource> ();
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        // With onlyPlayer false, any collider entering the trigger plays the sound.
        if (onlyPlayer) {
            if (other.tag == "Player") {
                this.PlaySound ();
            }
        } else {
            this.PlaySound ();
        }
    }

    public void PlaySound () {
        if (this.asource != null && !this.asource.isPlaying) {
            this.asource.Play ();
        }
    }
}
