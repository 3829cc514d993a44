/*
 * SetModel shows the direct child of Model whose name matches and hides every other direct child;
 * with no match all are hidden, and several matching children all stay visible.
 */
using UnityEngine;

public class CutsceneTrapSwap : MonoBehaviour
{
    public GameObject Model;

    public void SetModel(string childName) {
        foreach (Transform child in Model.transform) {
            if (child.name != childName) {
                child.gameObject.SetActive(false);
            }
            else {
                child.gameObject.SetActive(true);
            }
        }
    }
}
