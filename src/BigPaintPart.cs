/*
 * Start and Update are both empty, so this component does nothing.
 */
using UnityEngine;

public class BigPaintPart : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
