/*
 * Toggles target seeking from a UI button. Each click flips canSeek, shows lockOnColor while
 * seeking is off and lockOffColor while it is on, and passes the new value to the player's
 * RobotController in MechMode or to the TankUpgrades turret otherwise. In TankMode or MechMode,
 * Start fetches TankUpgrades from the player object three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TankLockTarget : MonoBehaviour 
{
	public TankUpgrades tu;

	public Color lockOffColor;
	public Color lockOnColor;

	private ColorBlock buttonColors;

	private bool isMechMode;
	public bool canSeek = true;

	// Use this for initialization
	void Start ()
	{
		canSeek = true;

		if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.TankMode || ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
		{
			StartCoroutine(AssignPlayerDataDelayed());
		}
	


		// ColorBlock is a struct, so the edited copy must be assigned back to the Button before
		// the colour shows.
		buttonColors = gameObject.GetComponent<Button>().colors;
		buttonColors.normalColor = lockOffColor;
		gameObject.GetComponent<Button>().colors = buttonColors;

		if(ModeManager.Instance.activeGameMode == ModeManager.ModeType.MechMode)
		{
			isMechMode = true;
		}
		

	}

	IEnumerator AssignPlayerDataDelayed()
	{
		yield return new WaitForSeconds(3);
		GameObject playerObject = GameManager.I.playerObject;
		tu = playerObject.GetComponent<TankUpgrades>();
	}
	
	public void LockToggleOnClick()
	{
		if(canSeek)
		{
			canSeek = false;

			buttonColors.normalColor = lockOnColor;
			gameObject.GetComponent<Button>().colors = buttonColors;

		}
		else
		{
			canSeek = true;

			buttonColors.normalColor = lockOffColor;
			gameObject.GetComponent<Button>().colors = buttonColors;
		}

		if(isMechMode)
		{
			GameManager.I.playerObject.GetComponent<RobotController>().SetCanSeek(canSeek);
		}
		else
		{
			// Until the delayed lookup has run, tu is null, and a tank click changes only canSeek
			// and the button colour.
			if(tu != null)
				tu.turret.SetCanSeek(canSeek);

		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
