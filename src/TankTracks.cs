/*
 * Scrolls a track texture to match vehicle motion. Each LateUpdate, while the renderer is enabled,
 * a speed above 0.5 advances uvOffset by the forward rate and a speed below -0.5 advances it by
 * the backward rate. Each step is scaled by deltaTime and animationSpeed and written to
 * textureName.
 */
using UnityEngine;
using EVP;

public class TankTracks : MonoBehaviour {

	public int materialIndex;
	public VehicleController vc;
	public SAICSmartAICar ai;
	
	public Vector2 uvAnimationRateForward = new Vector2( 1.0f, 0.0f );
	public Vector2 uvAnimationRateBackward = new Vector2( -1.0f, 0.0f );
	public  string textureName = "_MainTex";
	public float animationSpeed = 0.1f;
	
	/// <summary>
	/// Accumulates across frames, so the texture keeps sliding. Between -0.5 and 0.5 speed it holds
	/// still.
	/// </summary>
	Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{
		if(vc != null)
		{
			if(GetComponent<Renderer>().enabled && vc.speed > 0.5f)
			{
				uvOffset += (uvAnimationRateForward * Time.deltaTime * animationSpeed);
				// Renderer.materials returns this renderer's own material instances, so only this
				// object's tracks scroll.
				GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}

			if(GetComponent<Renderer>().enabled && vc.speed < -0.5f)
			{
				uvOffset += (uvAnimationRateBackward * Time.deltaTime * animationSpeed);
				GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}

		}

		// If both vc and ai are set, both add their step in the same frame, which doubles the
		// scroll rate.
		if(ai != null)
		{
			if(GetComponent<Renderer>().enabled && ai.speed > 0.5f)
			{
				uvOffset += (uvAnimationRateForward * Time.deltaTime * animationSpeed);
				GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}
			
			if(GetComponent<Renderer>().enabled && ai.speed < -0.5f)
			{
				uvOffset += (uvAnimationRateBackward * Time.deltaTime * animationSpeed);
				GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}
		}
	}
}
