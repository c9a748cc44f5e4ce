using UnityEngine;

public class SFXAmbient : MonoBehaviour
{
    public AudioSource wolf, owl;

    private void Update()
    {
        // The seconds are cut to whole numbers, so the sound restarts on every frame of that whole
        // second, every 100 s for the wolf and every 140 s for the owl.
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
