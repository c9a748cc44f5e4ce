using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start lights: GameManager.SemaphoreGO swaps the sprites and plays the sounds.
/// </summary>
public class SemaphoreBar : MonoBehaviour
{
    [Header("Lights")]
    public Image currentlight;
    public Sprite onelight;
    public Sprite twolights;
    public Sprite threelights;

    [Header("Sounds")]
    public AudioSource semaphoreWarm;
    public AudioSource semaphoreGo;
}
