/*
 * Turns a tap or a left mouse click into the player's jump: a press starts a jump and deactivates
 * two balloon objects, and a release ends the jump. Touch input is read on mobile devices, and
 * mouse input is read in the editor and on desktop.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    PlayerHandler _player;
    BalloonScript _ballon1;
    BalloonScript _ballon2;
    bool isMobile = true;

    // Use this for initialization
    void Start()
    {
        if(Application.isMobilePlatform)
        {
            isMobile = true;
        }
        else
        {
            isMobile = false;
        }

        if(Application.isEditor)
        {
            isMobile = false;
        }

        _player = GameObject.Find("Player").GetComponent<PlayerHandler>();

        // Keeps only the first two objects tagged Ballons; any further ones are ignored.
        int counter = 0;
        foreach (GameObject ballon in GameObject.FindGameObjectsWithTag("Ballons"))
        {
            counter++;

            switch(counter)
            {
                case 1: 
                    _ballon1 = ballon.GetComponent<BalloonScript>();
                    break;

                case 2:
                    _ballon2 = ballon.GetComponent<BalloonScript>();
                    break;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if(isMobile)
        {
            int touchCount = Input.touchCount;
            
            // Index of the last touch. With no touches it becomes -1 and nothing is read, so only
            // the newest finger drives the jump.
            touchCount--;
            if(touchCount >=0)
            {
                if(Input.GetTouch(touchCount).phase == TouchPhase.Began)
                {
                    handleInteraction(true);
                }
                
                if(Input.GetTouch(touchCount).phase == TouchPhase.Ended)
                {
                    handleInteraction(false);
                }
            }
        }
        else
        {
            if(Input.GetMouseButtonDown(0))
            {
                handleInteraction(true);
            }

            if(Input.GetMouseButtonUp(0))
            {
                handleInteraction(false);
            }
        }
    }

    void handleInteraction(bool starting)
    {
        if(starting)
        {
            _player.jumpStarted();
            // Both balloons must have been found in Start, because they are called on every press.
            _ballon1.Deactivate();
            _ballon2.Deactivate();
        }
        else
        {
            _player.jumpReleased();
        }
    }
}
