/*
 * Per-target camera values that TuningHandler blends its follow camera toward while switching.
 */
using UnityEngine;

public class CamHelper : MonoBehaviour {

    public float distance;
    public float maxDriftRange;
    public float angleX;
    public float angleY;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
