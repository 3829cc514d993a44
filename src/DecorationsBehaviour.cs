/*
 * An empty component that marks a level's decoration prefab, as DailyConfig refers to it.
 */
using UnityEngine;

public class DecorationsBehaviour : MonoBehaviour
{
}
