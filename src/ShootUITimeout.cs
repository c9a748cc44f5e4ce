/*
 * Greys out a UI button for a cooldown. Cooldown disables the Button, lowers the Image alpha, sets
 * isCooling and starts EndCooling. While isCooling is set, Update raises the alpha in proportion
 * to the growing timer. After timerLimit seconds the coroutine clears isCooling, zeroes timer and
 * re-enables the Button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShootUITimeout : MonoBehaviour 
{
	public bool isCooling;
	public int alphaValue;

	public float timer;
	public float timerLimit = 1.0f;

	// Use this for initialization
	void Start () 
	{
		timer = 0;
		isCooling = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isCooling)
		{
			timer += Time.deltaTime;
			Image img = gameObject.GetComponent<Image>();
			Color color = img.color;

			float colorConvert = 0.0039215686274509803921568627451f;

			color.a = colorConvert * timer *255;
			img.color = new Color(255,255,255,color.a);
		}
	}

	public void Cooldown()
	{
		gameObject.GetComponent<Button>().enabled = false;

		Image img = gameObject.GetComponent<Image>();
		Color color = img.color;

		color.a = 120 / 255f;
		img.color = new Color(255,255,255,color.a);

		isCooling = true;
		StartCoroutine(EndCooling());
	}

	/// <summary>
	/// Runs once per Cooldown call, so with the default timerLimit of 1 the button is clickable
	/// again one second later.
	/// </summary>
	IEnumerator EndCooling()
	{
		yield return new WaitForSeconds(timerLimit);
		isCooling = false;
		timer = 0;
		GetComponent<Button>().enabled = true;

	}
}
