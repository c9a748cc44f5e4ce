/*
 * Singleton music player that cycles through its clips in order, starting the next one whenever
 * its AudioSource stops.
 */
using UnityEngine;

public class Soundtracks : MonoBehaviour
{
    AudioSource source;
    static Soundtracks _Instance;

    public AudioClip[] clips;
    int clipIndex;

    public static Soundtracks Instance
    {
        get
        {
            if (null == _Instance)
            {
                _Instance = FindObjectOfType<Soundtracks>();
            }

            return _Instance;
        }
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();

        // A second copy destroys itself, so only the first one survives.
        if (_Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            _Instance = this;
        }
    }

    void Update()
    {
        if (!source.isPlaying && source.isActiveAndEnabled)
        {
            // clips needs at least one entry; with three, the order is 0, 1, 2, 0.
            source.clip = clips[clipIndex];
            source.Play();
            clipIndex++;
            if (clipIndex == clips.Length)
            {
                clipIndex = 0;
            }
        }
    }
}
