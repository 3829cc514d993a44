/*
 * Displays the turns left in a countdown level as a number badge, a slider and a row of grid
 * markers. It listens to the level runner's play events: level setup hides it, a countdown start
 * rebuilds the slider range, grid spacing and markers for the turn count, and each completed turn
 * stores the remaining count and redraws. _maxTurnCount and _turnsLeft are the shared state, and
 * the current turn shown is their difference. Inspector debug flags can start a fixed-length
 * countdown and take single turns.
 */
using GameState;
using GameState.Levels.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

public class UICountdown : MonoBehaviour, ILocalizable
{
    public Slider _slider;

    public GameObject _countdownMarkerPrefab;
    public GameObject _countdownMarkerRoot;
    public Color _countdownMarkerTurnComplete;
    public Color _countdownMarkerTurnIncomplete;

    public GridLayoutGroup _gridLayoutGroup;
    public bool _debug;
    public int _debugTurnCount = 5;
    public bool _debugTakeTurn;

    public Sprite _badgeIncomplete;
    public Sprite _badgeComplete;

    // Badge
    public TextMeshProUGUI _turnCountValue;
    public Image _badge;

    // Animation
    public Animator _animator;
    public string _animParam_Pulse;

    /// <summary>
    /// _maxTurnCount stays 0 until SetupCountdown runs, and while it is 0 UpdateTurnCount returns
    /// without drawing anything.
    /// </summary>
    private int _maxTurnCount;
    private int _turnsLeft;

    public void Initialize()
    {
        GameStateBehaviour.Instance.LevelRunner.PlayEvent += LevelRunner_InGameEvent;

        if (_debug)
            SetupCountdown(_debugTurnCount);
    }

    void Update() {
        MaybeDebugTakeTurn();
    }

    void MaybeDebugTakeTurn() {
        if (_debugTakeTurn) {
            _debugTakeTurn = false;
            // Takes one turn off, as a played turn does.
            _turnsLeft--;
            UpdateTurnCount();
        }
    }

    /// <summary>
    /// The casts expect both the start event and the turn-completed event to carry an int: the
    /// total turn count and the turns remaining, respectively. Any other args type would make the
    /// cast throw.
    /// </summary>
    void LevelRunner_InGameEvent(object sender, PlayEventArgs e)
    {
        switch (e.Type)
        {
            case PlayEventType.StartingLevelSetup:
                gameObject.SetActive(false);
                break;

            case PlayEventType.StartingCountdownLevel:

                var eStart = (PlayEventArgsGeneric<int>) e;
                SetupCountdown(eStart.Value);
                break;

            case PlayEventType.TurnCompleted:

                var eTurnCompleted = (PlayEventArgsGeneric<int>) e;
                _turnsLeft = eTurnCompleted.Value;
                UpdateTurnCount();
                break;

            default:
                break;
        }
    }

    void SetupCountdown(int turnCount) {

        // set slider
        _slider.maxValue = _turnsLeft = _maxTurnCount = turnCount;
        _slider.value = 0;

        gameObject.SetActive(true);

        // set layout
        RectTransform rectTransform = _gridLayoutGroup.transform as RectTransform;
        var spacing = _gridLayoutGroup.spacing;
        // This spreads turnCount cells across the grid's width. For example, a width of 500, a
        // cell width of 40 and 5 turns give (500 − 200) / 5 = 60 per gap.
        spacing.x = (rectTransform.rect.width - _gridLayoutGroup.cellSize.x * turnCount) / turnCount;

        // set grid size
        _gridLayoutGroup.spacing = spacing;
        _gridLayoutGroup.constraintCount = turnCount + 1;   // +1 to represent the countdown ending

        // destroy markers
        while (_countdownMarkerRoot.transform.childCount > 0) {
            var child = _countdownMarkerRoot.transform.GetChild(0);
            child.SetParent(null);
            Destroy(child.gameObject);
        }

        // create markers
        for (int i = 0; i < _gridLayoutGroup.constraintCount; i++) {

            // The local transform is reset after reparenting so that each marker sits at the
            // layout's own position, rotation and scale.
            var markerGo = GameObject.Instantiate(_countdownMarkerPrefab);
            markerGo.transform.SetParent(_countdownMarkerRoot.transform);
            markerGo.transform.localPosition = Vector3.zero;
            markerGo.transform.localRotation = Quaternion.identity;
            markerGo.transform.localScale = Vector3.one;

            var markerImage = markerGo.GetComponent<Image>();
            markerImage.color = _countdownMarkerTurnIncomplete;
        }

        // refresh
        UpdateTurnCount();
    }

    int TurnsRemaining() {
        // the threshold is on the left size
        // ex: there are 2 markers left, and only the first marker has been hit.
        return _turnsLeft;
    }

    int CurrentTurn() {
        return _maxTurnCount - _turnsLeft;
    }

    /// <summary>
    /// Marker i is lit when currentTurn &gt;= i, so marker 0 is lit before any turn is played. With
    /// 5 turns and 2 left, currentTurn is 3 and markers 0 to 3 are lit. The extra last marker is
    /// always made transparent. The badge switches to the complete sprite at 0 turns left, and the
    /// pulse trigger fires on every redraw.
    /// </summary>
    void UpdateTurnCount() {
        if (_maxTurnCount <= 0)
            return;

        // get values
        int turnsLeft = TurnsRemaining();
        _turnCountValue.text = turnsLeft.ToString();

        int currentTurn = CurrentTurn();
        _slider.value = currentTurn;

        // update markers
        for (int i = 0; i < _countdownMarkerRoot.transform.childCount; i++) {
            var child = _countdownMarkerRoot.transform.GetChild(i);
            var markerImage = child.GetComponent<Image>();
            markerImage.color = (currentTurn >= i) ? _countdownMarkerTurnComplete : _countdownMarkerTurnIncomplete;

            if (i == _gridLayoutGroup.constraintCount - 1) {
                markerImage.color = new Color(0,0,0,0);
            }
        }

        // update badge
        _badge.sprite = (turnsLeft > 0) ? _badgeIncomplete : _badgeComplete;
        _badge.color = (turnsLeft > 0) ? _countdownMarkerTurnIncomplete : _countdownMarkerTurnComplete;

        _animator.SetTrigger(_animParam_Pulse);
    }

    /// <summary>
    /// Redrawing rebuilds the turn number text when the language changes, though it also replays
    /// the pulse.
    /// </summary>
    public void DoLocalization()
    {
        UpdateTurnCount();
    }
}
