using UnityEngine;

namespace Assets.Scripts.Levels
{
    /// <summary>
    /// Present only in a scene made for trying a level out; while it is, moves are taken even when
    /// the level runner is paused.
    /// </summary>
    public class TestLevelBehaviour : MonoBehaviour
    {
        public static TestLevelBehaviour Instance;

        private void Awake()
        {
            Instance = this;
        }
    }
}
