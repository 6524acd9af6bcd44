/*
 * Fits a BoxCollider2D to a row of tiles whose count and tile width are passed in by the caller.
 */
using UnityEngine;

public class buildingColliderScript : MonoBehaviour
{
	public float height;
	public bool includeBaseTile;
	public Vector2 offset;
	private float width;
	private float xOffset;
	private BoxCollider2D coldr;

	// Use this for initialization
	void Start ()
	{
		coldr = GetComponent<BoxCollider2D> ();
		if (coldr == null) {
			Debug.LogError("Collider for "+name + " not found ");
		}
	}

	public void RecalculateCollider (float tileWidth, int middleCounter)
	{
		// Example with tileWidth 2 and middleCounter 3: including the base tile gives width 10 and
		// x offset 4, otherwise width 8 and x offset 5. The offset.x value then shrinks the size
		// and shifts the centre.
		if (includeBaseTile) {
			width = (middleCounter+2)*tileWidth;
			xOffset = (width-tileWidth)/2;
		}
		else{
			width = (middleCounter+1)*tileWidth;
			xOffset = (width+tileWidth)/2;
		}
		
		coldr.size = new Vector2 (width-offset.x, height);
		coldr.offset = new Vector2 (xOffset+offset.x, offset.y);
	}
}
