/*
 * Serializable hinge settings: anchor, axis defaulting to up, optional angle limits, bounciness
 * and a spring enabled by default.
 */
using UnityEngine;

[System.Serializable]
public class PartJoint{
	public Vector3 hingeAnchor;
	public bool useLimits;
	public float minLimit;
	public float maxLimit;
	public Vector3 hingeAxis = Vector3.up;
	public float bounciness = 1f;
	public bool useSpring = true;
	public float springTargetPosition = 1f; 
	public float springForce = 1f; 
	public float springDamper = 1f;   
}
