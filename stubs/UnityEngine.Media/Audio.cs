// Stand-in for Unity's audio (AudioClip, AudioBehaviour, AudioSource, UnityEngine.Audio.AudioMixer and AudioMixerSnapshot): nothing is heard; a source keeps its settings and whether it plays, and a clip with a length stops after it unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank placeholder has none (0), and then plays until stopped.</summary>
        public float length { get; set; }

        public void UnloadAudioData() { }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour, IMediaClock
    {
        bool _paused;
        float _time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Like Unity, a source that is not active and enabled does not play.</summary>
        public void Play()
        {
            if (!isActiveAndEnabled) return;
            isPlaying = true;
            _paused = false;
            _time = 0f;
            MediaClock.Track(this);
        }

        public void Stop()
        {
            isPlaying = false;
            _paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            isPlaying = true;
            MediaClock.Track(this);
        }

        public void PlayOneShot(AudioClip clip) { }

        internal override void ResetState()
        {
            base.ResetState();
            isPlaying = _paused = false;
        }

        /// <summary>Real time passes for audio; a source whose object goes inactive stops, as in Unity.</summary>
        bool IMediaClock.Tick()
        {
            if (!isPlaying || _destroyed) return false;
            if (!isActiveAndEnabled) { Stop(); return false; }
            _time += Time.unscaledDeltaTime;
            var length = clip == null ? 0f : clip.length;
            if (length > 0f && _time >= length)
            {
                if (loop) _time %= length;
                else isPlaying = false;
            }
            return isPlaying;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
