// Stand-in for the Unity engine: audio as data (AudioSource, AudioClip, AudioListener), no sound output.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        readonly float len;

        public AudioClip(string name, float length) { this.name = name; len = length; }

        public float length { get { return len; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float vol = 1f, blend;
        float playEnd = float.NegativeInfinity, shotEnd = float.NegativeInfinity;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public float spatialBlend { get { return blend; } set { blend = Mathf.Clamp01(value); } }

        // True until the clip's length has passed in game time since Play (or a PlayOneShot's clip).
        public bool isPlaying { get { return isActiveAndEnabled && Time.time < Mathf.Max(playEnd, shotEnd); } }

        // A disabled source does not play.
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.Log("AudioSource is off: no sound"); return; }
            playEnd = clip == null ? float.NegativeInfinity : Time.time + clip.length;
        }

        // A source with a clip starts it when it becomes enabled (the Inspector's default) and stops when disabled.
        void OnEnable() { if (clip != null) Play(); }
        void OnDisable() { playEnd = shotEnd = float.NegativeInfinity; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!isActiveAndEnabled) { Debug.Log("AudioSource is off: no sound"); return; }
            if (oneShot != null) shotEnd = Mathf.Max(shotEnd, Time.time + oneShot.length);
        }
    }
}
