using GameState;
using TMPro;
using UnityEngine;

/// <summary>
/// The frontend's body count: the kills of every character added up, kept current while shown.
/// </summary>
public class UIBodyCount : MonoBehaviour
{
    public TextMeshProUGUI _bodyCount;

    private void Update()
    {
        _bodyCount.text = GameStateBehaviour.Instance.UIGameModel.TotalBodyCount.ToString();
    }
}
