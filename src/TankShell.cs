/*
 * Handles a fired shell's lifetime and impact. Start destroys the shell after destroyTime seconds.
 * A hit on an object tagged OtherPlayerCar or Player stops the shell, plays the impact particles
 * at the hit object, disables the collider and may ask GameManager for slow motion. Hits on
 * opponents also count in GameManager.I.tankHits and report the distance from the player.
 * countTank blocks both branches for 0.8 seconds after an opponent hit.
 */
using UnityEngine;
using System.Collections;

public class TankShell : MonoBehaviour 
{
	public GameObject impactParticle;
	private float destroyCounter;
	public float destroyTime = 5.0f;

	bool countTank = true;
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(DestroyGO(gameObject));
	}

	IEnumerator DestroyGO(GameObject g)
	{
		yield return new WaitForSeconds(destroyTime);
		Destroy(g);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Re-arms counting 0.8 seconds after an opponent hit; until then further collisions on this
	/// shell are ignored.
	/// </summary>
	IEnumerator CountTankRefresh()
	{
		yield return new WaitForSeconds(0.8f);

		countTank = true;
	}

	void OnCollisionEnter(Collision col)
	{
		if(countTank && col.gameObject.tag == "OtherPlayerCar")
		{
			GameManager.I.tankHits++;
			countTank = false;

			float distance = Vector3.Distance(GameManager.I.playerObject.transform.position, col.transform.position);
			SimulatorManager.I.gameObject.SendMessage("ShowDistanceLabel", distance, SendMessageOptions.DontRequireReceiver);

			StartCoroutine(CountTankRefresh());

			GetComponent<TrailRenderer>().enabled = false;
			GetComponent<LineRenderer>().enabled = false;
			// Kinematic stops physics from moving the shell any further after impact.
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
			impactParticle.SetActive(true);
			impactParticle.transform.position = col.transform.position;
			impactParticle.GetComponent<ParticleSystem>().Play();
			gameObject.GetComponent<SphereCollider>().enabled = false;
			
			// Runs alongside the timer from Start; whichever finishes first removes the shell.
			StartCoroutine(DestroyGO(gameObject));
			
			// Integer Random.Range excludes its upper bound, so values run from 1 to 99 and only
			// 67 to 99 pass: 33 of 99 outcomes, one in three.
			int sloMoChance = Random.Range(1,100);
			if(sloMoChance > 66)
			{
				GameManager.I.SendMessage("SloMo",col.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}

		if(countTank && col.gameObject.tag == "Player")
		{

			GetComponent<TrailRenderer>().enabled = false;
			GetComponent<LineRenderer>().enabled = false;
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
			impactParticle.SetActive(true);
			impactParticle.transform.position = col.transform.position;
			impactParticle.GetComponent<ParticleSystem>().Play();
			gameObject.GetComponent<SphereCollider>().enabled = false;
			
			StartCoroutine(DestroyGO(gameObject));
			
			int sloMoChance = Random.Range(1,100);
			if(sloMoChance > 66)
			{
				GameManager.I.SendMessage("SloMo",col.gameObject, SendMessageOptions.DontRequireReceiver);
			}

		}
	}

	/// <summary>
	/// Unparents the particle object so that it outlives the shell, then destroys it destroyTime
	/// seconds later.
	/// </summary>
	void SpawnMiniExplosion(Transform t)
	{
		impactParticle.transform.SetParent(null);
		impactParticle.transform.position = t.transform.position;
		impactParticle.SetActive(true);
		impactParticle.GetComponent<ParticleSystem>().Play();
		StartCoroutine(DestroyGO(impactParticle.gameObject));
	}
}
