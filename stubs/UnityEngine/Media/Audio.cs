// Stand-in for Unity's AudioSource: plays a clip for its length in game time (Time.time), no sound output.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float startedAt = float.NaN;
        float pausedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                return clip != null && !float.IsNaN(startedAt) && pausedAt < 0 && isActiveAndEnabled
                    && (loop || Time.time - startedAt < clip.length);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            startedAt = Time.time;
            pausedAt = -1f;
        }
        public void Pause() { if (isPlaying) pausedAt = Time.time - startedAt; }
        public void UnPause()
        {
            if (pausedAt < 0) return;
            startedAt = Time.time - pausedAt;
            pausedAt = -1f;
        }
        public void Stop() { startedAt = float.NaN; pausedAt = -1f; }

        // A temporary "One shot audio" object plays the clip and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }
    }
}
