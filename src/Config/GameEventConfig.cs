using GameState;
using GameState.GameEvents;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// An in-level event: what triggers it, on which condition, how often, and the behaviour that runs it.
    /// </summary>
    [CreateAssetMenu(fileName = "New Game Event", menuName = "Game Config/Game Event Config", order = 5)]
    public class GameEventConfig : ConfigBase
    {
        public TriggerType TriggerType;
        public string EventCondition;
        public GameEventSchedule Schedule;
        public GameEventBehaviourBase GameEventControl;
    }
}
