/*
 * The same hinge settings as PartJoint, except the axis defaults to right instead of up.
 */
using UnityEngine;

[System.Serializable]
public class PartJointAI{
	public Vector3 hingeAnchor;
	public bool useLimits;
	public float minLimit;
	public float maxLimit;
	public Vector3 hingeAxis = Vector3.right;
	public float bounciness = 1f;
	public bool useSpring = true;
	public float springTargetPosition = 1f; 
	public float springForce = 1f; 
	public float springDamper = 1f;   
}
