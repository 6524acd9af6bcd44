using UnityEngine;

/// <summary>
/// A sagging cable drawn on the LineRenderer between two end points.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class CruvedLineScript : MonoBehaviour {

	public Transform startPoint;
	public Transform endPoint;
	public float sag = 0.3f;
	public int segments = 10;

	private Vector3 drawnStart, drawnEnd;

	/// <summary>
	/// Redraws the curve through the end points' current places; the middle hangs sag lower.
	/// </summary>
	public void Refresh () {
		LineRenderer line = GetComponent<LineRenderer>();
		drawnStart = startPoint.position;
		drawnEnd = endPoint.position;
		line.positionCount = segments + 1;
		for (int i=0; i<=segments; i++) {
			float t = (float)i/segments;
			Vector3 point = Vector3.Lerp(startPoint.position, endPoint.position, t);
			point.y -= sag*4*t*(1-t);
			line.SetPosition(i, point);
		}
	}

	/// <summary>
	/// A drawn cable whose ends have moved since (its support placed into a new gap) is drawn again there.
	/// </summary>
	void LateUpdate () {
		if (GetComponent<LineRenderer>().positionCount > 0 && (startPoint.position != drawnStart || endPoint.position != drawnEnd)) {
			Refresh();
		}
	}
}
