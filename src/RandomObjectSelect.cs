/*
 * On start, shows one of four assigned objects, chosen at random, and hides the other three,
 * giving each variant the same chance.
 */
using Gameplay.Maps;
using DG.Tweening;
using GameState;
using UnityEngine;
using UnityEngine.UI;

public class RandomObjectSelect : MonoBehaviour
{
    public GameObject Object0;
    public GameObject Object1;
    public GameObject Object2;
    public GameObject Object3;

    private int randomNumber; 

    private void Start()
    {
        // The integer overload excludes the upper bound, so the result is 0 to 3 and one branch
        // always runs.
        randomNumber = Random.Range(0,4);
        if (randomNumber == 0)
        {
            // Each branch sets all four objects explicitly, so whatever they were enabled in the
            // scene, exactly one is active afterwards.
            Object0.SetActive(true);
            Object1.SetActive(false);
            Object2.SetActive(false);
            Object3.SetActive(false);
        }
        else if (randomNumber == 1)
        {
            Object0.SetActive(false);
            Object1.SetActive(true);
            Object2.SetActive(false);
            Object3.SetActive(false);
        }
        else if (randomNumber == 2)
        {
            Object0.SetActive(false);
            Object1.SetActive(false);
            Object2.SetActive(true);
            Object3.SetActive(false);
        }
        else if (randomNumber == 3 )
        {
            Object0.SetActive(false);
            Object1.SetActive(false);
            Object2.SetActive(false);
            Object3.SetActive(true);
        }
    }
 }
