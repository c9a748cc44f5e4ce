/*
 * When isEnabled is set, copies this level's time limit into TimeManager at Start.
 */
using UnityEngine;

public class LevelTime : MonoBehaviour {

    public bool isEnabled;
    public float timeToComplete;

    void Start() {

        if (isEnabled) {
            TimeManager.I.timeToComplete = timeToComplete;
        }
    }
}
