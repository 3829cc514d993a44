using UnityEngine;

namespace GameState.Mocks
{
    /// <summary>
    /// The development purchaser's component on the game state's object.
    /// </summary>
    public class MockPurchaserBehaviour : MonoBehaviour
    {
    }
}
