/*
 * Moves this object each physics step toward a point ahead of the target in its horizontal
 * direction of travel, smoothed by SmoothDamp and held at or above minY. The look-ahead is set
 * when the target moves fast enough in x and otherwise decays toward zero.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour {

    public Transform target;
    public float damping = 1;
    public float lookAheadFactor = 3;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.1f;
    public float minY;
    public Vector3 shifting;
    private float m_OffsetZ;
    private Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;

    // Use this for initialization
    void Start () {
        m_LastTargetPosition = target.position;
        // Keeps the starting z gap so the follower stays at a fixed depth from the target.
        m_OffsetZ = (transform.position - target.position).z;
        transform.parent = null;
    }
	
	void FixedUpdate () {
        // only update lookahead pos if accelerating or changed direction
        float xMoveDelta = (target.position - m_LastTargetPosition).x;

        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

        if (updateLookAheadTarget)
        {
            // Example: factor 3 and an x step of -0.2, over the 0.1 threshold, give a look-ahead
            // of (-3, 0, 0).
            m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
        }
        else {
            m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
        }

        Vector3 aheadTargetPos = target.position + m_LookAheadPos + Vector3.forward * m_OffsetZ+shifting;
        if (aheadTargetPos.y < minY) {
            aheadTargetPos = new Vector3(aheadTargetPos.x,minY,aheadTargetPos.z);
        }
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);

        transform.position = newPos;

        m_LastTargetPosition = target.position;
	}
}
