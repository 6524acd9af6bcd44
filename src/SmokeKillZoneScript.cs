/*
 * A kill zone: when the player enters, it shows a smoke object at its own position plus offset,
 * hides the player and freezes its control. It then asks for a screenshot after 0.3 seconds and
 * reports the death 0.75 seconds later.
 */
using UnityEngine;

public class SmokeKillZoneScript : MonoBehaviour 
{
    public GameObject smokes;
    public Vector3 offset;

    private ScreenshotManager sm;

    private RespawnHandler respawnHandler;

    private GameObject _player;

    public bool removeAfterKill = true;

	// Use this for initialization
	void Start () 
    {
        sm = GameObject.Find("gameLayer").GetComponent<ScreenshotManager>();

        respawnHandler = GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>();
        _player = GameObject.Find("Player");
	}
	
    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            smokes.transform.position = transform.position + offset;
            smokes.SetActive(true);

            _player.GetComponent<PlayerHandler>().isCatotonic = true;
            _player.SetActive(false);

            sm.DelayedScreenshot(0.3f);

            Invoke("Kill", 0.75f);
        }
    }

    private void Kill()
    {
        respawnHandler.playerDie();

        // When removeAfterKill is set, the zone is moved to x -20, y -60, keeping its z.
        if (removeAfterKill)
        {
            transform.position = new Vector3(-20f, -60f, transform.position.z);
        }
    }
}
