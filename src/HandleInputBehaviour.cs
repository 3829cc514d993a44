/*
 * Turns drags, keyboard or gamepad actions and a joystick axis into one-tile moves for the player
 * actor, or for a mind-controlled actor while mind control lasts. The drag callbacks OnBegin,
 * OnMoved and OnEnd measure the pointer's offset from where the drag began, steer the arrow and
 * the queued facing, and on release copy the cursor direction into CurrTileMovement. Update
 * handles directional actions the same way through PreOverrideSwipe and GoLeft, GoRight, GoUp or
 * GoDown. Every path ends in ActOnEnd, which checks game state, defers the move while anything is
 * still moving, and then runs ExecuteMove to walk, bump and react to traps before calling
 * MapBehaviour.EndMove. CanProcessInput guards every entry point, and Start must run first because
 * it sets _playerActor.
 */
using System.Collections.Generic;
using Assets.Scripts.Levels;
using DG.Tweening;
using ExtensionMethods;
using GameState;
using UnityEngine;

public class HandleInputBehaviour : SwipeBehaviour, IPlayerInput
{
    /// <summary>
    /// Its "ArrowVisible" bool is set only through ArrowVisible and ArrowInvisible, and only when
    /// the state changes.
    /// </summary>
    public Animator _movementArrowAnimator;
    /// <summary>
    /// While true, ActOnEnd drops the move unless the checks are bypassed by FakeMove or a held
    /// rewind.
    /// </summary>
    public bool WaitForFinalVictimFallComplete;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one reached through it.
    /// </summary>
    public static HandleInputBehaviour Instance;

    /// <summary>
    /// Awake sets this to true, and ActOnEnd rejects checked moves while it stays true; nothing in
    /// this class clears it.
    /// </summary>
    public bool IgnoreInput;
    /// <summary>
    /// Update moves this one tile ahead of the player in _cursorDirection.
    /// </summary>
    public GameObject MovementArrow;
    /// <summary>
    /// Pointer offset in screen pixels from the point where the current drag began.
    /// </summary>
    public Vector2 OriginMouseDelta;

    /// <summary>
    /// A drag shorter than this many pixels hides the arrow, leaves facing unchanged and makes no
    /// move when released.
    /// </summary>
    private const int MouseDeltaMin = 20;
    internal bool IsProcessingMove;
    /// <summary>
    /// True while a replay of ActOnEnd is queued for when everyone stops moving; it stops a second
    /// replay from being queued.
    /// </summary>
    internal bool ScheduledMove;

    /// <summary>
    /// Start sets this to false, so input is refused until other code sets it to true; BumpAtEnd
    /// clears it when the player bumps into a cat.
    /// </summary>
    public bool CanMove = true;
    /// <summary>
    /// Throttle: each move that passes the checks clears this, and it is set again 0.1 s later, so
    /// a second move within that window is dropped unless a hint is playing.
    /// </summary>
    bool _canSchedule = true;
    /// <summary>
    /// Actor that the pending move drives; OnBegin chooses it and ActOnEnd resets it to the player
    /// afterwards.
    /// </summary>
    private ActorBehaviour _actor;

    private Tweener _colorTween;
    /// <summary>
    /// Unit direction derived from the drag offset; it steers the arrow and becomes
    /// CurrTileMovement on release.
    /// </summary>
    private IntVector2 _cursorDirection = new IntVector2();
    private bool _confirmedKeeper;
    /// <summary>
    /// Set by FakeMove so that the next ActOnEnd skips all of its checks; ActOnEnd clears it in
    /// that call.
    /// </summary>
    private bool _ignoreChecks;

    private bool _isArrowVisible;
    private ActorBehaviour _mindControlledActor;
    /// <summary>
    /// Remaining count of moves under mind control; it drops by one each time ExecuteMove returns
    /// true for a move.
    /// </summary>
    private int _mindControlling;
    /// <summary>
    /// Facing that is already queued to apply once everyone stops moving, so the same facing is not
    /// queued again each frame; (0,0) means nothing is queued.
    /// </summary>
    IntVector2 _nextFacing = new IntVector2();
    private Vector2 _originPos;
    private ActorBehaviour _playerActor;
    private AnimationBehaviour _playerAnimator;
    /// <summary>
    /// Latch that makes a held stick produce a single move until the axis returns to zero.
    /// </summary>
    private bool _waitForAxisZero;
    //so multiple events can be watched
    private int _delayedMessagePending;
    /// <summary>
    /// Set only when OnBegin passes CanProcessInput, so OnMoved and OnEnd ignore drags that began
    /// while input was blocked.
    /// </summary>
    private bool _dragStarted;

    public bool AlreadyChecking { get; set; }

    /// <summary>
    /// The target is read only in OnBegin, so mind control applies to later drags; keyboard and
    /// joystick moves use _actor, which ActOnEnd resets to the player.
    /// </summary>
    public void MindControl(ActorBehaviour target, int duration)
    {
        _mindControlledActor = target;
        _mindControlling = duration;
    }

    /// <summary>
    /// When time runs slower than FullSpeed * SpeedFactor, this restores that speed, zooms the
    /// player animator out and returns true, so CanProcessInput uses up this input to end the slow
    /// motion.
    /// </summary>
    public bool BreakAnimation()
    {
        bool restored = false;
        if (Time.timeScale < AnimationBehaviour.FullSpeed * AnimationBehaviour.SpeedFactor)
        {
            Time.timeScale = AnimationBehaviour.FullSpeed * AnimationBehaviour.SpeedFactor;
            restored = true;
            _playerAnimator.ZoomOut();
        }

        return restored;
    }

    /// <summary>
    /// Walks the actor one tile in dir, or in CurrTileMovement when dir is null, then settles bumps
    /// and traps. It returns true when a wall bump reports it, when the actor can no longer move,
    /// on a fence, on a bump at the end, or when someone gets scared; ActOnEnd counts a true result
    /// as a move made, and targets are unmarked in that case.
    /// </summary>
    public bool ExecuteMove(ActorBehaviour actor, IntVector2 dir = null)
    {
        if (dir == null)
            dir = CurrTileMovement;

        Animator animator = actor.Animate;

        // ResetTrigger is called only when the animator actually has a "DoCantExit" parameter.
        foreach (AnimatorControllerParameter animatorControllerParameter in animator.parameters)
        {
            if (animatorControllerParameter.name == "DoCantExit")
            {
                animator.ResetTrigger("DoCantExit");
                break;
            }
        }

        actor.PreviousMovementVector = actor.MovementVector;
        var walkResult = actor.Walk(dir);
        actor.Face(dir);
        var shouldBreak = false;
        int nx, ny;
        // A failed walk with nothing to bump counts as hitting a wall; otherwise trap triggering
        // is enabled again and a phone bump is tried. nx and ny receive the tile that CanBump
        // would bump into.
        if (!walkResult && !actor.CanBump(dir, out nx, out ny))
        {
            shouldBreak = actor.BumpIntoWall(dir, false);
        }
        else
        {
            actor.DontTriggerTraps = false;
            shouldBreak = actor.BumpIntoPhoneIfYouCan(dir);
        }

        if (actor.CanMove() == false) shouldBreak = true;

        var dirStr = dir.ToDirection();

        List<TrapBehaviour> traps;
        var onTrap = actor.IsOnTrap(out traps);
        if (onTrap)
        {
            foreach (TrapBehaviour trap in traps)
            {
                // A fence always ends the move, but a teleport only schedules work and does not
                // change the result.
                if (trap.IsFence)
                    shouldBreak = true;
                else if (trap.IsTeleport)
                    actor.ExecuteWhenDoneMoving(() =>
                    {
                        // Runs after the actor stops and bumps only if the teleporter is blocked
                        // and a bump target still exists from the final position.
                        if (!trap.Blocked || !actor.CanBump(dir, out nx, out ny))
                            return;
                        if (GameState.GameStateBehaviour.Instance != null && GameState.GameStateBehaviour.Instance.ShowLog)
                            Debug.Log(string.Format("{0} bumping after stopping on blocked teleporter", actor));
                        BumpAtEnd(actor, nx, ny);
                    }, true);
            }
        }
        else if (actor.CanBump(dir, out nx, out ny))
            shouldBreak = BumpAtEnd(actor, nx, ny);
        // Scaring someone is checked only when nothing above has already ended the move.
        if (!shouldBreak)
            shouldBreak = actor.WillScareSomeone();

        if (shouldBreak)
            actor.UnmarkTargets();

        return shouldBreak;
    }

    protected void Awake()
    {
        base.Awake();
        Instance = this;
        IgnoreInput = true;
    }

    /// <summary>
    /// Checks run in order, and BreakAnimation comes last, so slow motion is broken only when every
    /// other check passes; that call then consumes this input.
    /// </summary>
    public bool CanProcessInput()
    {
        if (GameState.GameStateBehaviour.Instance != null)
        {
            if (GameState.GameStateBehaviour.Instance.LevelRunner.IsPaused)
                return false;
        }

        if (UIManager._instance.ShouldBlockSliding()) return false;
        if (_delayedMessagePending > 0) return false;
        if (!CanMove) return false;
        if (MapBehaviour.Instance.Player._finalKillState._isFinalKill) return false;
        if (MapBehaviour.Instance.IsUndoing) return false;
        if (ActorBehaviour.FinishedLevel) return false;
        if (!CanMove) return false;
        if (RewindBehaviour.Instance.RewindPressed) return false;
        if (UIManager._instance._controllerDisconnectPopup.IsEnabled()) return false;

        // _actor is null until Start has run.
        if (_actor == null || _actor.IsDead) return false;
        if (BreakAnimation())
            return false;
        return true;
    }

    protected override void OnBegin(Vector2 position, float deltaTime)
    {
        if (!CanProcessInput()) return;
        _dragStarted = true;
        FpsThrottleBehaviour.SetFullFps();

        _originPos = position;

        // Mind control ends when the target is gone or has no health left, so the player is driven
        // again.
        if (_mindControlledActor == null || _mindControlledActor.Health <= 0) _mindControlling = 0;

        if (_mindControlling == 0)
            _actor = _playerActor;
        else
            _actor = _mindControlledActor;

        base.OnBegin(position, deltaTime);

        // The origin is measured again from Input.mousePosition after the base call, so every
        // later offset uses the same coordinate space.
        _originPos = Input.mousePosition;
        SetOriginMouseDelta();
    }

    /// <summary>
    /// Ignores multi-touch. It updates facing on every move, and shows the arrow once the offset
    /// reaches 20 px, unless time is slowed or the pointer is over a UI element.
    /// </summary>
    protected override void OnMoved(Vector2 position,
        Vector2 deltaPosition,
        float deltaTime)
    {
        if (!CanProcessInput()) return;
        if (!_dragStarted) return;
        if (Input.touchCount > 1)
        {
            return;
        }
        base.OnMoved(position, deltaPosition, deltaTime);

        SetOriginMouseDelta();
        ChangeFacing();

        // Example: an offset of (12,15) has magnitude about 19.2 and hides the arrow, while
        // (12,16) reaches 20 and can show it.
        if (OriginMouseDelta.magnitude < MouseDeltaMin)
        {
            ArrowInvisible();
        }
        else
        {
            if (_isArrowVisible)
                return;

            if (Time.timeScale < AnimationBehaviour.FullSpeed * AnimationBehaviour.SpeedFactor)
                return;

            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;

            ArrowVisible();
        }
    }

    /// <summary>
    /// On release, a hint that is playing or a short drag only hides the arrow; otherwise the
    /// cursor direction becomes the move.
    /// </summary>
    protected override void OnEnd(Vector2 position)
    {
        if (!CanProcessInput()) return;
        if (!_dragStarted) return;
        _dragStarted = false;


        if (SolutionPlayerBehaviour.Instance.PlayingHint)
        {
            ArrowInvisible();
            return;
        }

        if (OriginMouseDelta.magnitude < MouseDeltaMin)
        {
            ArrowInvisible();
            return;
        }

        ArrowInvisible();

        CurrTileMovement.X = _cursorDirection.X;
        CurrTileMovement.Y = _cursorDirection.Y;

        // Puts Speed just above the threshold so that ActOnEnd's speed test passes however fast
        // the drag was.
        Speed = SwipeSpeedThreshold + 1;
        ActOnEnd();
    }

    /// <summary>
    /// Y = 1 is up; UpdateMovementArrows maps grid Y to world z.
    /// </summary>
    internal void GoUp()
    {
        CurrTileMovement.X = 0;
        CurrTileMovement.Y = 1;
        ActOnEnd();
    }

    internal void GoDown()
    {
        CurrTileMovement.X = 0;
        CurrTileMovement.Y = -1;
        ActOnEnd();
    }

    internal void GoLeft()
    {
        CurrTileMovement.X = -1;
        CurrTileMovement.Y = 0;
        ActOnEnd();
    }

    internal void GoRight()
    {
        CurrTileMovement.X = 1;
        CurrTileMovement.Y = 0;
        ActOnEnd();
    }

    /// <summary>
    /// Sets the speed used by ActOnEnd's speed test and clears the old direction before one of the
    /// Go methods sets a new one.
    /// </summary>
    internal void PreOverrideSwipe()
    {
        Speed = SwipeThreshold*2;
        CurrTileMovement.X = 0;
        CurrTileMovement.Y = 0;
    }

    /// <summary>
    /// Skips ActOnEnd's checks for one call, but the speed test still uses the current Speed.
    /// </summary>
    internal void FakeMove(IntVector2 move)
    {
        CurrTileMovement = move;
        _ignoreChecks = true;
        ActOnEnd();
    }

    /// <summary>
    /// The player actor is the ActorBehaviour on this same GameObject; input stays refused until
    /// CanMove is set elsewhere.
    /// </summary>
    private void Start()
    {
        CanMove = false;
        _playerActor = _actor = GetComponent<ActorBehaviour>();
        _playerAnimator = GetComponentInChildren<AnimationBehaviour>();
        _nextFacing = new IntVector2();
        _cursorDirection = new IntVector2();
    }

    /// <summary>
    /// Example: a player at x = 3, z = 5 with cursor (0,1) places the arrow at (3, 0.01, 6),
    /// rotated 270°. A zero direction keeps the previous rotation.
    /// </summary>
    private void UpdateMovementArrows()
    {
        float x, y;
        x = _playerActor.transform.position.x + _cursorDirection.X;
        y = _playerActor.transform.position.z + _cursorDirection.Y;

        var pos = new Vector3(x, 0.01f, y);
        MovementArrow.transform.position = pos;

        if (_cursorDirection.X < 0)
            MovementArrow.transform.eulerAngles = new Vector3(0, 180, 0);

        else if (_cursorDirection.X > 0)
            MovementArrow.transform.eulerAngles = new Vector3(0, 0, 0);

        else if (_cursorDirection.Y < 0)
            MovementArrow.transform.eulerAngles = new Vector3(0, 90, 0);

        else if (_cursorDirection.Y > 0)
            MovementArrow.transform.eulerAngles = new Vector3(0, 270, 0);
    }

    /// <summary>
    /// Edge detection: a stick held right over three frames yields (1,0) only on the first frame,
    /// then (0,0) until the axis reads zero again.
    /// </summary>
    IntVector2 GetJoystickMovement()
    {
        var moveAxis = InputManager._instance.GetAxis(InputManager.Axis.Move);
        var joystickMove = new IntVector2(0, 0);

        DetermineDirection(moveAxis, joystickMove, true);
        if (_waitForAxisZero && joystickMove.X == 0 && joystickMove.Y == 0)
            _waitForAxisZero = false;

        if (_waitForAxisZero)
        {
            joystickMove.X = 0;
            joystickMove.Y = 0;
        }

        if (joystickMove.X != 0 || joystickMove.Y != 0)
            _waitForAxisZero = true;

        return joystickMove;
    }

    /// <summary>
    /// While a hint plays, only Cancel is handled, and it returns to the game once everyone stops
    /// moving. Otherwise at most one direction is taken each frame, checked left, right, up, then
    /// down, and MoveUpdate runs afterwards.
    /// </summary>
    private void Update()
    {
        if (SolutionPlayerBehaviour.Instance.PlayingHint)
        {
            if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
            {
                MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(() =>
                {
                    SolutionPlayerBehaviour.Instance.ReturnToGame();
                });
            }

            return;
        }

        if (!CanProcessInput()) return;

        UpdateMovementArrows();

        if (GameStateBehaviour.Instance != null)
        {
            if (!GameStateBehaviour.Instance.LevelRunner.IsPaused || TestLevelBehaviour.Instance != null)
            {
                var joystickMove = GetJoystickMovement();
                if (joystickMove.X < 0 || InputManager._instance.GetActionDown(InputManager.Action.Gameplay_MoveLeft))
                {
                    PreOverrideSwipe();
                    GoLeft();
                }
                else if (joystickMove.X > 0 ||
                         InputManager._instance.GetActionDown(InputManager.Action.Gameplay_MoveRight))
                {
                    PreOverrideSwipe();
                    GoRight();
                }
                else if (joystickMove.Y > 0 || InputManager._instance.GetActionDown(InputManager.Action.Gameplay_MoveUp))
                {
                    PreOverrideSwipe();
                    GoUp();
                }
                else if (joystickMove.Y < 0 ||
                         InputManager._instance.GetActionDown(InputManager.Action.Gameplay_MoveDown))
                {
                    PreOverrideSwipe();
                    GoDown();
                }


                // Development or editor shortcut: with a level boss it starts the final cutscene,
                // and without one it wins the level at once.
                if (GameStateBehaviour.DevelopmentUseOnlyMuthafuckas.IsDevelopmentMode || Application.isEditor)
                {
                    if (InputManager._instance.GetActionDown(InputManager.Action.Develop_FinishLevel) ||
                        Input.GetKeyDown(KeyCode.Backslash))
                    {
                        if (GameStateBehaviour.Instance != null)
                        {
                            if (MapBehaviour.Instance.LevelBoss != null)
                            {
                                MapBehaviour.Instance.TriggeringFinalCutscene = true;
                                MapBehaviour.Instance.Player.AnimationBehaviour.PlayCutScene(string.Empty);
                            }
                            else
                                GameStateBehaviour.Instance.LevelRunner.WinLevel();
                        }
                    }
                }
            }
        }


        MoveUpdate();
    }

    private void SetOriginMouseDelta()
    {
        OriginMouseDelta = (Vector2) Input.mousePosition - _originPos;
    }

    /// <summary>
    /// Skips short drags, a finished level, and a player who stands on an exit and may go to the
    /// next level. The player actor is the one turned, even under mind control.
    /// </summary>
    private void ChangeFacing()
    {
        SetOriginMouseDelta();

        if ((OriginMouseDelta.magnitude < MouseDeltaMin || (MapBehaviour.Instance.OnExit(_playerActor) && _playerActor.CanGoToNextLevel))
             || ActorBehaviour.FinishedLevel)
            return;
        _cursorDirection.X = _cursorDirection.Y = 0;
        DetermineDirection(OriginMouseDelta, _cursorDirection, true);
        // Queues a facing only when it is new and differs from where the player already faces.
        if (!_nextFacing.Equals(_cursorDirection) && !_playerActor.FacingVector.Equals(_cursorDirection))
        {
            _nextFacing.Set(_cursorDirection);
            MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(() =>
            {
                // The lambda reads _cursorDirection when it runs, so the facing applied is the
                // cursor direction at that moment.
                _playerActor.Face(_cursorDirection);
                _nextFacing.Set(0, 0);
            });
        }
    }

    private void ArrowVisible()
    {
        if (_isArrowVisible) return;
        _isArrowVisible = true;

        _movementArrowAnimator.SetBool("ArrowVisible", _isArrowVisible);
    }

    private void ArrowInvisible()
    {
        if (!_isArrowVisible) return;
        _isArrowVisible = false;

        _movementArrowAnimator.SetBool("ArrowVisible", _isArrowVisible);
    }


    /// <summary>
    /// Any cat on the target tile stops further player input. The last actor listed on the tile
    /// decides whether the bump waits 0.1 s, which it does for special actors. Always returns true.
    /// </summary>
    private bool BumpAtEnd(ActorBehaviour actor, int nx, int ny)
    {
        ActorBehaviour lastActor = null;
        foreach (var tileActor in MapBehaviour.Instance.GetTile(nx, ny).Actors)
        {
            if (actor.IsPlayer && tileActor.Type == ActorType.Cat)
            {
                if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog)
                    Debug.Log(actor + " bumped into cat");
                CanMove = false;
            }

            lastActor = tileActor;
        }

        actor.IsBumping = true;
        System.Action cachedDone = () => {
            actor.ExecuteWhenDoneMoving(() => {
                // The bump is cancelled if the actor has ended up more than one tile away; for
                // example, a target at x = 4 with the actor at x = 2 gives a distance of 2.
                if (Mathf.Abs(nx - actor.LogicalGridX) > 1 || Mathf.Abs(ny - actor.LogicalGridY) > 1)
                {
                    actor.IsBumping = false;
                }
                else
                    actor.Bump(nx, ny);
            }, false);
        };

        if (lastActor.IsSpecial || lastActor.SpecialKillId > 0)
            LeanTween.delayedCall(0.1f, cachedDone);
        else
            cachedDone();
        return true;
    }

    /// <summary>
    /// Checked path: returns when the game state forbids moves, retries later while things move or
    /// a trap cutscene plays, then drives _actor. FakeMove or a held rewind skips every check.
    /// </summary>
    private void ActOnEnd()
    {
        if (!_ignoreChecks && !RewindBehaviour.Instance.RewindPressed)
        {
            if (MapBehaviour.Instance.IsRewindingLevel || MapBehaviour.Instance.LevelDone || MapBehaviour.Instance.IsGameOver)
                return;

            if (WaitForFinalVictimFallComplete)
                return;

            if (IgnoreInput)
                return;
            if (Input.touchCount > 1)
            {
                return;
            }

            // No move is accepted once turns run out while DropSwat is set.
            if (MapBehaviour.Instance.TurnsLeft < 1 && (MapBehaviour.Instance.DropSwat != null))
                return;

            foreach (var actor in MapBehaviour.Instance.Actors)
                if (actor.IsAnimationRunning && !(actor.IsPlayer) && !SolutionPlayerBehaviour.Instance.PlayingHint)
                    return;

            if (!_canSchedule && !SolutionPlayerBehaviour.Instance.PlayingHint)
                return;

            _canSchedule = false;
            LeanTween.delayedCall(0.1f, () =>
            {
                _canSchedule = true;
            });
            // Queues at most one replay. It restores _canSchedule so the throttle does not drop
            // the replay, but if things are still moving when it runs, the ScheduledMove check
            // drops it.
            if (Utils.IsStuffMoving(false))
            {
                if (ScheduledMove)
                {
                    if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog)
                        Debug.Log("don't schedule delayed move more than once");
                    return;
                }

                ScheduledMove = true;
                MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(() =>
                {
                    _canSchedule = true;
                    ActOnEnd();
                    ScheduledMove = false;
                });
                return;
            }

            // Any actor standing on a trap that has a cutscene while a cutscene plays puts the
            // move off by 0.1 s.
            bool cutsceneSwap = false;
            List<TrapBehaviour> traps = null;
            foreach (var mapBehaviourActor in MapBehaviour.Instance.Actors)
            {
                if (mapBehaviourActor.IsOnTrap(out traps))
                {
                    bool breakout = false;

                    foreach (var trap in traps)
                    {
                        if (trap.HasCutscene && MapBehaviour.Instance.CutScenePlaying)
                        {
                            cutsceneSwap = true;
                            breakout = true;
                            break;
                        }
                    }
                    if (breakout)
                        break;
                }
            }

            if (cutsceneSwap)
            {
                LeanTween.delayedCall(0.1f, () =>
                {
                    ActOnEnd();
                });
                return;
            }


            if (_actor == null)
                return;

            if (_actor.IsDead)
                return;
        }
        else
            _ignoreChecks = false;

        AlreadyChecking = false;
        IsProcessingMove = true;
        var madeMove = false;

        if (_actor.IsPlayer || (_actor == _mindControlledActor))
        {
            bool tryingToMove = CurrTileMovement.X != 0 || CurrTileMovement.Y != 0;
            // Speed must exceed SwipeSpeedThreshold; the drag and Go paths set Speed to meet this.
            bool speedIsGreat = Speed > SwipeSpeedThreshold;
            if (tryingToMove && speedIsGreat)
            {
                madeMove = ExecuteMove(_actor);


                // When the controlled actor's move returns true, the player also moves in the same
                // direction.
                if (madeMove && _mindControlling > 0 && _actor != _playerActor)
                    ExecuteMove(_playerActor);
            }

            _actor.Face(_actor.FacingVector);
            _playerActor.Face(_playerActor.FacingVector);

            // Checks for a level exit once the player stops moving.
            _playerActor.ExecuteWhenDoneMoving(_playerActor.ExitIfYouCan, true);

            if (madeMove)
            {
                _mindControlling -= 1;
                if (_mindControlling < 0)
                    _mindControlling = 0;

                // Mind control ends when the count reaches zero; the clamp keeps it from going
                // negative.
                if (_mindControlling == 0)
                    _mindControlledActor = null;
            }
        }


        _actor = _playerActor;


        // EndMove runs only when ExecuteMove returned true; otherwise the frame rate drops to
        // resting.
        if (madeMove)
            MapBehaviour.Instance.EndMove();
        else
            FpsThrottleBehaviour.SetRestingFps();

        IsProcessingMove = false;
    }

    public void AddDelayedMessagePending()
    {
        // While the count is above zero, CanProcessInput refuses input, so each call must be
        // paired with RemoveDelayedMessagePending.
        _delayedMessagePending++;
    }

    public void RemoveDelayedMessagePending()
    {
        _delayedMessagePending--;
    }
}
