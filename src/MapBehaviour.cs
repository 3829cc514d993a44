using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gameplay.Maps;
using GameState;
using GameState.GameEventArgs;
using GameState.GameEvents;
using GameState.Levels;
using GameState.Levels.Events;
using GameState.Weapons;
using UnityEngine;
using Victims;

/// <summary>
/// The level's grid and everyone on it. Builds the map from the level file, answers what stands
/// where, ends each turn (traps, cops, the countdown, the exit), keeps each turn's state for undo,
/// and holds calls until everyone has stopped moving.
/// </summary>
public class MapBehaviour : MonoBehaviour
{
    public enum DeathType
    {
        Caught,
        Trap,
        Swat
    }

    public class Tile
    {
        public List<ActorBehaviour> Actors;
    }

    public static MapBehaviour Instance;

    public ActorBehaviour ActorPrefab;
    public SmartCopBehaviour SwatPrefab;
    public SFXTextBehaviour SfxTextPrefab;
    public Animator MovementArrow;
    public CameraBehaviour GameCam;
    public float SecondsPerTile = 0.08f;
    public float SecondsPerRewindStep = 0.1f;

    public List<ActorBehaviour> Actors = new List<ActorBehaviour>();
    public bool AnimationWillTriggerFinalCutscene;
    public bool TriggeringFinalCutscene;
    public bool ScreenShotTaken;
    public bool CutScenePlaying;

    public ActorBehaviour Player { get; private set; }
    public SmartCopBehaviour DropSwat { get; private set; }
    public f13LevelRunnerBehaviour f13LevelRunner { get; private set; }
    public string LevelMusic { get; private set; }
    public int TurnsLeft { get; private set; }
    public bool IsUndoing { get; private set; }
    /// <summary>The turns undone in this play of the level, restarts included.</summary>
    public int Rewinds { get; private set; }
    public bool IsRewindingLevel { get; private set; }
    public bool LevelDone { get; private set; }
    public bool IsGameOver { get; private set; }

    public ActorBehaviour LevelBoss
    {
        get { return Actors.FirstOrDefault(a => a.IsBoss); }
    }

    public int Kills
    {
        get { return Actors.Count(a => a.IsDead && !a.IsPlayer); }
    }

    public int LivingVictims
    {
        get { return Actors.Count(a => a.Type == ActorType.Victim1 && !a.IsDead); }
    }

    private LevelFile _map;
    private GameObject _level;
    private DecorationsBehaviour _decorations;
    private readonly List<TrapBehaviour> _traps = new List<TrapBehaviour>();
    private readonly List<Action> _queue = new List<Action>();
    /// <summary>
    /// One entry a turn, the level's start first: turns left, then each actor's x, y, facing and
    /// death.
    /// </summary>
    private readonly List<int[]> _history = new List<int[]>();
    private bool _turnPending;
    private bool _specialTurn;
    private bool _firstMoveMade;
    private int _livingVictims;

    private void Awake()
    {
        Instance = this;
        ActorBehaviour.SfxTextPrefab = SfxTextPrefab.gameObject;
    }

    private void Update()
    {
        while (_queue.Count > 0 && !AnyOneStillMoving(true))
        {
            Action next = _queue[0];
            _queue.RemoveAt(0);
            next();
        }
    }

    public void BuildLevel(f13LevelRunnerBehaviour runner, f13LevelAssets assets)
    {
        // A restart builds the same map again and keeps the level's game events and its rewinds.
        var restarting = assets.Map == _map;
        ClearLevel(restarting);
        if (!restarting)
            Rewinds = 0;
        f13LevelRunner = runner;
        _map = assets.Map;
        _level = new GameObject("Level");
        _level.transform.SetParent(transform, false);
        LevelMusic = _map.Music;
        TurnsLeft = _map.Turns;
        LevelDone = IsGameOver = AnimationWillTriggerFinalCutscene = TriggeringFinalCutscene = ScreenShotTaken = CutScenePlaying = false;
        _specialTurn = _firstMoveMade = _turnPending = false;
        ActorBehaviour.FinishedLevel = false;
        SolutionPlayerBehaviour.Instance.PlayingHint = false;

        for (int x = 0; x < _map.Width; x++)
        {
            for (int y = 0; y < _map.Height; y++)
            {
                if (_map[x, y] != 'T' && _map[x, y] != 'F')
                    continue;
                var trap = new GameObject(_map[x, y] == 'F' ? "Fence" : "Trap").AddComponent<TrapBehaviour>();
                trap.transform.SetParent(_level.transform, false);
                trap.transform.position = new Vector3(x, 0, y);
                trap.IsFence = _map[x, y] == 'F';
                trap.LogicalGridX = x;
                trap.LogicalGridY = y;
                _traps.Add(trap);
            }
        }

        var game = GameStateBehaviour.Instance.UIGameModel;
        int victimIndex = 0;
        foreach (var spawn in _map.Spawns)
        {
            var actor = Instantiate(ActorPrefab, _level.transform);
            actor.name = spawn.Type.ToString();
            actor.Type = spawn.Type;
            if (spawn.Type == ActorType.Player)
            {
                Player = actor;
                var input = actor.gameObject.AddComponent<HandleInputBehaviour>();
                input.MovementArrow = MovementArrow.gameObject;
                input._movementArrowAnimator = MovementArrow;
                var character = Instantiate(game.CurrentCharacter.Prefab, actor.transform);
                character.ChangeWeapon((f13WeaponAssets)game.CurrentWeapon.WeaponAssets);
                actor.Model = character.gameObject;
            }
            else if (spawn.Type == ActorType.Victim1)
            {
                actor.VictimDesign = assets.VictimDesigns[victimIndex++];
                var body = new VictimBuilder().BuildFromDesign(actor.VictimDesign);
                body.transform.SetParent(actor.transform, false);
                actor.Model = body.gameObject;
            }
            actor.Place(spawn.X, spawn.Y, spawn.Facing, false);
            Actors.Add(actor);
        }

        if (_map.Turns > 0)
        {
            DropSwat = Instantiate(SwatPrefab, _level.transform);
            DropSwat.SetCopType(assets.CopType);
            DropSwat.gameObject.SetActive(false);
        }
        if (assets.Config.LevelDecorationPrefab != null)
            _decorations = Instantiate(assets.Config.LevelDecorationPrefab, _level.transform);

        GameCam.Focus(new Vector3((_map.Width - 1) / 2f, 0, (_map.Height - 1) / 2f));
        AudioManagerBehaviour.Instance.PlayMusic(LevelMusic);
        _livingVictims = LivingVictims;
        _history.Clear();
        _history.Add(Snapshot());
        StartCoroutine(EnableInput());
    }

    /// <summary>
    /// The new killer's input turns movement off in its Start, the frame after it is made, so
    /// movement is turned on after that.
    /// </summary>
    private IEnumerator EnableInput()
    {
        yield return null;
        yield return null;
        HandleInputBehaviour.Instance.IgnoreInput = false;
        HandleInputBehaviour.Instance.CanMove = true;
    }

    /// <summary>
    /// Removes the level and, unless kept, the game events running on it; the map stays, empty.
    /// </summary>
    public void ClearLevel(bool keepGameEvents = false)
    {
        StopAllCoroutines();
        if (!keepGameEvents)
            foreach (var gameEvent in GetComponentsInChildren<GameEventBehaviourBase>(true))
                Destroy(gameEvent.gameObject);
        if (_level != null)
        {
            _level.SetActive(false);
            Destroy(_level);
        }
        _level = null;
        _decorations = null;
        Actors.Clear();
        _traps.Clear();
        _queue.Clear();
        Player = null;
        DropSwat = null;
        IsUndoing = IsRewindingLevel = false;
    }

    public ActorBehaviour ActorAt(int x, int y)
    {
        return Actors.FirstOrDefault(a => !a.IsDead && a.LogicalGridX == x && a.LogicalGridY == y);
    }

    public Tile GetTile(int x, int y)
    {
        return new Tile { Actors = Actors.Where(a => !a.IsDead && a.LogicalGridX == x && a.LogicalGridY == y).ToList() };
    }

    public bool IsFloor(int x, int y)
    {
        return _map[x, y] != '#';
    }

    public bool IsFree(int x, int y)
    {
        return IsFloor(x, y) && ActorAt(x, y) == null;
    }

    public IEnumerable<TrapBehaviour> TrapsAt(int x, int y)
    {
        return _traps.Where(t => t.LogicalGridX == x && t.LogicalGridY == y);
    }

    public bool OnExit(ActorBehaviour actor)
    {
        return _map[actor.LogicalGridX, actor.LogicalGridY] == 'E';
    }

    public bool AnyOneStillMoving(bool countPlayer)
    {
        return Actors.Any(a => (countPlayer || !a.IsPlayer) && a.IsStillMoving(true, true));
    }

    public bool IsQueueEmpty()
    {
        return _queue.Count == 0;
    }

    /// <summary>
    /// Runs the call once no one moves or animates and the calls before it have run; at once if
    /// that is so already, unless now is false.
    /// </summary>
    public void ExecuteWhenEveryoneDoneMoving(Action callback, bool now = true)
    {
        if (now && _queue.Count == 0 && !AnyOneStillMoving(true))
            callback();
        else
            _queue.Add(callback);
    }

    /// <summary>
    /// The killer has made a move: the turn ends once everyone has stopped.
    /// </summary>
    public void EndMove()
    {
        _turnPending = true;
        ExecuteWhenEveryoneDoneMoving(CompleteTurn);
    }

    /// <summary>
    /// The victims beside the killer run from him first.
    /// </summary>
    private void CompleteTurn()
    {
        if (!LevelDone && !IsGameOver && Player.WillScareSomeone())
            ExecuteWhenEveryoneDoneMoving(ResolveTurn, false);
        else
            ResolveTurn();
    }

    /// <summary>
    /// Traps kill whoever stands on them and a cop that sees the killer shoots him. A turn that
    /// changed anything is kept for undo and counted; when the countdown runs out before the
    /// killer can leave, the SWAT team drops in.
    /// </summary>
    private void ResolveTurn()
    {
        _turnPending = false;
        if (LevelDone || IsGameOver)
            return;
        foreach (var actor in Actors.Where(a => !a.IsDead && !a.DontTriggerTraps && TrapsAt(a.LogicalGridX, a.LogicalGridY).Any(t => !t.IsFence)).ToList())
        {
            if (actor.IsPlayer)
                KillPlayer(DeathType.Trap);
            else
                actor.Die(true);
        }
        foreach (var cop in Actors.Where(a => a.IsCop && !a.IsDead && !IsGameOver && a.Sees(Player)).ToList())
            cop.ShootKiller();

        if (!Places(Snapshot()).SequenceEqual(Places(_history.Last())))
        {
            if (!_specialTurn)
                TurnsLeft--;
            _history.Add(Snapshot());
            if (!_firstMoveMade)
            {
                _firstMoveMade = true;
                f13LevelRunner.RaisePlayEvent(new PlayEventArgs(PlayEventType.FirstPlayerMove));
            }
            f13LevelRunner.RaisePlayEvent(new PlayEventArgsGeneric<int>(PlayEventType.TurnCompleted, TurnsLeft));
            if (DropSwat != null && TurnsLeft < 1 && !(OnExit(Player) && Player.CanGoToNextLevel))
            {
                DropSwat.gameObject.SetActive(true);
                KillPlayer(DeathType.Swat);
            }
        }
        _specialTurn = false;

        if (LivingVictims == 1 && _livingVictims > 1)
        {
            ((f13LevelAssets)f13LevelRunner.LevelAssets).FinalVictimDesign = Actors.First(a => a.Type == ActorType.Victim1 && !a.IsDead).VictimDesign;
            UIManager._instance._hudScreen.OnFinalVictim();
        }
        _livingVictims = LivingVictims;
    }

    /// <summary>
    /// Wins when the killer stands on the exit with every victim dead, once the turn is over.
    /// </summary>
    public void TryExit()
    {
        if (_turnPending)
        {
            ExecuteWhenEveryoneDoneMoving(TryExit, false);
            return;
        }
        if (LevelDone || IsGameOver || !OnExit(Player) || !Player.CanGoToNextLevel)
            return;
        LevelDone = true;
        ActorBehaviour.FinishedLevel = true;
        GameStateBehaviour.Instance.LevelRunner.WinLevel();
    }

    public void KillPlayer(DeathType deathType)
    {
        if (IsGameOver)
            return;
        IsGameOver = true;
        Player.IsDead = true;
        GameStateBehaviour.Instance.LevelRunner.Fail(deathType);
    }

    public void Killed(ActorBehaviour actor)
    {
        f13LevelRunner.RaisePlayEvent(new PlayEventArgs(PlayEventType.Kill));
    }

    public void CorpsePlaced(ActorBehaviour dead)
    {
        f13LevelRunner.RaisePlayEvent(new PlayEventArgsGeneric<CorpsePlacedInfo>(PlayEventType.CorpsePlaced, new CorpsePlacedInfo
        {
            DeadActor = dead,
            CurrentBodyCount = GameStateBehaviour.Instance.UIGameModel.TotalBodyCount + Kills,
            ContributesToBodyCount = !dead.IsPlayer
        }));
    }

    /// <summary>
    /// Steps back one turn once everyone has stopped; undoing the turn that lost the level brings
    /// it back into play.
    /// </summary>
    public void Undo()
    {
        if (IsUndoing || LevelDone)
            return;
        IsUndoing = true;
        Rewinds++;
        ExecuteWhenEveryoneDoneMoving(() =>
        {
            if (_history.Count > 1)
                _history.RemoveAt(_history.Count - 1);
            Restore(_history.Last());
            IsUndoing = false;
        });
    }

    /// <summary>
    /// Steps back turn by turn to the level's start, then calls done.
    /// </summary>
    public void RewindLevel(Action done)
    {
        StartCoroutine(RewindLevelSteps(done));
    }

    private IEnumerator RewindLevelSteps(Action done)
    {
        IsRewindingLevel = true;
        do
        {
            if (_history.Count > 1)
                _history.RemoveAt(_history.Count - 1);
            Restore(_history.Last());
            yield return new WaitForSeconds(SecondsPerRewindStep);
        }
        while (_history.Count > 1);
        IsRewindingLevel = false;
        done();
    }

    private int[] Snapshot()
    {
        var state = new List<int> { TurnsLeft };
        foreach (var actor in Actors)
            state.AddRange(new[] { actor.LogicalGridX, actor.LogicalGridY, actor.FacingVector.X, actor.FacingVector.Y, actor.IsDead ? 1 : 0 });
        return state.ToArray();
    }

    /// <summary>
    /// Where everyone is and who is dead: a turn that changes none of it (a bump into a wall)
    /// is not a turn.
    /// </summary>
    private static IEnumerable<int> Places(int[] state)
    {
        return state.Skip(1).Where((value, i) => i % 5 != 2 && i % 5 != 3);
    }

    private void Restore(int[] state)
    {
        TurnsLeft = state[0];
        for (int i = 0; i < Actors.Count; i++)
        {
            int at = 1 + i * 5;
            Actors[i].Place(state[at], state[at + 1], new IntVector2(state[at + 2], state[at + 3]), state[at + 4] == 1);
        }
        if (DropSwat != null)
            DropSwat.gameObject.SetActive(false);
        Player._finalKillState._isFinalKill = false;
        _livingVictims = LivingVictims;
        f13LevelRunner.RaisePlayEvent(new PlayEventArgsGeneric<int>(PlayEventType.TurnCompleted, TurnsLeft));
        if (IsGameOver)
        {
            IsGameOver = false;
            GameStateBehaviour.Instance.LevelRunner.Resume();
        }
    }

    /// <summary>
    /// A special turn (the final cutscene's) does not use up a turn of the countdown.
    /// </summary>
    public void SetSpecialTurn(bool special)
    {
        _specialTurn = special;
    }

    public void ShakeScreen(float seconds, float strength)
    {
        GameCam.Shake(seconds, strength);
    }

    public void EnableDecoration(string deconame)
    {
        SetDecorationActive(deconame, true);
    }

    public void DisableDecoration(string deconame)
    {
        SetDecorationActive(deconame, false);
    }

    private void SetDecorationActive(string deconame, bool active)
    {
        if (_decorations == null)
            return;
        foreach (Transform child in _decorations.transform)
        {
            if (child.name == deconame)
                child.gameObject.SetActive(active);
        }
    }
}
