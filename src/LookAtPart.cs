/*
 * Start and Update are both empty, so this component has no effect.
 */
using UnityEngine;

public class LookAtPart : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
