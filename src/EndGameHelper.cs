/*
 * Activates four groups of scene objects one after another, one second apart, with the first group
 * shown one second after Start; the buttons group comes last.
 */
using UnityEngine;
using System.Collections;

public class EndGameHelper : MonoBehaviour{
	public GameObject[] stepOne;
	public GameObject[] stepTwo;
	public GameObject[] stepThree;
	public GameObject[] buttons;

	void Start(){
		StartCoroutine(EnableThingsDelayed());
	}


	/// <summary>
	/// Buttons appear four seconds after Start.
	/// </summary>
	IEnumerator EnableThingsDelayed(){
		yield return new WaitForSeconds(1f);

		foreach(GameObject g in stepOne){
			g.SetActive(true);
		}

		yield return new WaitForSeconds(1f);

		foreach(GameObject g in stepTwo){
			g.SetActive(true);
		}

		yield return new WaitForSeconds(1f);

		foreach(GameObject g in stepThree){
			g.SetActive(true);
		}

		yield return new WaitForSeconds(1f);

		foreach(GameObject g in buttons){
			g.SetActive(true);
		}
	}

}
