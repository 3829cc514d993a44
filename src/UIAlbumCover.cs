/*
 * Carousel display over the base album cover list that keeps only the selected item active. On a
 * selection change, the old item slides out to one side while the new one slides in from the other
 * side to the center. The slide direction follows index order, and listeners are told when the
 * tween-in starts and when each tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlbumCover : UIAlbumCoverBase
{
    public delegate void OnEventTweenInStart();
    public event OnEventTweenInStart _onEventTweenInStart;

    public delegate void OnTweeenCompleteEvent();
    public event OnTweeenCompleteEvent _onEventTweenOutComplete;
    public event OnTweeenCompleteEvent _onEventTweenInComplete;

    public Transform _tweenLeftTransform;
    public Transform _tweenRightTransform;
    public Transform _tweenCenterTransform;

    public UITweenTransformInOutSettings _tweenSettings;

    protected override void OnAddItem(UIAlbumCoverItem item)
    {
        RectTransform rt = (RectTransform)item.transform;
        // A zero sizeDelta makes the item's rect fill its anchor area; items start hidden until
        // they are selected.
        rt.sizeDelta = Vector2.zero;

        item.gameObject.SetActive(false);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;
    }

    protected override void OnSelectIndex(int index, int previousIndex, bool immediate)
    {        
        UIAlbumCoverItem previousItem = _items[previousIndex];
        UIAlbumCoverItem selectedItem = _items[index];
        selectedItem.gameObject.SetActive(true);
        
        // Moving to a higher index slides the old item left and brings the new one in from the
        // right; an equal or lower index goes the other way. For example, moving from 2 to 3
        // slides left.
        if(previousIndex < index)
            OnShowLeftItem(previousItem, selectedItem);
        else
            OnShowRightItem(previousItem, selectedItem);
    }

    void OnShowLeftItem(UIAlbumCoverItem previous, UIAlbumCoverItem next)
    {
        if(SelectedItem == null)
            return;

        if(previous == next)
            return;

        _tweenSettings.TweenOut(previous.transform, _tweenLeftTransform, OnTweenOutComplete);
        if(_onEventTweenInStart != null)
            _onEventTweenInStart();
        _tweenSettings.TweenIn(next.transform, _tweenCenterTransform, _tweenRightTransform, OnTweenInComplete);
    }

    void OnShowRightItem(UIAlbumCoverItem previous, UIAlbumCoverItem next)
    {
        if(SelectedItem == null)
            return;

        if(previous == next)
            return;

        _tweenSettings.TweenOut(previous.transform, _tweenRightTransform, OnTweenOutComplete);
        if(_onEventTweenInStart != null)
            _onEventTweenInStart();
        _tweenSettings.TweenIn(next.transform, _tweenCenterTransform, _tweenLeftTransform, OnTweenInComplete);
    }

    void OnTweenInComplete(Transform tweenTarget)
    {
        if(_onEventTweenInComplete != null)
            _onEventTweenInComplete();
    }

    void OnTweenOutComplete(Transform tweenTarget)
    {
        if(_onEventTweenOutComplete != null)
            _onEventTweenOutComplete();

        // The outgoing item is hidden only after its slide ends, so it stays visible while it
        // moves.
        tweenTarget.gameObject.SetActive(false);
    }
}
