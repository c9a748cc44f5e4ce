/*
 * Holds a current score; its Start and Update do nothing.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour{
	public float currentScore;

	void Start(){
	}
			
			
	void Update(){
	}

}
