/*
 * Base for game events: Setup binds a GameEventModel, and DoGameEvent then fires that model and
 * runs the subclass's Run. Setup must come before DoGameEvent.
 */
using System;
using GameState.Models;
using UnityEngine;

namespace GameState.GameEvents
{
    public abstract class GameEventBehaviourBase : MonoBehaviour
    {
        /// <summary>
        /// Assigned only by Setup; subclasses read it in Run and in callbacks.
        /// </summary>
        protected GameEventModel _gameEventModel;

        public bool IsSetup { get; protected set; }

        protected abstract void Run();

        /// <summary>
        /// A null model throws, so IsSetup true always means a model is present.
        /// </summary>
        public void Setup(GameEventModel gameEventModel) {
            if (gameEventModel == null) {
                throw new NullReferenceException("Game Event Model is null");
            }
            this._gameEventModel = gameEventModel;
            IsSetup = true;
        }
        /// <summary>
        /// Before Setup this only logs and returns, so neither Fire nor Run happens.
        /// </summary>
        public virtual void DoGameEvent() {
            if (IsSetup == false) {
                Debug.Log("Cannot run game event because it has not been setup yet");
                return;
            }
            // The model is fired first, then the subclass action runs.
            _gameEventModel.Fire();
            Run();
        }
    }
}
