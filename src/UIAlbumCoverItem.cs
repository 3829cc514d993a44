/// <summary>
/// One item of a paged selector (UIAlbumCoverBase), with the grid dot that stands for it.
/// </summary>
public class UIAlbumCoverItem : UILockedInterface
{
    public bool _canSelectWhenLocked;

    public UIAlbumCoverGridDotBase _uiAlbumCoverGridDot;

    public bool ReadOnly { get; set; }

    /// <summary>
    /// A locked item can be selected only when it is allowed to be.
    /// </summary>
    public bool CanSelect
    {
        get { return !Locked || _canSelectWhenLocked; }
    }

    public void Select(bool select, int index, int previousIndex, bool immediate)
    {
        _uiAlbumCoverGridDot.Select(select, index, previousIndex, immediate);
        OnSelect(select, index, previousIndex, immediate);
    }

    protected virtual void OnSelect(bool select, int index, int previousIndex, bool immediate)
    {
    }
}
