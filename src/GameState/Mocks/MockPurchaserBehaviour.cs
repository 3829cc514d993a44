using UnityEngine;

namespace GameState.Mocks
{
    /// <summary>
    /// Inspector switches of the development purchaser: whether its purchases fail.
    /// </summary>
    public class MockPurchaserBehaviour : MonoBehaviour
    {
        public bool FailPurchases;
    }
}
