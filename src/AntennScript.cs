/*
 * Lets the antenna swing on its hinge only while a camera sees its renderer, and makes it
 * kinematic when unseen, also disabling the hinge if needReset is set.
 */
using UnityEngine;

public class AntennScript: MonoBehaviour {

	Rigidbody2D m_rigidbody;
	private HingeJoint2D m_hingeJoint;

	public bool needReset = false;
	
	private void Start()
	{
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_hingeJoint = GetComponent<HingeJoint2D>();
	}

	void OnBecameVisible()
	{
		m_rigidbody.isKinematic = false;
		m_hingeJoint.enabled = true;
	}
	
	void OnBecameInvisible()
	{
		if (needReset)
		{
			m_hingeJoint.enabled = false;
		}

		m_rigidbody.isKinematic = true;
	}
}
