/*
 * Picks the control buttons for the active mode at Start. TankMode and MechMode show the shoot and
 * lock-target controls and hide nitro and handbrake. Every other mode shows the reverse.
 */
using UnityEngine;

public class TankUISetup : MonoBehaviour 
{
	public GameObject nitroUI;
	public GameObject shootUI;
	public GameObject handbrakeUI;
	public GameObject locktargetUI;
	// Use this for initialization
	void Start () 
	{
		if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
		{
			nitroUI.SetActive(false);
			shootUI.SetActive(true);
			handbrakeUI.SetActive(false);
			locktargetUI.SetActive(true);
		}
		else
		{
			nitroUI.SetActive(true);
			shootUI.SetActive(false);
			handbrakeUI.SetActive(true);
			locktargetUI.SetActive(false);
		}
	}
}
