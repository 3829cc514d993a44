/*
 * Tracks one configured game event of a level through two flags. A matching trigger marks it
 * triggered, after which its control object can be spawned into the map, and Fire marks it done.
 * Reset clears both flags according to the event's schedule. Only one-time-ever events are saved,
 * so they stay fired across sessions.
 */
using System;
using Config;
using GameState.GameEvents;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    public class GameEventModel : ModelBase
    {
        private GameEventConfig _gameEventConfig;

        public GameEventModel()
        {
        }

        public GameEventSchedule Schedule { get { return _gameEventConfig.Schedule; } }
        public LevelModel Level { get; protected set; }
        public bool HasTriggered { get; protected set; }
        public bool HasFired { get; protected set; }

        public bool TryTrigger(TriggerType triggerType, string eventCondition = null)
        {
            // Once the event is triggered or fired, further triggers are refused until Reset.
            if (HasTriggered || HasFired)
                return false;

            // A null condition matches any configured condition; a given condition must equal it
            // exactly.
            var trigger = _gameEventConfig.TriggerType == triggerType
                && (eventCondition == null || _gameEventConfig.EventCondition == eventCondition);

            HasTriggered = trigger;
            return trigger;
        }

        public GameEventBehaviourBase InstantiateGameEventControl()
        {
            // Spawns nothing unless the event is triggered and not yet fired.
            if (!HasTriggered || HasFired)
                return null;

            var go = GameObject.Instantiate(_gameEventConfig.GameEventControl.gameObject);
            go.transform.SetParent(MapBehaviour.Instance.transform);

            var behaviour = go.GetComponent<GameEventBehaviourBase>();
            behaviour.Setup(this);

            return behaviour;
        }

        public void Fire()
        {
            HasFired = true;
        }

        public void Reset(bool restartingLevel, bool force = false)
        {
            // Force skips both schedule checks. Without it, a fired one-time-ever event stays
            // fired, and a restart clears only every-play events, while a call with
            // restartingLevel false clears any other event.
            if (!force)
            {
                // Never trigger this event!
                if (Schedule == GameEventSchedule.OneTimeEver && HasFired == true)
                    return;

                // If we are restarting a level, should this not trigger again??
                if (restartingLevel && Schedule != GameEventSchedule.EveryPlay)
                    return;
            }

            HasTriggered = false;
            HasFired = false;
        }

        public override PersistableObjectBase ToPersistableObject()
        {
            // Other schedules return null and are not saved.
            if (_gameEventConfig.Schedule != GameEventSchedule.OneTimeEver)
                return null;

            return new PersistGameEvent()
            {
                ID = this.ID,
                Fired = this.HasFired
            };
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            if (persistableObject == null)
                return;

            if (persistableObject.ID != this.ID)
                throw new Exception("Persisted game event ID does not match model");

            var persistGameEvent = (PersistGameEvent)persistableObject;
            // Both flags take the saved fired value, so a fired one-time event refuses triggers
            // and spawning after load.
            HasTriggered = persistGameEvent.Fired;
            HasFired = persistGameEvent.Fired;
        }

        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex = 0)
        {
            base.Configure(config, parent, setIndex);
            _gameEventConfig = (GameEventConfig)config;
            HasTriggered = false;
            HasFired = false;
            Level = (LevelModel)parent;
        }
    }
}
