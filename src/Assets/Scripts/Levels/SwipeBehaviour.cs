using GameState;
using UnityEngine;

namespace Assets.Scripts.Levels
{
    /// <summary>
    /// Turns a drag of the pointer into a tile step (CurrTileMovement) and a speed in pixels per
    /// second, in screen pixels.
    /// </summary>
    public class SwipeBehaviour : MonoBehaviour
    {
        /// <summary>
        /// A stick or drag shorter than this gives no direction when the dead zone is asked for.
        /// </summary>
        public const float DeadZone = 0.5f;

        public int SwipeThreshold = 20;
        public int SwipeSpeedThreshold = 20;
        public float Speed;
        public IntVector2 CurrTileMovement = new IntVector2();

        private Vector2 _pressPosition;
        private Vector2 _lastPosition;

        public void Awake()
        {
            CurrTileMovement = new IntVector2();
        }

        protected virtual void OnBegin(Vector2 position, float deltaTime)
        {
            _pressPosition = position;
            Speed = 0;
            CurrTileMovement.Set(0, 0);
        }

        protected virtual void OnMoved(Vector2 position, Vector2 deltaPosition, float deltaTime)
        {
            Speed = deltaPosition.magnitude / deltaTime;
            CurrTileMovement.Set(0, 0);
            if ((position - _pressPosition).magnitude >= SwipeThreshold)
                DetermineDirection(position - _pressPosition, CurrTileMovement, false);
        }

        protected virtual void OnEnd(Vector2 position)
        {
        }

        /// <summary>
        /// Writes the step along the larger axis of delta into direction.
        /// </summary>
        public void DetermineDirection(Vector2 delta, IntVector2 direction, bool useDeadZone)
        {
            if (useDeadZone && delta.magnitude < DeadZone)
                return;
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
                direction.Set(delta.x > 0 ? 1 : -1, 0);
            else
                direction.Set(0, delta.y > 0 ? 1 : -1);
        }

        /// <summary>
        /// Runs every frame after the input has been read: reads the pointer's press, its moves
        /// while held, and its release.
        /// </summary>
        public void MoveUpdate()
        {
            Vector2 position = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                _lastPosition = position;
                OnBegin(position, Time.deltaTime);
            }
            else if (Input.GetMouseButton(0) && position != _lastPosition)
            {
                var delta = position - _lastPosition;
                _lastPosition = position;
                OnMoved(position, delta, Time.deltaTime);
            }
            if (Input.GetMouseButtonUp(0))
                OnEnd(position);
        }
    }
}
