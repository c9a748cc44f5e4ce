/*
 * Places power-ups and coins under randomly chosen child spawn points, runs the effect of a
 * collected pickup, and sends it back to a new random point where it reappears after a delay.
 * Start collects the power-up points and SpawnCoins the coin points, so each must run before the
 * matching respawn coroutine indexes its array. Every effect coroutine shows powerUpLabel with its
 * own text and hides it after a wait. Coin totals and labels live on the ArenaEndlessManager found
 * on this same GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PowerUpManager : MonoBehaviour{

	/// <summary>
	/// Seconds before a power-up reappears; for coins it is the exclusive upper bound of a random
	/// whole-second wait.
	/// </summary>
	public int spawnDelay;
	public GameObject powerUpLabel;

	[Header("MedKit Variables")]
	public GameObject medKit;

	[Header("PowerUp Variables")]
	public Transform spawnPositions;
	public Transform[] spawnPosition;
	public GameObject[] powerUps;

	[Header("Coin Variables")]
	public Transform coinSpawnPositions;
	public Transform[] coinSpawnPosition;
	public GameObject[] coins;

	// Use this for initialization
	void Start () {		

		// Enumerating a Transform yields its direct children, so one slot per child is filled in
		// order.
		spawnPosition = new Transform[spawnPositions.childCount];
		int ctr = 0;
		foreach(Transform child in spawnPositions){
			spawnPosition[ctr] = child;
			ctr++;
		}

		// In tank and mech modes, power-ups that give health are left where they are and not
		// placed.
		bool mechOrTank = false;
		if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode){
			mechOrTank = true;
		}

		foreach(GameObject go in powerUps){

			if( mechOrTank == true &&  go.GetComponent<PowerUp>().giveHealth == true ){
				continue;
			}
			// An occupied point (one that already has a child) triggers a single redraw; the
			// second index is taken as it stands.
			int rand = Random.Range(0, spawnPosition.Length);
			if(spawnPosition[rand].transform.childCount > 0){
				Debug.Log("Already occupied spawn transform, calculating new one...");
				rand = Random.Range(0, spawnPosition.Length);
			}
			go.transform.position = spawnPosition[rand].transform.position;
			// Parenting marks the point as occupied for later draws.
			go.transform.SetParent(spawnPosition[rand].transform);
		}

	}

	/// <summary>
	/// Hides the pickup at once; the coroutine moves it and re-enables it later.
	/// </summary>
	public void SendPowerUpToRespawn(GameObject g){
		g.SetActive(false);
		StartCoroutine(AssignNewPowerUpPosition(g));
	}

	public void SendCoinToRespawn(GameObject g){
		g.SetActive(false);
		StartCoroutine(AssignNewCoinPosition(g));
	}

	public void SpawnCoins(){
		coinSpawnPosition = new Transform[coinSpawnPositions.childCount];
		int ctr = 0;
		foreach(Transform child in coinSpawnPositions){
			coinSpawnPosition[ctr] = child;
			ctr++;
		}


		foreach(GameObject go in coins){
			int rand = Random.Range(0, coinSpawnPosition.Length);

			if(coinSpawnPosition[rand].transform.childCount > 0){
				Debug.Log("Already occupied spawn transform, calculating new one...");
				rand = Random.Range(0, coinSpawnPosition.Length);
			}
			go.transform.position = coinSpawnPosition[rand].transform.position;
			go.transform.SetParent(coinSpawnPosition[rand].transform);
		}
	}

	IEnumerator AssignNewCoinPosition(GameObject g){
	
		int rand = Random.Range(0, coinSpawnPosition.Length);
		if(coinSpawnPosition[rand].transform.childCount > 0){
			Debug.Log("Already occupied spawn transform, calculating new one...");
			rand = Random.Range(0, coinSpawnPosition.Length);
		}
		
		g.transform.position = coinSpawnPosition[rand].transform.position;
		g.transform.SetParent(coinSpawnPosition[rand].transform);
		// Random.Range with ints excludes the upper bound: with spawnDelay 5 the wait is 1 to 4
		// seconds.
		yield return new WaitForSeconds(Random.Range(1, spawnDelay));
		g.SetActive(true);	
	}

	IEnumerator AssignNewPowerUpPosition(GameObject g){
		int rand = Random.Range(0, spawnPosition.Length);
		if(spawnPosition[rand].transform.childCount > 0){
			Debug.Log("Already occupied spawn transform, calculating new one...");
			rand = Random.Range(0, spawnPosition.Length);
		}
		g.transform.position = spawnPosition[rand].transform.position;
		g.transform.SetParent(spawnPosition[rand].transform);
		yield return new WaitForSeconds(spawnDelay);
		g.SetActive(true);	
	}

	public void CoinCollected(GameObject g){
		Debug.Log("POKUPIJO COIJN?");
		StartCoroutine(CoinCollectDelayed(g));
	}

	IEnumerator CoinCollectDelayed(GameObject g){
		// Needs ArenaEndlessManager on this GameObject; the count, cash and both labels are
		// updated immediately, before the coin respawns.
		ArenaEndlessManager aem = this.gameObject.GetComponent<ArenaEndlessManager>();

		aem.coinsCollectedCount++;
		aem.oppCounterLabel.text = "Coins collected: " + aem.coinsCollectedCount.ToString();
		aem.coinCashCollected += g.GetComponent<PowerUp>().coinValue;

		if(GameManager.I.isTestDrive){
			aem.dmgCounterLabel.color = Color.green;
			aem.dmgCounterLabel.text = "TEST DRIVE";
			
		}else{
			aem.dmgCounterLabel.text = "Cash Earned: $" + aem.coinCashCollected.ToString();
			
		}

		// The label shows for one second while the coin's own respawn wait runs in its separate
		// coroutine.
		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "+ $" + g.GetComponent<PowerUp>().coinValue + " cash";
		powerUpLabel.SetActive(true);

		SendCoinToRespawn(g);
		yield return new WaitForSeconds(1);
		powerUpLabel.SetActive(false);
	}

	//Repair
	public void RepairPowerUp(GameObject g){
		StartCoroutine(RepairPowerUpDelayed(g));
	}
	
	IEnumerator RepairPowerUpDelayed(GameObject g){

		// Repair is applied only when the player has an EVP VehicleDamage component.
		if(GameManager.I.playerObject.GetComponent<EVP.VehicleDamage>()){
			GameManager.I.playerObject.GetComponent<EVP.VehicleDamage>().RepairReset(2);
		}

		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "Repairing...";
		powerUpLabel.SetActive(true);
		SendPowerUpToRespawn(g);
		yield return new WaitForSeconds(1);
		powerUpLabel.SetActive(false);
		if(ArenaEndlessManager.Instance.player.currentDamage > ArenaEndlessManager.Instance.player.currentDamage / 2){
			ArenaEndlessManager.Instance.player.smokeParticle.SetActive(false);
		}
	}

	//Boost
	public void BoostPowerUp(GameObject g){
		// Boost runs the impulse coroutine, pushing the player forward by 20000 and up by 5000
		// impulse units in one step.
		StartCoroutine(ImpactPowerUpDelayed(g));
	}
	
	IEnumerator ImpactPowerUpDelayed(GameObject g){

		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "Booooooost!!...";
		GameManager.I.playerObject.GetComponent<Rigidbody>().AddForce(GameManager.I.playerObject.transform.forward * 20000, ForceMode.Impulse);
		GameManager.I.playerObject.GetComponent<Rigidbody>().AddForce(GameManager.I.playerObject.transform.up * 5000, ForceMode.Impulse);
		powerUpLabel.SetActive(true);
		SendPowerUpToRespawn(g);
		yield return new WaitForSeconds(3);
		powerUpLabel.SetActive(false);
	}

	IEnumerator BoostPowerUpDelayed(GameObject g){

		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "Boost Added...";
		GameManager.I.playerObject.GetComponent<PlayerHandler>().currentBoost += 100;
		powerUpLabel.SetActive(true);
		SendPowerUpToRespawn(g);
		yield return new WaitForSeconds(1);
		powerUpLabel.SetActive(false);
	}


	//Explosion
	public void ExplosionPowerUp(GameObject g){
		StartCoroutine(ExplosionPowerUpDelayed(g));
	}
	
	IEnumerator ExplosionPowerUpDelayed(GameObject g){

		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "BOOOM!!!";
		// The mesh is hidden first; the label appears and the power-up is sent to respawn only
		// after one second, and the mesh is shown again after another.
		g.GetComponent<MeshRenderer>().enabled = false;
		yield return new WaitForSeconds(1f);
		powerUpLabel.SetActive(true);
		SendPowerUpToRespawn(g);
		yield return new WaitForSeconds(1);
		powerUpLabel.SetActive(false);
		g.GetComponent<MeshRenderer>().enabled = true;
	}




	//Strength
	public void StrengthPowerUp(GameObject g){
		StartCoroutine(StrengthPowerUpDelayed(g));
	}
	
	IEnumerator StrengthPowerUpDelayed(GameObject g){

		// Shows the label and respawns the power-up; no other effect is applied here.
		powerUpLabel.gameObject.GetComponentInChildren<Text>().text = "Invincible...";
		powerUpLabel.SetActive(true);
		SendPowerUpToRespawn(g);
		yield return new WaitForSeconds(1);
		powerUpLabel.SetActive(false);
	}

	//drop health MedKit
	public void DropHealth(Transform dropPosition){
		float dropThreshold = 50;
		// Integer Range gives 1 to 99, and values 51 to 99 pass, so a medkit drops in 49 of 99
		// rolls.
		int randomDrop = Random.Range(1, 100);
		if(randomDrop > dropThreshold){
			GameObject GO = Instantiate(medKit, dropPosition.transform.position, Quaternion.identity) as GameObject;
		}
	}
}
