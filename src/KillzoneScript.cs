/*
 * Whenever a collider tagged Player enters this trigger, reports the player's death to the
 * RespawnHandler on the object tagged ContinueRunQuestionPan.
 */
using UnityEngine;

public class KillzoneScript : MonoBehaviour
{
    private RespawnHandler respawnHandler;

    // Use this for initialization
    void Start()
    {
        respawnHandler = GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            respawnHandler.playerDie();
        }
    }
}
