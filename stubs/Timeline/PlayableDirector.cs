// Stand-in for Unity's PlayableDirector: plays a timeline of clips (which the host lists in `clips`, since the
// timeline assets are not in this project). Playing builds each clip's playable through its asset's
// CreatePlayable; as time moves on (scaled, each frame) a clip's behaviour gets OnBehaviourPlay when time
// enters the clip, ProcessFrame while inside it and OnBehaviourPause when it leaves or the director pauses;
// at the end (duration) the director stops, destroys the playables and fires `stopped`.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        static readonly List<PlayableDirector> Running = new List<PlayableDirector>();
        static readonly FrameHook Hook = new FrameHook(Tick, () => Running.Clear());

        sealed class ClipRun
        {
            internal TimelineClip Clip;
            internal Playable Playable;
            internal bool Playing;
            internal bool Visited;
        }

        List<ClipRun> _runs;

        /// <summary>Host side (not Unity's API): the timeline's clips, filled in by the host.</summary>
        public List<TimelineClip> clips = new List<TimelineClip>();

        /// <summary>The timeline's length when it runs on past its last clip; 0 means it ends with its last clip.</summary>
        public double fixedDuration;

        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        public double time { get; set; }
        public PlayState state { get; private set; }
        public double duration { get { return fixedDuration > 0 ? fixedDuration : clips.Select(c => c.end).DefaultIfEmpty(0).Max(); } }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        internal override void ResetState()
        {
            _runs = null;
            time = 0;
            state = PlayState.Paused;
            clips = new List<TimelineClip>(clips);
            played = paused = stopped = null;
        }

        public void Play()
        {
            if (_runs == null)
            {
                var graph = new PlayableGraph(this);
                _runs = new List<ClipRun>();
                foreach (var clip in clips)
                {
                    var asset = clip.asset as IPlayableAsset;
                    if (asset == null) continue;
                    // Clips that end before the starting time are passed over, as they would be in Unity.
                    _runs.Add(new ClipRun { Clip = clip, Playable = asset.CreatePlayable(graph, gameObject), Visited = clip.end <= time });
                }
                Hook.Ensure();
                Running.Add(this);
            }
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            played?.Invoke(this);
            Evaluate(0f);
        }

        public void Pause()
        {
            if (_runs == null || state != PlayState.Playing) return;
            state = PlayState.Paused;
            foreach (var run in _runs.Where(r => r.Playing).ToList()) PauseClip(run, 0f);
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (_runs == null || state == PlayState.Playing) return;
            state = PlayState.Playing;
            Evaluate(0f);
        }

        public void Stop()
        {
            if (_runs == null) return;
            TearDown();
            time = 0;
            stopped?.Invoke(this);
        }

        /// <summary>Pauses the clips still playing and destroys every playable.</summary>
        void TearDown()
        {
            var runs = _runs;
            _runs = null;
            state = PlayState.Paused;
            Running.Remove(this);
            foreach (var run in runs.Where(r => r.Playing)) PauseClip(run, 0f);
            foreach (var run in runs) Safely(() => run.Playable.Behaviour.OnPlayableDestroy(run.Playable));
        }

        static void Tick()
        {
            foreach (var director in Running.ToList())
            {
                if (director._destroyed) director.TearDown();
                else if (!director.isActiveAndEnabled) director.Stop();
                else if (director.state == PlayState.Playing) director.Advance(Time.deltaTime);
            }
        }

        void Advance(float deltaTime)
        {
            time += deltaTime;
            var end = duration;
            if (time < end)
            {
                Evaluate(deltaTime);
                return;
            }
            var overshoot = time - end;
            time = end;
            Evaluate(deltaTime);
            if (_runs == null || state != PlayState.Playing) return;
            if (extrapolationMode == DirectorWrapMode.None || end <= 0)
            {
                Stop();
            }
            else if (extrapolationMode == DirectorWrapMode.Loop)
            {
                time = overshoot % end;
                foreach (var run in _runs) run.Visited = false;
                Evaluate(deltaTime);
            }
        }

        /// <summary>Starts, runs and pauses each clip by where the time stands; stops early if a callback pauses or stops the director.</summary>
        void Evaluate(float deltaTime)
        {
            var runs = _runs;
            var info = new FrameData(deltaTime);
            foreach (var run in runs.ToList())
            {
                if (_runs != runs || state != PlayState.Playing) return;
                var clip = run.Clip;
                var inside = time >= clip.start && time < clip.end;
                if (inside)
                {
                    if (!run.Playing) PlayClip(run, info);
                    if (run.Playing && _runs == runs && state == PlayState.Playing)
                        Safely(() => run.Playable.Behaviour.ProcessFrame(run.Playable, info, null));
                }
                else if (run.Playing)
                {
                    PauseClip(run, deltaTime);
                }
                else if (!run.Visited && time >= clip.end)
                {
                    // A clip shorter than a frame still plays and pauses once as time passes over it.
                    PlayClip(run, info);
                    if (run.Playing) PauseClip(run, deltaTime);
                }
            }
        }

        void PlayClip(ClipRun run, FrameData info)
        {
            run.Playing = true;
            run.Visited = true;
            Safely(() => run.Playable.Behaviour.OnBehaviourPlay(run.Playable, info));
        }

        void PauseClip(ClipRun run, float deltaTime)
        {
            run.Playing = false;
            Safely(() => run.Playable.Behaviour.OnBehaviourPause(run.Playable, new FrameData(deltaTime)));
        }

        /// <summary>A behaviour's exception is logged and the timeline goes on, as in Unity.</summary>
        static void Safely(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
