namespace GameState.GameEvents
{
    /// <summary>
    /// An event that, once fired, keeps watching the level every frame (isRunning) and shows its
    /// dialog only when its own conditions come true.
    /// </summary>
    public class AmbientGameEventBehaviour : DialogGameEventBehaviour
    {
        public bool isRunning;

        protected override void Run()
        {
            isRunning = true;
        }
    }
}
