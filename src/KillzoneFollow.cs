/*
 * Follows the target like Camera2DFollow, with the same look-ahead and SmoothDamp, but takes its
 * lower limit from the main camera's Camera2DFollow each step. This keeps the object at the same
 * vertical offset from the camera's floor as shifting sets.
 */
using UnityEngine;

public class KillzoneFollow : MonoBehaviour {

    public Transform target;
    public float damping = 1;
    public float lookAheadFactor = 3;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.1f;
    private float minY;
    public Vector3 shifting;
    private float m_OffsetZ;
    private Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;
    private Camera2DFollow _c2f;

    // Use this for initialization
    void Start () {
        m_LastTargetPosition = target.position;
        // Depth gap to the target is fixed from the start.
        m_OffsetZ = (transform.position - target.position).z;
        transform.parent = null;
        // Needs the main camera to carry Camera2DFollow, since FixedUpdate reads it every step.
        _c2f = Camera.main.GetComponent<Camera2DFollow>();
    }
	
	void FixedUpdate () {
        // only update lookahead pos if accelerating or changed direction
        float xMoveDelta = (target.position - m_LastTargetPosition).x;

        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

        if (updateLookAheadTarget)
        {
            m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
        }
        else {
            m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
        }
        // Recomputed each step so a change to the camera's minY follows at once; e.g. a camera
        // minY of 2 and shifting.y of -5 give a floor of -3.
        minY = _c2f.minY+ shifting.y;
        Vector3 aheadTargetPos = target.position + m_LookAheadPos + Vector3.forward * m_OffsetZ + shifting;
        if (aheadTargetPos.y < minY)
        {
            aheadTargetPos = new Vector3(aheadTargetPos.x, minY, aheadTargetPos.z);
        }
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);

        transform.position = newPos;

        m_LastTargetPosition = target.position;
	}
}
