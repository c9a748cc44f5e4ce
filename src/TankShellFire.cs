/*
 * Fires shells. FireProjectile plays the smoke particles and sound, spawns Projectile at
 * Launcher's position and rotation, and pushes it with an impulse of shellForce along its forward
 * axis. Update calls it when G is pressed.
 */
using UnityEngine;

public class TankShellFire : MonoBehaviour
{
	[Header("Effects")]
	public GameObject smokeEffect;

	public GameObject Projectile;
	public Transform Launcher;
	public double ReloadTime = 1; 
	public float shellForce = 10000;
	
	bool Ready;
	double ReloadTimed;
	// Use this for initialization
	void Start () {
		ReloadTimed = 0; 

	}
	
	// Update is called once per frame
	void Update () {
		CheckReload();
		if (Input.GetKeyDown(KeyCode.G))
		{
			FireProjectile();
		}
		// ReloadTimed grows by 0.1 per frame, not per second, so with ReloadTime 1 Ready is set
		// after roughly eleven frames and cleared on the next frame.
		if (Ready)
			Ready = false;
		else
			ReloadTimed += .1; 
			
	}

	public void FireProjectile()
	{
		smokeEffect.GetComponent<ParticleSystem>().Play();
		smokeEffect.GetComponent<AudioSource>().PlayOneShot(smokeEffect.GetComponent<AudioSource>().clip);

		GameObject shell = (GameObject)Instantiate(Projectile, Launcher.gameObject.transform.position , Launcher.gameObject.transform.rotation);
		shell.GetComponent<Rigidbody>().AddForce(shell.transform.forward * shellForce, ForceMode.Impulse); 
		
	}
	void CheckReload()
	{
		if (ReloadTimed > ReloadTime)
		{
			ReloadTimed = 0;
			Ready = true;
		}
	}
}
