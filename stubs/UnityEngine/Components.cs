// Stand-in for Unity's rendering, animation and audio components: data holders that draw nothing.
// AudioSource prints "sound <clip name>" when it starts playing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even where Unity would report false once a non-looping
        /// system has finished.
        /// </summary>
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;
        // The state last asked for (not Unity API; the host's show prints it).
        public string CurrentState { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { CurrentState = stateName; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] double startAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        // True from Play (or PlayDelayed) until the clip has played through, unless it loops.
        public bool isPlaying { get { return playing && clip != null && (loop || Host.Now < startAt + clip.length - 1e-4); } }

        public float time
        {
            get
            {
                if (!isPlaying || Host.Now < startAt) return 0;
                var t = (float)(Host.Now - startAt);
                return loop && clip.length > 0 ? t % clip.length : t;
            }
            set { startAt = Host.Now - value; }
        }

        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null) return;
            playing = true;
            startAt = Host.Now + delay;
            Host.pendingSounds.Remove(this);
            if (delay > 0) Host.pendingSounds.Add(this);
            else Host.Print("sound " + clip.name);
        }
        public void Stop() { playing = false; }
        /// <summary>
        /// This ignores whether the source is active and enabled, while Unity warns and plays
        /// nothing on a disabled source, as PlayDelayed above does.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { if (clip != null) Host.Print("sound " + clip.name); }

        internal void CheckStart()
        {
            if (destroyed || !playing || Host.Now + 1e-4 >= startAt) Host.pendingSounds.RemoveAll(s => ReferenceEquals(s, this));
            if (!destroyed && playing && Host.Now + 1e-4 >= startAt) Host.Print("sound " + clip.name);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
}
