/*
 * Presents one level model to the UI: its episode, which GameUIModel leaves null for daily levels,
 * and read-through progress, hint, padding and cinematic data. It can also fire the level's game
 * events for a trigger type.
 */
using System;

namespace GameState.UIModels
{
    public class LevelUIModel : StructureUIModelBase
    {
        private readonly Models.LevelModel _levelModel;

        public LevelUIModel(EpisodeUIModel episode, Models.LevelModel model) : base(model)
        {
            // A null episode is allowed here.
            Episode = episode;
            _levelModel = model;
        }

        public EpisodeUIModel Episode { get; private set; }

        public LevelType LevelType
        {
            get
            {
                // Daily levels report Daily; all other levels report Episodic.
                return _levelModel is Models.DailyLevelModel ? LevelType.Daily : LevelType.Episodic;
            }
        }

        public Models.LevelProgressState Progress
        {
            get { return _levelModel.ProgressState; }
        }

        public string Hint_BabelID
        {
            get { return _levelModel.Hint_BabelID; }
        }

        public string Hint_Solution
        {
            get { return _levelModel.Hint_Solution; }
        }

        public bool HasPreCinematic
        {
            // True when the level model has any pre-cinematic assigned.
            get { return _levelModel.PreCinematic != null; }
        }

        public float WidthPadding
        {
            get { return _levelModel.WidthPadding;  }
        }

        public float HeightPadding
        {
            get { return _levelModel.HeightPadding; }
        }

        public bool FreeHint
        {
            get { return _levelModel.FreeHint; }
        }

        /// <summary>
        /// Passes a null condition to the two-argument overload.
        /// </summary>
        public void FireGameEvent(Config.TriggerType triggerType)
        {
            FireGameEvent(triggerType, null);
        }

        /// <summary>
        /// The level model chooses the events for the trigger and condition. A null result means
        /// nothing runs; otherwise each event is instantiated and run in the order returned.
        /// </summary>
        public void FireGameEvent(Config.TriggerType triggerType, string eventCondition)
        {
            var gameEvents = _levelModel.GetTriggeredGameEvents(triggerType, eventCondition);
            if (gameEvents == null)
            {
                return;
            }

            foreach (Models.GameEventModel gameEvent in gameEvents)
            {
                GameEvents.GameEventBehaviourBase behaviour = gameEvent.InstantiateGameEventControl();
                behaviour.DoGameEvent();
            }
        }
    }
}
