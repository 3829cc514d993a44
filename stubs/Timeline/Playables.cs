// Stand-in for Unity's Playables API (UnityEngine.Playables) as the timeline clips use it: playable assets
// create script playables in a graph whose resolver is the PlayableDirector, and their behaviours are told
// when a clip plays, runs a frame, pauses and is destroyed. Also UnityEngine.IExposedPropertyTable.
using UnityEngine.Playables;

namespace UnityEngine
{
    /// <summary>What a graph resolves exposed references through; here always its PlayableDirector.</summary>
    public interface IExposedPropertyTable
    {
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public struct FrameData
    {
        internal FrameData(float deltaTime)
        {
            this.deltaTime = deltaTime;
        }

        public float deltaTime { get; }
    }

    public struct PlayableGraph
    {
        readonly PlayableDirector _director;

        internal PlayableGraph(PlayableDirector director)
        {
            _director = director;
        }

        public IExposedPropertyTable GetResolver() { return _director; }
    }

    public struct Playable
    {
        internal IPlayableBehaviour Behaviour;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        T _behaviour;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T> { _behaviour = new T() };
        }

        public T GetBehaviour() { return _behaviour; }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable { Behaviour = playable._behaviour };
        }
    }

    public interface IPlayableBehaviour
    {
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
        void OnPlayableDestroy(Playable playable);
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
    }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
