/*
 * Shows a short-lived floating sound-effect word. It translates the text, pushes it toward the
 * camera, pops its scale with a tween sequence, reveals it letter by letter, then destroys itself.
 * Every live instance is kept in the static _instances list between Initialize and OnDestroy.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using TMPro;

public class SFXTextBehaviour : MonoBehaviour, ILocalizable
{
    public float waitTime;
    public TextMeshPro _text;
    public GameObject _offsetTransform;
    public float _offsetToCamera;
    public GameObject _scaleObject;
    public List<string> _screams = new List<string>();

    private Sequence popText;
    private string _locString;

    private void DestroyThis()
    {
        Destroy(gameObject);    
    }

    public void OnDestroy()
    {
        _instances.Remove(this);
    }
    /// <summary>
    /// Must run once per instance. It registers the instance, and the tween's completion destroys
    /// the object after 0.75 s (0.35 + 0.25 + 0.15).
    /// </summary>
    public void Initialize(string text)
    {
        _instances.Add(this);

        // Any text starting with "scream" is replaced by a random entry, so _screams must not be
        // empty.
        if (text.StartsWith("scream"))
        {
            text = _screams[Random.Range(0, _screams.Count)];
        }

        _locString = text;
        // Also called again through ILocalizable, which retranslates the stored key without
        // replaying the pop.
        DoLocalization();

        //offset
        _offsetTransform.transform.position -= MapBehaviour.Instance.GameCam.transform.forward * _offsetToCamera; 

        //tween
        popText = DOTween.Sequence();

        popText
            .Append(_scaleObject.transform.DOScale(0.4f, 0.35f).SetEase(Ease.OutQuad))
            .Append(_scaleObject.transform.DOScale(0.5f, 0.25f).SetEase(Ease.OutQuad))
            .Append(_scaleObject.transform.DOScale(0f, 0.15f).SetEase(Ease.InQuad))
                .OnComplete(DestroyThis);
            
        StartCoroutine(RevealText());
    }

    /// <summary>
    /// Initialize runs before parenting, so the toward-camera offset is applied before the instance
    /// is placed. The position is then set in world space.
    /// </summary>
    public static void Spawn( string text, Transform parent, Vector3 position )
    {
        GameObject newInstance = Instantiate( ActorBehaviour.SfxTextPrefab );
        SFXTextBehaviour sfxText = newInstance.GetComponent<SFXTextBehaviour>();
        sfxText.Initialize( text );
        newInstance.transform.SetParent( parent );
        newInstance.transform.position = position;
    }

    public void DoLocalization()
    {
        LocalizationManager.Instance.MaybeSetChineseFontSettingsGame(_text);
        _text.text = LocalizationManager.Instance.Translate(_locString);
    }

    IEnumerator RevealText()
    {
        int currentCharacter = 0;
        // For "Ow" (length 2), the visible count goes 0, 1, 2, with waitTime after each step. The
        // modulo never wraps, because the count stays at or below Length.
        while (currentCharacter <= _text.text.Length)
        {
            _text.maxVisibleCharacters = currentCharacter%(_text.text.Length+1);
            currentCharacter++;
            yield return new WaitForSeconds(waitTime);
        }
        yield return null;
    }

    /// <summary>
    /// Static, so it outlives scenes; entries leave only through OnDestroy.
    /// </summary>
    public static List<SFXTextBehaviour> _instances = new List<SFXTextBehaviour>();
}
