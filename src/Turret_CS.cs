/*
 * Aims a turret at target each frame. The body turns only about its own up axis, and the gun
 * pitches within maxGunAngle of its start rotation, both at capped degrees per second. Target
 * search runs once a second after a three-second delay. The player's turret picks the nearest
 * living AI from ArenaEndlessManager. In TankRunMode the turret acts as AI: it targets the player,
 * adds random aim jitter and fires through TankShellFire every fireTimer seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Turret_CS : MonoBehaviour 
{
	public bool revertCannonY;
	public bool isAi;

	public Transform target;
	public Transform gun;

	private Quaternion qTurret;
	private Quaternion qGun;
	private Quaternion qGunStart;
	private Transform trans;

	public float turretDegreesPerSecond = 45f;
	public float gunDegreesPerSecond = 45f;
	public float maxGunAngle = 45f;

	public bool canSeek = true;

	public float yDownOffset = 2.0f;

	ArenaEndlessManager aem;

	public float timeSinceStart;
	public float timeSinceLastMessage;
	private float nextBroadcastTime;
	public float msgTimeDiff;
	private float currentTimerTime;
	
	/// <summary>
	/// Seconds the AI waits between shots, counted only while it has a target.
	/// </summary>
	float fireTimer = 3.0f;
	
	private bool coolingDown;

	public List<Transform> targets = new List<Transform>();
	// Use this for initialization
	void Start () 
	{
		trans = transform;
		// Reference rotation for the maxGunAngle limit.
		qGunStart = gun.transform.localRotation;
		aem = SimulatorManager.I.GetComponent<ArenaEndlessManager>();
		isAi = false;
		if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankRunMode)
		{
			isAi = true;
		}

		canSeek = true;


		// Invoked by name: the first search runs after 3 seconds, then every second.
		if(!isAi)
			InvokeRepeating("FindClosestTarget", 3, 1);
		else
			InvokeRepeating("FindAnyClosestTarget", 3, 1);

	}
	
	// Update is called once per frame
	void Update () 
	{
		// A locked target (canSeek false) that dies flips the UI toggle back. The target is then
		// cleared, so the next search can pick again.
		if(target != null && !canSeek)
		{
			if(target.GetComponent<DamageManager>())
			{
				if(target.GetComponent<DamageManager>().isDead)
				{
					TankLockTarget tlt = FindObjectOfType(typeof(TankLockTarget)) as TankLockTarget;
					tlt.LockToggleOnClick();

					//RESET
					target = null;
					canSeek = true;

				}
			}

		}



		if(target)
		{
			//DrawRay Gun
			Debug.DrawRay(gun.position, gun.forward * 100);

			// yDist is the target's height along the turret's up axis. Removing it gives a point
			// level with the turret, so the turret only yaws. For a turret at the origin with
			// world up and a target at (10,3,0), yDist is 3 and yDiff is (10,0,0).
			float yDist = Vector3.Dot(trans.up, target.position - trans.position);
			Vector3 yDiff = target.position - trans.up * yDist;

			qTurret = Quaternion.LookRotation(yDiff - trans.position, transform.up);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, qTurret, turretDegreesPerSecond * Time.deltaTime);

			// Local gun direction, with height as y and flat distance as z. In the example above,
			// vx is (0,3,10), which tilts the gun by about 17 degrees.
			Vector3 vx = new Vector3(0, yDist , (yDiff - transform.position).magnitude);

			if(isAi)
			{
				// Adds up to one unit of sideways error to the AI's gun direction.
				vx = new Vector3(vx.x + Random.Range(-1f,1f), vx.y, vx.z);
			}
			
		
			if(revertCannonY)
			{
				vx = new Vector3(vx.x * -1, vx.y , vx.z);
			}

			qGun = Quaternion.LookRotation(vx);
			
			// Beyond the limit, the gun keeps its last rotation rather than clamping to the edge.
			if (Quaternion.Angle(qGunStart, qGun) <= maxGunAngle)
			{
				gun.localRotation = Quaternion.RotateTowards(gun.localRotation, qGun, gunDegreesPerSecond * Time.deltaTime);
			}
			
			
			if(isAi)
			{
				// The AI fires on the first targeted frame, then counts fireTimer seconds before
				// the next shot.
				if(coolingDown)
				{
					currentTimerTime += Time.deltaTime;
					
					if(currentTimerTime >= fireTimer)
					{
						coolingDown = false;
						
						currentTimerTime = 0;
					}
				}
				else
				{
					//SHOOT EXACTLY WHEN READY
					GetComponent<TankShellFire>().FireProjectile();
					
					coolingDown = true;
				}
			}
			
			
		}
	}



	void OnTriggerEnter(Collider col)
	{
	}

	void OnTriggerExit(Collider col)
	{
	}


	/// <summary>
	/// Returns Infinity for an empty array.
	/// </summary>
	float MinValue(float[] values)
	{
		float minValue = Mathf.Infinity;
		for (int i = 0; i < values.Length; i++)
		{
			minValue = Mathf.Min(minValue, values[i]);
		}
		
		return minValue;
	}
	
	void FindClosestTarget()
	{
		// While locked, the current target is kept and no search runs.
		if(!canSeek) return;

		SimulatorManager.I.SendMessage("CleanUpOpponents", SendMessageOptions.DontRequireReceiver);

		if(aem.aiTransforms.Length > 0)
		{
			float[] distances = new float[aem.aiTransforms.Length];		
			int i = 0;
			
			foreach (Transform potentialTarget in aem.aiTransforms)
			{
				distances[i++] = (potentialTarget.position - transform.position).sqrMagnitude;
			}
			
			float minDist = MinValue(distances);
			
			// Among entries equal to the minimum, the last living one wins. If none is alive,
			// closestId stays 0 and index 0 is chosen.
			int closestId = 0, id = 0;		
			foreach (float dist in distances)
			{
				if (dist == minDist)
				{
					if(!aem.aiTransforms[id].GetComponent<DamageManager>().isDead)
						closestId = id;
				}
				id++;
			}
			
			target = aem.aiTransforms[closestId];
		}
		else
		{
			target = null;
		}
	}

	void FindAnyClosestTarget()
	{
		targets.Add(GameManager.I.playerObject.transform);

		if(targets.Count > 0)
		{
			float[] distances = new float[targets.Count];		
			int i = 0;
			
			foreach (Transform potentialTarget in targets)
			{
				// Null entries keep their slot at Infinity, so they never count as the nearest.
				if(potentialTarget != null)
				{
					distances[i++] = (potentialTarget.position - transform.position).sqrMagnitude;
				}
				else distances[i++] = Mathf.Infinity;
			}
			
			float minDist = MinValue(distances);
			
			int closestId = 0, id = 0;		
			foreach (float dist in distances)
			{
				if (dist == minDist)
				{
					if(!targets[id].GetComponent<DamageManager>().isDead)
						closestId = id;
				}
				id++;
			}
			
			target = targets[closestId];
		}
		else
		{
			target = null;
		}
	}

	/// <summary>
	/// Assigns only when the value changes, so repeated calls with the same state do nothing.
	/// </summary>
	public void SetCanSeek(bool status)
	{
		if(canSeek != status)
		{
			canSeek = status;
		}
	}
}
