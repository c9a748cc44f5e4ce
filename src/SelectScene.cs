/*
 * On an OnClick message, passes the configured sceneName to the main menu handler.
 */
using UnityEngine;

public class SelectScene : MonoBehaviour
{
	public string sceneName = "Scene Name";

	void OnClick()
	{
		MenuHandlerMainMenu.Instance.SelectScene(sceneName);
	}
}
