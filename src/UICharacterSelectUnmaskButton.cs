/*
 * Holds the paired mask and unmask buttons that each character card toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSelectUnmaskButton : MonoBehaviour
{
    public Button _maskButton;
    public Button _unmaskButton;
}
