using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A paged selector over a horizontal ScrollRect: selecting an item glides the content until that
/// item is centred, and a drag that ends selects the item nearest the centre. HasRecentered is
/// false while the content is on its way.
/// </summary>
public class UIScrollRectSnap : UIAlbumCoverBase, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ScrollRect _scrollRect;
    public float _snapTime = 0.25f;

    private Tweener _snapTween;

    public bool HasRecentered { get; private set; }

    /// <summary>
    /// Item i sits at normalized position i / (count - 1), so centring it means moving there.
    /// </summary>
    protected override void OnSelectIndex(int index, int previousIndex, bool immediate)
    {
        float position = _items.Count > 1 ? (float)index / (_items.Count - 1) : 0f;

        StopSnap();
        _scrollRect.StopMovement();

        if (immediate)
        {
            _scrollRect.horizontalNormalizedPosition = position;
            HasRecentered = true;
            return;
        }

        _snapTween = DOTween.To(() => _scrollRect.horizontalNormalizedPosition, x => _scrollRect.horizontalNormalizedPosition = x, position, _snapTime).SetUpdate(true).OnComplete(OnSnapComplete);
    }

    private void StopSnap()
    {
        if (_snapTween != null)
        {
            _snapTween.Kill();
        }

        HasRecentered = false;
    }

    private void OnSnapComplete()
    {
        HasRecentered = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        StopSnap();
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// An item that cannot be selected, or the same item, sends the content back to the selection.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        int nearestIndex = Mathf.Clamp(Mathf.RoundToInt(_scrollRect.horizontalNormalizedPosition * (_items.Count - 1)), 0, _items.Count - 1);

        if (nearestIndex != SelectedIndex && _items[nearestIndex].CanSelect)
        {
            SelectItem(nearestIndex, false);
        }
        else
        {
            OnSelectIndex(SelectedIndex, SelectedIndex, false);
        }
    }
}
