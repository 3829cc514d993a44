using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon page's dot, tinted with the colour of the page's tier.
/// </summary>
public class UIWeaponSelectAlbumCoverGridDot : UIAlbumCoverGridDotBase
{
    public Image _image;

    public void Initialize(Color color)
    {
        _image.color = color;
    }
}
