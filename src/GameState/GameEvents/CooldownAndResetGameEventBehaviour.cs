using UnityEngine;

namespace GameState.GameEvents
{
    /// <summary>
    /// Acts CooldownInSeconds after it fires, then resets its event so the trigger can fire it
    /// again.
    /// </summary>
    public class CooldownAndResetGameEventBehaviour : DialogGameEventBehaviour
    {
        public float CooldownInSeconds;

        private float _actTime;
        private bool _waiting;

        protected override void Run()
        {
            _waiting = true;
            _actTime = Time.time + CooldownInSeconds;
        }

        protected virtual void DoAction()
        {
        }

        private void Update()
        {
            if (!_waiting || Time.time < _actTime)
                return;
            _waiting = false;
            DoAction();
            _gameEventModel.Reset(false);
        }
    }
}
