using UnityEngine;

/// <summary>
/// Aims when target is within weaponRange; needs target set, or TargetInRange throws.
/// </summary>
public class TankTurret : MonoBehaviour 
{
	public GameObject turret;
	public GameObject barrel;
	private Quaternion aimRotation;
	public bool aiming;


	public Transform target;
	public float weaponRange = 20.0f;
	public float weaponAimSpeed = 5.0f;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		aiming = TargetInRange();
		if(aiming)
		{
			AimAtTarget();
			// The turret turns toward the aim by at most weaponAimSpeed degrees a frame, then keeps
			// only its yaw; the barrel takes the target's pitch.
			turret.transform.rotation = Quaternion.RotateTowards(turret.transform.rotation, aimRotation, weaponAimSpeed);

			Quaternion flippedRot = new Quaternion(-aimRotation.x, -aimRotation.y, -aimRotation.z, -aimRotation.w);
			Vector3 targetDir = target.position - this.transform.position;
			Quaternion targetRot = Quaternion.LookRotation(targetDir);
			Vector3 rotationAngle = targetRot.eulerAngles;
			turret.transform.localEulerAngles = new Vector3(0, turret.transform.localEulerAngles.y, 0);
			barrel.transform.localEulerAngles = new Vector3(rotationAngle.x, 0, 0);
			
			if(this.transform.rotation == aimRotation || this.transform.rotation == flippedRot)
			{
				aiming = false;
			}
		}
	}
	
	void AimAtTarget()
	{
		aimRotation = Quaternion.LookRotation(target.transform.position - this.transform.position);
	}
	
	bool TargetInRange() 
	{
		Vector3 t = target.transform.position;
		// Compares squared distances to avoid a square root; range 20 means sqrMagnitude under
		// 400.
		if((t - this.transform.position).sqrMagnitude <  (weaponRange * weaponRange))
		{
			return true;
		}
		return false;
	}
	
}
