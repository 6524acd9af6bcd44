/*
 * Plays a randomly chosen AudioSource on this object every targetAudioDelay seconds, never the
 * same one twice in a row.
 */
using UnityEngine;

public class MainMenuSoundsHandler : MonoBehaviour {

    AudioSource[] audioSources;

    private float audioDelay = 0f;
    public float targetAudioDelay = 5.0f;
    public int nextAudioSource = 1;


    // Use this for initialization
    void Start () {
        this.audioSources = gameObject.GetComponents<AudioSource> ();

    }

    // Update is called once per frame
    void Update () {
        audioDelay += Time.deltaTime;
        if (targetAudioDelay < audioDelay) {
            int playedSource = nextAudioSource;
            audioDelay = 0f;
            this.audioSources [playedSource].Play ();
            while (playedSource == nextAudioSource) {
                // Range(0, 5) yields 0 to 4, so the object needs at least five AudioSource
                // components; the loop redraws until the index differs from the one just played.
                nextAudioSource = UnityEngine.Random.Range (0, 5);
            }
        }
    }
}
