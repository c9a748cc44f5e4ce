using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Blinks the background and label every 0.3 s for as long as this component is enabled.
/// </summary>
public class SloMoCamUI : MonoBehaviour
{

	public GameObject bgImg;
	public GameObject textLabel;
	private IEnumerator blink;

	void OnEnable()
	{
		bgImg.SetActive(true);
		textLabel.SetActive(true);

		StartCoroutine(blink = Blink());
	}

	void OnDisable()
	{
		StopCoroutine(blink);
		bgImg.SetActive(false);
		textLabel.SetActive(false);

	}

	/// <summary>
	/// Loops forever; OnDisable stops it, as does disabling the object, which halts its coroutines.
	/// </summary>
	IEnumerator Blink()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.3f);
			bgImg.SetActive(false);
			textLabel.SetActive(false);

			yield return new WaitForSeconds(0.3f);
			bgImg.SetActive(true);
			textLabel.SetActive(true);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
