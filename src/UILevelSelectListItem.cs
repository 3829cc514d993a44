/*
 * Draws one entry of the level select list and reports it to the selected episode when its toggle
 * changes. Each time a model is assigned or the toggle changes, Refresh restyles the checkmark,
 * lock, title colour, toggle background and interactivity from the model's completed and locked
 * flags and the toggle state.
 */
using UnityEngine;
using UnityEngine.UI;
using GameState.UIModels;
using TMPro;
using GameState;

public class UILevelSelectListItem : MonoBehaviour
{
    public TextMeshProUGUI _title;
    public Toggle _toggle;
    public Image _checkmark;
    public Image _lock;

    public Color _levelText_levelComplete;
    public Color _levelText_levelSelected;
    public Color _levelText_levelIncomplete;
    public Color _background_Selected;
    public Color _background_Unselected;
    public Color _checkmark_Selected;
    public Color _checkmark_Unselected;

    private LevelUIModel _levelModel;

    /// <summary>
    /// Assigning a model redraws the entry right away. Refresh reads the model, so the model must
    /// be set before the entry can be redrawn.
    /// </summary>
    public LevelUIModel LevelModel
    {
        get
        {
            return _levelModel;
        }
        set
        {
            _levelModel = value;
            Refresh();
        }
    }

    public void Awake()
    {
        _toggle.onValueChanged.AddListener(OnToggleValueChanged);
    }

    private void Refresh()
    {
        _checkmark.gameObject.SetActive(_levelModel.Completed);
        _checkmark.color = _toggle.isOn ? _checkmark_Selected : _checkmark_Unselected;
        _lock.gameObject.SetActive(_levelModel.Locked);
        // The selected colour takes priority. The completed and incomplete colours apply only
        // while the toggle is off.
        _title.color = _toggle.isOn ? _levelText_levelSelected : _levelModel.Completed ? _levelText_levelComplete : _levelText_levelIncomplete;
        // ColorBlock is a struct, so this copy has to be assigned back to the toggle for the
        // changes to take effect.
        ColorBlock colorBlock = _toggle.colors;

        Color color = _toggle.isOn ? _background_Selected : _background_Unselected;
        colorBlock.highlightedColor = color;
        colorBlock.normalColor = color;

        _toggle.colors = colorBlock;
        // A locked level shows its lock icon and cannot be toggled.
        _toggle.interactable = !_levelModel.Locked;

        _title.text = LocalizationManager.Instance.Translate(_levelModel.Name_BabelID);
        LocalizationManager.Instance.MaybeSetChineseFontSettings(_title);
    }

    public void OnToggleValueChanged(bool selected)
    {
        // The value passed in is not read, so both turning the toggle on and turning it off send
        // this entry's model to the selected episode.
        UIManager._instance.SelectedEpisode.SelectLevel(_levelModel);

        Refresh();
    }
}
