using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameState;
using GameState.PlayerControllers;
using UnityEngine;
using UnityEngine.Events;
using Victims;

/// <summary>
/// Someone on the map: the killer, a victim or a cop, at a grid position (LogicalGridX, Y). Moves
/// are logical at once and shown by sliding the object there; calls that wait for the slide to
/// end are kept until it does. The animation events of AnimationBehaviour land here.
/// </summary>
public class ActorBehaviour : MonoBehaviour
{
    public class Kill
    {
        public ActorBehaviour Victim;
        /// <summary>
        /// The level's last victim, killed in slow motion.
        /// </summary>
        public bool IsSlow;
    }

    private static readonly IntVector2[] Steps = { new IntVector2(0, 1), new IntVector2(1, 0), new IntVector2(0, -1), new IntVector2(-1, 0) };

    public static GameObject SfxTextPrefab;
    /// <summary>
    /// Set once the killer has left through the exit, until the next level is built.
    /// </summary>
    public static bool FinishedLevel;

    public Animator Animate;
    public AnimationBehaviour AnimationBehaviour;
    public UnityEvent OnFace = new UnityEvent();
    public UnityEvent OnFlee = new UnityEvent();
    public float DeathSeconds = 0.5f;

    public ActorType Type;
    public int VictimID;
    public int SpecialKillId;
    public bool IsSpecial;
    public bool IsBoss;
    public bool IsCutsceneRunning;
    public bool IsAnimationRunning;
    public bool IsBumping;
    public bool IsDead;
    public bool DontTriggerTraps;
    public int LogicalGridX;
    public int LogicalGridY;

    public FinalKillState _finalKillState;

    public IntVector2 FacingVector { get; private set; }
    public IntVector2 MovementVector { get; private set; }
    public IntVector2 PreviousMovementVector { get; set; }
    public VictimDesign VictimDesign { get; set; }
    /// <summary>
    /// The victim's or the killer's body, hidden when the actor is marked invisible.
    /// </summary>
    public GameObject Model { get; set; }
    public Kill LastKill { get; private set; }
    public bool IsInMotion { get; private set; }

    public bool IsPlayer
    {
        get { return Type == ActorType.Player; }
    }

    public bool IsCop
    {
        get { return Type == ActorType.SwatCop; }
    }

    public int Health
    {
        get { return IsDead ? 0 : 1; }
    }

    /// <summary>
    /// The exit opens once every victim is dead.
    /// </summary>
    public bool CanGoToNextLevel
    {
        get { return MapBehaviour.Instance.Actors.All(a => a.Type != ActorType.Victim1 || a.IsDead); }
    }

    private List<Action> _whenDoneMoving;
    private List<ActorBehaviour> _targets;
    private IntVector2 _fleeVector;

    private void Awake()
    {
        FacingVector = new IntVector2(0, -1);
        MovementVector = new IntVector2();
        PreviousMovementVector = new IntVector2();
        _finalKillState = new FinalKillState();
        _whenDoneMoving = new List<Action>();
        _targets = new List<ActorBehaviour>();
        _fleeVector = new IntVector2();
        OnFace.AddListener(FaceKiller);
        OnFlee.AddListener(Flee);
    }

    /// <summary>
    /// Puts the actor on the tile at once, alive or dead as given.
    /// </summary>
    public void Place(int x, int y, IntVector2 facing, bool dead)
    {
        StopAllCoroutines();
        IsInMotion = false;
        IsAnimationRunning = false;
        _whenDoneMoving.Clear();
        LogicalGridX = x;
        LogicalGridY = y;
        transform.position = new Vector3(x, 0, y);
        Face(facing);
        IsDead = dead;
        if (Model != null)
            Model.SetActive(true);
    }

    /// <summary>
    /// Slides in the direction until a wall or someone stops it, or it steps onto a trap or a
    /// fence. False when it could not take a step.
    /// </summary>
    public bool Walk(IntVector2 dir)
    {
        MovementVector = new IntVector2(dir.X, dir.Y);
        var map = MapBehaviour.Instance;
        int steps = 0;
        while (map.IsFree(LogicalGridX + dir.X, LogicalGridY + dir.Y))
        {
            LogicalGridX += dir.X;
            LogicalGridY += dir.Y;
            steps++;
            if (map.TrapsAt(LogicalGridX, LogicalGridY).Any())
                break;
        }
        if (steps > 0)
            StartCoroutine(Slide(steps * map.SecondsPerTile));
        return steps > 0;
    }

    private IEnumerator Slide(float seconds)
    {
        IsInMotion = true;
        Vector3 from = transform.position;
        Vector3 to = new Vector3(LogicalGridX, 0, LogicalGridY);
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, to, t / seconds);
            yield return null;
        }
        transform.position = to;
        IsInMotion = false;
        var whenDone = _whenDoneMoving.ToList();
        _whenDoneMoving.Clear();
        foreach (var callback in whenDone)
            callback();
    }

    public void Face(IntVector2 dir)
    {
        FacingVector = new IntVector2(dir.X, dir.Y);
        transform.eulerAngles = new Vector3(0, dir.X != 0 ? 90 * dir.X : (dir.Y < 0 ? 180 : 0), 0);
    }

    /// <summary>
    /// Someone stands on the next tile in the direction: nx, ny.
    /// </summary>
    public bool CanBump(IntVector2 dir, out int nx, out int ny)
    {
        nx = LogicalGridX + dir.X;
        ny = LogicalGridY + dir.Y;
        return MapBehaviour.Instance.ActorAt(nx, ny) != null;
    }

    /// <summary>
    /// The actor could not move at all: it shows it, and the step ends there.
    /// </summary>
    public bool BumpIntoWall(IntVector2 dir, bool silent)
    {
        if (!silent)
            Animate.SetTrigger("DoCantExit");
        return true;
    }

    /// <summary>
    /// The level files hold no phones, so there is never one to ring.
    /// </summary>
    public bool BumpIntoPhoneIfYouCan(IntVector2 dir)
    {
        return false;
    }

    /// <summary>
    /// Whether the slide could go on: alive, not stopped by a trap, the next tile free. Walk slides
    /// as far as it can, so after it this is false and the move ends.
    /// </summary>
    public bool CanMove()
    {
        List<TrapBehaviour> traps;
        return !IsDead && !IsOnTrap(out traps) && MapBehaviour.Instance.IsFree(LogicalGridX + MovementVector.X, LogicalGridY + MovementVector.Y);
    }

    public bool IsOnTrap(out List<TrapBehaviour> traps)
    {
        traps = MapBehaviour.Instance.TrapsAt(LogicalGridX, LogicalGridY).ToList();
        return traps.Count > 0;
    }

    /// <summary>
    /// Runs the call now if the actor stands still, else when its slide ends; once keeps the same
    /// call from waiting twice.
    /// </summary>
    public void ExecuteWhenDoneMoving(Action callback, bool once)
    {
        if (!IsInMotion)
        {
            callback();
            return;
        }
        if (once && _whenDoneMoving.Contains(callback))
            return;
        _whenDoneMoving.Add(callback);
    }

    public bool IsStillMoving(bool countAnimation, bool countWaitingCalls)
    {
        return IsInMotion || (countAnimation && IsAnimationRunning) || (countWaitingCalls && _whenDoneMoving.Count > 0);
    }

    /// <summary>
    /// The victims next to the killer take fright and run straight away from him, once he has
    /// stopped; the map asks at the end of each turn.
    /// </summary>
    public bool WillScareSomeone()
    {
        _targets.Clear();
        if (!IsPlayer)
            return false;
        foreach (var step in Steps)
        {
            var other = MapBehaviour.Instance.ActorAt(LogicalGridX + step.X, LogicalGridY + step.Y);
            if (other != null && other.Type == ActorType.Victim1)
                _targets.Add(other);
        }
        if (_targets.Count == 0)
            return false;
        var scared = _targets.ToList();
        ExecuteWhenDoneMoving(() => scared.ForEach(victim => victim.Scare(this)), false);
        return true;
    }

    public void UnmarkTargets()
    {
        _targets.Clear();
    }

    private void Scare(ActorBehaviour killer)
    {
        _fleeVector = new IntVector2(LogicalGridX - killer.LogicalGridX, LogicalGridY - killer.LogicalGridY);
        PlayScared();
        OnFace.Invoke();
        OnFlee.Invoke();
    }

    private void FaceKiller()
    {
        Face(new IntVector2(-_fleeVector.X, -_fleeVector.Y));
    }

    private void Flee()
    {
        Face(_fleeVector);
        Walk(_fleeVector);
    }

    /// <summary>
    /// The killer reaches whoever stands on the tile: a victim dies, the level's last one in its
    /// kill cinematic (not while Mother's solution plays); a cop dies unless it is looking at him.
    /// </summary>
    public void Bump(int nx, int ny)
    {
        IsBumping = false;
        var target = MapBehaviour.Instance.ActorAt(nx, ny);
        if (!IsPlayer || target == null || target.Type == ActorType.Cat || (target.IsCop && target.Sees(this)))
            return;
        Face(new IntVector2(nx - LogicalGridX, ny - LogicalGridY));
        LastKill = new Kill { Victim = target, IsSlow = target.Type == ActorType.Victim1 && MapBehaviour.Instance.LivingVictims == 1 };
        GameObject cinematic = GameStateBehaviour.Instance.UIGameModel.GetRandomLevelKillCinematic();
        if (!LastKill.IsSlow || SolutionPlayerBehaviour.Instance.PlayingHint || cinematic == null)
        {
            target.Die(true);
            return;
        }
        _finalKillState._isFinalKill = true;
        target.IsDead = true;
        target.IsAnimationRunning = true;
        MapBehaviour.Instance.Killed(target);
        CinematicManager._instance.PlayCinematic(cinematic, () =>
        {
            _finalKillState._isFinalKill = false;
            target.IsAnimationRunning = false;
            target.PlaceOwnCorpse();
        }, target.VictimDesign, GameStateBehaviour.Instance.UIGameModel.CurrentWeapon, false);
    }

    /// <summary>
    /// Dead at once; the death plays for DeathSeconds, then the corpse is placed.
    /// </summary>
    public void Die(bool scream)
    {
        if (IsDead)
            return;
        IsDead = true;
        MapBehaviour.Instance.Killed(this);
        StartCoroutine(DeathAnimation(scream));
    }

    private IEnumerator DeathAnimation(bool scream)
    {
        IsAnimationRunning = true;
        Animate.SetTrigger("DoDie");
        if (scream)
            PlayScream();
        yield return new WaitForSeconds(DeathSeconds);
        IsAnimationRunning = false;
        PlaceOwnCorpse();
    }

    /// <summary>
    /// Looking along its facing, the first one it sees is the target.
    /// </summary>
    public bool Sees(ActorBehaviour target)
    {
        var map = MapBehaviour.Instance;
        for (int x = LogicalGridX + FacingVector.X, y = LogicalGridY + FacingVector.Y; map.IsFloor(x, y); x += FacingVector.X, y += FacingVector.Y)
        {
            var other = map.ActorAt(x, y);
            if (other != null)
                return other == target;
        }
        return false;
    }

    public void ExitIfYouCan()
    {
        if (IsPlayer)
            MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(MapBehaviour.Instance.TryExit, false);
    }

    // Animation events.

    public void PlaySFXText(string text)
    {
        SFXTextBehaviour.Spawn(text, transform, transform.position);
    }

    public void ChangeFace(string face)
    {
        Animate.SetTrigger(face);
    }

    public void ChangeVictimFace(string face)
    {
        LastKill.Victim.ChangeFace(face);
    }

    public void PlayParticleEffect(string name)
    {
        foreach (var particles in GetComponentsInChildren<ParticleSystem>(true).Where(p => p.name == name))
            particles.gameObject.SetActive(true);
    }

    public void PlaceVictimsCorpse()
    {
        LastKill.Victim.PlaceOwnCorpse();
    }

    public void PlaceOwnCorpse()
    {
        MapBehaviour.Instance.CorpsePlaced(this);
    }

    public void MarkVictimInvisble()
    {
        LastKill.Victim.MarkSelfInvisble();
    }

    public void MarkSelfInvisble()
    {
        if (Model != null)
            Model.SetActive(false);
    }

    public void TriggerVictimQuietDeath()
    {
        LastKill.Victim.Die(false);
    }

    public void TriggerDeathAnimation(int deathId)
    {
        Animate.SetInteger("DeathID", deathId);
        Animate.SetTrigger("DoDie");
    }

    public void TriggerVictimAnimation()
    {
        LastKill.Victim.Animate.SetTrigger("DoVictim");
    }

    /// <summary>
    /// A cop that sees the killer shoots him: the level is lost.
    /// </summary>
    public void ShootKiller()
    {
        var killer = MapBehaviour.Instance.Player;
        Face(new IntVector2(Math.Sign(killer.LogicalGridX - LogicalGridX), Math.Sign(killer.LogicalGridY - LogicalGridY)));
        Animate.SetTrigger("DoShoot");
        PlayCop();
        MapBehaviour.Instance.KillPlayer(MapBehaviour.DeathType.Caught);
    }

    public void TriggerAnotherAnimation(string name)
    {
        Animate.SetTrigger(name);
    }

    public void MakeVictimFaceYou()
    {
        var victim = LastKill.Victim;
        victim.Face(new IntVector2(Math.Sign(LogicalGridX - victim.LogicalGridX), Math.Sign(LogicalGridY - victim.LogicalGridY)));
    }

    public void FaceVictim()
    {
        var victim = LastKill.Victim;
        Face(new IntVector2(Math.Sign(victim.LogicalGridX - LogicalGridX), Math.Sign(victim.LogicalGridY - LogicalGridY)));
    }

    public void PlayScream()
    {
        PlaySound("scream");
    }

    public void PlayScared()
    {
        PlaySound("scared");
    }

    public void PlayCop()
    {
        PlaySound("cop");
    }

    public void PlaySound(string filename)
    {
        AudioManagerBehaviour.Instance.PlaySound(filename);
    }

    /// <summary>
    /// A trap's cutscene has played out, so moves may go on.
    /// </summary>
    public void TriggerTrapAnimationEnded(TrapBehaviour trap)
    {
        MapBehaviour.Instance.CutScenePlaying = false;
    }
}
