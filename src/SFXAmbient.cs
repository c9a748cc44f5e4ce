using UnityEngine;

public class SFXAmbient : MonoBehaviour
{
    public AudioSource wolf, owl;
    private int lastSecond = -1;

    private void Update()
    {
        // The seconds are cut to whole numbers, so each whole second is checked once: the wolf
        // plays every 100 s and the owl every 140 s.
        if ((int)Time.time == lastSecond) return;
        lastSecond = (int)Time.time;
        if (Mathf.Approximately((int)Time.time % 100, 0))
        {
            wolf.Play();
        }
        if (Mathf.Approximately((int)Time.time % 140, 0))
        {
            owl.Play();
        }
    }
}
