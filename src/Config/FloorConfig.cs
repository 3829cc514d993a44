/*
 * An asset type for a floor look with no fields, referenced by DailyConfig's Floor.
 */
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Floor", menuName = "Game Config/Floor Config", order = 6)]
    public class FloorConfig : ScriptableObject
    {
    }
}
