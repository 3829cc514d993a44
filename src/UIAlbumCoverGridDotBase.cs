using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dot standing for one item in a selector's grid; clicking it selects that item when the
/// selector's dots are clickable.
/// </summary>
public abstract class UIAlbumCoverGridDotBase : MonoBehaviour
{
    public Button _button;
    public int _itemIndex;

    public event Action<int> _onClick;

    public bool ClickableDots { get; set; }

    private void Awake()
    {
        _button.onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        if (ClickableDots && _onClick != null)
        {
            _onClick(_itemIndex);
        }
    }

    public virtual void OnInitializse(UIAlbumCoverItem uiAlbumCoverItem)
    {
    }

    public virtual void Select(bool select, int index, int previousIndex, bool immediate)
    {
    }
}
