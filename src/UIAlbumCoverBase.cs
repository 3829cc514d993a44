/*
 * Keeps an ordered list of selectable items, one grid dot per item, and the selected index, and
 * routes previous/next buttons and dot clicks into SelectItem. SelectItem deselects the old item,
 * selects the new one, lets the subclass animate through OnSelectIndex, then raises
 * _onSelectedItemChanged. Initialize must run to hook up the buttons; Update shows each arrow only
 * when pressing it would move to a selectable item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIAlbumCoverBase : MonoBehaviour
{
    public delegate void OnSelectedItemChanged(int index, int previousIndex);
    public event OnSelectedItemChanged _onSelectedItemChanged;

    public GameObject _contentsRoot;
    public GridLayoutGroup _gridLayoutGroup;
    public GameObject _gridItemPrefab;
    public Button _buttonPrevious;
    public Button _buttonNext;

    public bool _wrapAround = false;
    public bool _clickableDots = true;
    public int _defaultIndex;

    bool _readOnly;
    public bool ReadOnly
    {
        get => _readOnly;
        // Hides both arrows and the dot grid, and pushes the flag to every current item; items
        // added later do not get it.
        set
        {
            _readOnly = value;

            _buttonPrevious.gameObject.SetActive(!value);
            _buttonNext.gameObject.SetActive(!value);
            _gridLayoutGroup.gameObject.SetActive(!value);

            foreach(UIAlbumCoverItem item in _items)            
                item.ReadOnly = value;
        }
    }

    protected List<UIAlbumCoverItem> _items = new List<UIAlbumCoverItem>();
    /// <summary>
    /// Returns a new array copy, so changing the array does not change the list.
    /// </summary>
    public UIAlbumCoverItem[] Items { get => _items.ToArray(); }

    int _selectedIndex = 0;
    public int SelectedIndex { get => _selectedIndex; }

    /// <summary>
    /// Null when the index is out of range, for example index 0 while the list is empty.
    /// </summary>
    public UIAlbumCoverItem SelectedItem
    {
        get
        {
            if(_items == null)
                return null;

            if(_selectedIndex < 0 || _selectedIndex >= _items.Count)
                return null;

            return _items[_selectedIndex];
        }
    }

    public void Initialize()
    {
        _buttonPrevious.onClick.AddListener(OnPreviousButtonClicked);
        _buttonNext.onClick.AddListener(OnNextButtonClicked);
    }

    public void Start()
    {
        SelectDefault();
    }

    public void SelectDefault()
    {
        // Does nothing while the list is empty; otherwise applies _defaultIndex immediately, which
        // must lie within the list.
        if (SelectedItem == null)
            return;

        SelectItem(_defaultIndex, true);
    }

    UIAlbumCoverGridDotBase SpawnUIAlbumCoverGridDot(int itemIndex)
    {
        GameObject go = Instantiate(_gridItemPrefab, _gridLayoutGroup.gameObject.transform);

        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        UIAlbumCoverGridDotBase uiAlbumCoverGridDot = go.GetComponent<UIAlbumCoverGridDotBase>();
        uiAlbumCoverGridDot.ClickableDots = _clickableDots;
        uiAlbumCoverGridDot._itemIndex = itemIndex;
        uiAlbumCoverGridDot._onClick += OnGridDotClick;
        return uiAlbumCoverGridDot;
    }

    public void OnGridDotClick(int itemIndex)
    {
        SelectItem(itemIndex, false);
    }

    public void AddItem(UIAlbumCoverItem item)
    {
        // The index is taken before Add, so the first item gets 0 and its dot gets the same
        // number.
        int itemIndex = _items.Count;
        _items.Add(item);

        RectTransform rt = (RectTransform)item.transform;
        rt.SetParent(_contentsRoot.transform);
        rt.localPosition = Vector3.zero;
        rt.localRotation = Quaternion.identity;
        rt.localScale = Vector3.one;

        item._uiAlbumCoverGridDot = SpawnUIAlbumCoverGridDot(itemIndex);
        item._uiAlbumCoverGridDot.OnInitializse(item);

        // Every new item starts deselected; for the first item, the previous index is -1.
        item.Select(false, itemIndex, itemIndex - 1, true);
        
        OnAddItem(item);
    }

    protected virtual void OnAddItem(UIAlbumCoverItem item)
    {

    }
    public void OnPreviousButtonClicked()
    {
        UIManager.PlaySwipe();

        if (SelectedItem == null)
            return;

        int index = GetPreviousIndex();
        SelectItem(index, false);
    }

    public void OnNextButtonClicked()
    {
        UIManager.PlaySwipe();

        if (SelectedItem == null)
            return;

        int index = GetNextIndex();
        SelectItem(index, false);
    }

    int GetPreviousIndex()
    {
        int index = _selectedIndex - 1;
        // Without wrap, stepping back from 0 stays at 0; with wrap and 5 items it goes to 4.
        if (index < 0)
            index = _wrapAround ? _items.Count - 1 : 0;
        return index;
    }

    int GetNextIndex()
    {
        int index = _selectedIndex + 1;
        // Without wrap, stepping past the end stays at Count-1; with wrap it goes back to 0.
        if (index >= _items.Count)
            index = _wrapAround ? 0 : _items.Count - 1;
        return index;
    }

    public void SelectItem(UIAlbumCoverItem item, bool immediate)
    {
        if (!item.CanSelect)
            return;

        // Defaults to the current index, so an item not in the list reselects the current item.
        int index = _selectedIndex;
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i] == item)
            {
                index = i;
                break;
            }
        }
        SelectItem(index, immediate);
    }

    public void SelectItem(int index, bool immediate)
    {
        // Throws for an index outside the list; an unselectable target leaves the selection
        // unchanged.
        if (!_items[index].CanSelect)
            return;

        UIAlbumCoverItem previousItem = SelectedItem;
        int previousIndex = SelectedIndex;
        _selectedIndex = index;

        // Reselecting the same index skips the deselect and only calls Select(true) again.
        if (previousItem != SelectedItem)
            previousItem.Select(false, index, previousIndex, immediate);

        SelectedItem.Select(true, index, previousIndex, immediate);

        OnSelectIndex(index, previousIndex, immediate);

        if (_onSelectedItemChanged != null)
            _onSelectedItemChanged(index, previousIndex);
    }

    protected abstract void OnSelectIndex(int index, int previousIndex, bool immediate);

    protected virtual void Update()
    {
        int nextIndex = GetNextIndex();
        int previousIndex = GetPreviousIndex();

        // An arrow shows only when stepping that way lands on a different, selectable item. For
        // example, without wrap at the last index, next equals the current index, so Next is
        // hidden.
        _buttonNext.gameObject.SetActive (!ReadOnly && _items.Count > 0 && nextIndex != _selectedIndex && _items[nextIndex].CanSelect);
        _buttonPrevious.gameObject.SetActive (!ReadOnly && _items.Count > 0 && previousIndex != _selectedIndex && _items[GetPreviousIndex()].CanSelect);
    }
}
