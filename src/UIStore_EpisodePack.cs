/*
 * Fills one store tile from an episode, a character and a bundle flag, and passes clicks on its
 * buy button to the owning popup. Initialize shows or hides art, titles and bonus labels depending
 * on whether an episode is given and whether the tile is the bundle. It then calls DoLocalization
 * to set the translated text and the price. On mobile, the price label's size sets the size and
 * position of its parent, measured from the position captured in Start.
 */
using GameState.UIModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStore_EpisodePack : MonoBehaviour, ILocalizable
{
    public delegate void OnButtonClickEvent( UIStore_EpisodePack item );
    public UIButton _buyButton;
    public TextMeshProUGUI _title;
    public TextMeshProUGUI _episodeNumber;
    public TextMeshProUGUI _episodeTitle;
    public TextMeshProUGUI _characterTitleSmall;
    public TextMeshProUGUI _characterTitleLarge;
    public TextMeshProUGUI _price;
    public TextMeshProUGUI _bonusCharactersInfo;
    public TextMeshProUGUI _bonusEpisodeInfo;
    public TextMeshProUGUI _bonusCrate;
    public TextMeshProUGUI _adFree;
    public TextMeshProUGUI _includes;
    /// <summary>
    /// This placeholder in the translated episode number text is replaced with the episode's
    /// number.
    /// </summary>
    public string _episodeNumberToken = "<number>";
    public string _episodeNumberLocId;
    public string _bonusCharactersInfoLocId = "store_jasonstile";
    public string _bonusEpisodeInfoLocId = "store_episodetile";
    public string _includesLocId = "store_includes";
    public string _adFreeLocId = "store_adfreetile";
    public string _bonusCrateLocId = "store_cratetile";
    public string _episodeTitleLocId = "store_episodetitle";
    public string _jasonTitleLocId = "store_jasontitle";

    public GameObject _star;
    public GameObject _priceParent;
    public Image _priceBackground;
    public Image _episodeArt;
    public Image _characterArtSmall;
    public Image _characterArtFull;
    public Image _megaBundleBottomRightImage;
    public Sprite _crateSprite;
    public Sprite _adFreeSprite;

    private EpisodeUIModel _episode;
    private CharacterUIModel _character;
    /// <summary>
    /// True for the bundle tile; its price then comes from the first DLC pack rather than from the
    /// episode or character.
    /// </summary>
    private bool _megaBundle;
    private OnButtonClickEvent _onButtonClickEvent;
    /// <summary>
    /// Set in Start once the price parent's starting position is stored. LateUpdate does nothing
    /// before that, so it never offsets from an unset position.
    /// </summary>
    private bool _initialPositionSet;
    private Vector3 _initialPricePosition;

    public EpisodeUIModel Episode
    {
        get
        {
            return _episode;
        }
    }

    public CharacterUIModel Character
    {
        get
        {
            return _character;
        }
    }

    public bool MegaBundle
    {
        get
        {
            return _megaBundle;
        }
    }

    private bool IsMobile()
    {
        return true;
    }

    private void Start()
    {
        _initialPositionSet = true;
        _initialPricePosition = _priceParent.transform.AsRectTrans().localPosition;
    }

    /// <summary>
    /// Character must be non-null whenever the character art images are assigned, since their
    /// sprites are read without a check. The buy button's click listener is added once, however
    /// often the tile is initialized.
    /// </summary>
    public void Initialize( EpisodeUIModel episode, CharacterUIModel character, bool megaBundle, OnButtonClickEvent onButtonClickEvent )
    {
        _episode = episode;
        _character = character;
        _megaBundle = megaBundle;
        _priceParent.SetActive( IsMobile() );

        if( _star )
        {
            _star.SetActive( episode != null );
        }

        if( episode != null )
        {
            _episodeTitle.text = LocalizationManager.Instance.Translate( episode.Name_BabelID );
            // The bundle tile uses the episode's small store art, and the single pack tile uses
            // the large art.
            _episodeArt.sprite = megaBundle ? episode.StoreArtSmall : episode.StoreArtLarge;
        }

        if( _title && !megaBundle )
        {
            // The bundle tile keeps its own title. Otherwise the heading names an episode pack, or
            // a character pack when no episode is given.
            _title.text = LocalizationManager.Instance.Translate( episode != null ? _episodeTitleLocId : _jasonTitleLocId );
        }

        // With an episode, the tile shows the episode art and the small character art and title.
        // Without one, only the full character art and the large title are shown.
        _episodeArt.gameObject.SetActive( episode != null );
        _episodeTitle.gameObject.SetActive( episode != null );

        if( _episodeNumber )
        {
            _episodeNumber.gameObject.SetActive( episode != null );
        }

        if( _characterArtSmall != null )
        {
            _characterArtSmall.sprite = character.StoreArtSmall;
            _characterArtSmall.gameObject.SetActive( episode != null );
        }

        if( _characterArtFull != null )
        {
            _characterArtFull.sprite = character.StoreArtLarge;
            _characterArtFull.gameObject.SetActive( episode == null );
        }

        if( _characterTitleSmall != null )
        {
            _characterTitleSmall.gameObject.SetActive( episode != null );
        }

        if( _characterTitleLarge != null )
        {
            _characterTitleLarge.gameObject.SetActive( episode == null );
        }

        if( _bonusEpisodeInfo != null )
        {
            _bonusEpisodeInfo.gameObject.SetActive( megaBundle );
        }

        if( _bonusCharactersInfo != null )
        {
            _bonusCharactersInfo.gameObject.SetActive( megaBundle );
        }

        if( _megaBundleBottomRightImage )
        {
            _megaBundleBottomRightImage.gameObject.SetActive( megaBundle );
            // On mobile the bundle's corner image uses the ad-free sprite and the ad-free label is
            // shown. Otherwise the crate sprite and crate label are used.
            _megaBundleBottomRightImage.sprite = IsMobile() ? _adFreeSprite : _crateSprite;
        }

        if( _bonusCrate )
        {
            _bonusCrate.gameObject.SetActive( !IsMobile() && megaBundle );
        }

        if( _adFree )
        {
            _adFree.gameObject.SetActive( IsMobile() && megaBundle );
        }

        _onButtonClickEvent = onButtonClickEvent;
        // Removing the listener before adding it keeps a single listener when Initialize runs
        // again on each Show.
        _buyButton.onClick.RemoveListener( OnButtonClick );
        _buyButton.onClick.AddListener( OnButtonClick );

        DoLocalization();
    }

    private void OnButtonClick()
    {
        // Clicks that arrive before Initialize has supplied a callback are ignored.
        if( _onButtonClickEvent == null ) return;

        _onButtonClickEvent( this );
    }

    public void DoLocalization()
    {
        // Without a localization manager, no text is set at all.
        if( LocalizationManager.Instance == null ) return;

        if( _adFree )
        {
            _adFree.text = LocalizationManager.Instance.Translate( _adFreeLocId );
        }

        if( _bonusCrate )
        {
            _bonusCrate.text = LocalizationManager.Instance.Translate( _bonusCrateLocId );
        }

        if( _bonusCharactersInfo )
        {
            _bonusCharactersInfo.text = LocalizationManager.Instance.Translate( _bonusCharactersInfoLocId );
        }

        if( _bonusEpisodeInfo )
        {
            _bonusEpisodeInfo.text = LocalizationManager.Instance.Translate( _bonusEpisodeInfoLocId );
        }

        if( _includes )
        {
            _includes.text = LocalizationManager.Instance.Translate( _includesLocId );
        }

        if( _episode != null )
        {
            // The translated pattern has _episodeNumberToken replaced by the episode number; for
            // episode 3, the token becomes "3".
            _episodeNumber.text = LocalizationManager.Instance.Translate( _episodeNumberLocId ).Replace( _episodeNumberToken, _episode.EpisodeNumber.ToString() );
            _episodeTitle.text = LocalizationManager.Instance.Translate( _episode.Store_TitleLocID );
            // Auto-sizing plus a layout rebuild lets the title's container fit the length of the
            // new text.
            _episodeTitle.autoSizeTextContainer = true;
            LayoutRebuilder.MarkLayoutForRebuild( _episodeTitle.rectTransform );
        }

        if( _characterTitleSmall != null && _character != null )
        {
            _characterTitleSmall.text = LocalizationManager.Instance.Translate( _character.Store_TitleLocID );
            _characterTitleSmall.autoSizeTextContainer = true;
            LayoutRebuilder.MarkLayoutForRebuild( _characterTitleSmall.rectTransform );
        }

        if( _characterTitleLarge != null && _character != null )
        {
            _characterTitleLarge.text = LocalizationManager.Instance.Translate( _character.Store_TitleLocID );
        }

        if( IsMobile() )
        {
            _price.text = GetLocalizedPriceString();
            _price.autoSizeTextContainer = true;
            LayoutRebuilder.MarkLayoutForRebuild( _price.rectTransform );
            // LateUpdate is called directly so the price parent resizes to the new price text in
            // this frame rather than on the next late update.
            LateUpdate();
        }
    }

    /// <summary>
    /// The price source follows the same order the popup uses for purchases: bundle, then episode,
    /// then character. With none of these, the result is empty.
    /// </summary>
    private string GetLocalizedPriceString()
    {
        if( _megaBundle )
        {
            return GameState.GameStateBehaviour.Instance.UIGameModel.DLCPacks[ 0 ].LocalizedPriceString;
        }

        if( _episode != null )
        {
            return _episode.LocalizedPriceString;
        }

        if( _character != null )
        {
            return _character.LocalizedPriceString;
        }

        return string.Empty;
    }

    private void LateUpdate()
    {
        if( IsMobile() && _initialPositionSet )
        {
            // The parent takes the price label's size, then shifts left from its starting position
            // by the background's right offset. For example, a start x of 100 with offsetMax.x of
            // 20 gives x 80.
            _priceParent.transform.AsRectTrans().sizeDelta = _price.rectTransform.sizeDelta;
            _priceParent.transform.AsRectTrans().localPosition = _initialPricePosition - new Vector3( _priceBackground.rectTransform.offsetMax.x, 0f, 0f );
        }
    }
}
