/*
 * While visible, moves the object up or down a little each physics step and flips direction once
 * it leaves the minY to maxY band.
 */
using UnityEngine;

public class HoveringScript : MonoBehaviour {

    public float hoveringSpeed=5;
    private float direction= 0.001f;
    public float maxY=5;
    public float minY;
    public bool isVisible;

	void Start () {
	
	}
	
	void FixedUpdate () {
        if (isVisible) {
            // With the defaults each step is 0.001 × 5 = 0.005 units.
            transform.position = new Vector3(transform.position.x, transform.position.y + direction * hoveringSpeed, transform.position.z);

            if (transform.position.y > maxY || transform.position.y < minY) {
                direction *= -1;
            }
        }
	}

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
