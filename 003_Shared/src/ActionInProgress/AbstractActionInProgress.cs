/*
 * Drives a timed action that an entity performs against scheduled hit windows. Each Update counts
 * down KeyPressedTimer, fails the action if Verify returns false, then advances the timers and
 * lets the subclass read input in CheckKeys. The constructor's hit areas are copied into
 * EventAreas once per round, each copy shifted by Length times the number of rounds already added.
 * DoProgress passes scaled progress to the controller, which also supplies CurrentProgress and
 * handles finishing and leaving.
 */
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;

namespace Shared.ActionInProgress;

public abstract class AbstractActionInProgress
{

    public virtual float CurrentProgress => Controller.GetCurrentActionProgress();
    public readonly EntityWrapper Entity;
    public float RequiredProgress;
    public float ProgressScale = 1f;
    public float Length;
    public float Timer;
    public float KeyPressedTimer;
    public KeyPressedType KeyPressedType;
    public ActionInProgressAnimation Type;
    public readonly Queue<ActionInProgressHitArea> EventAreas = new Queue<ActionInProgressHitArea>();
    public readonly IActionInProgressController Controller;
    public ActionHitInfo HitInfo;

    public bool Repeat;
    public bool ManuallyCancellable = true;
    private int _hitCounter;
    private int _repeatsAdded;
    
    private float _repeatTimer;
    protected readonly ActionInProgressHitArea[] HitAreas;

    public AbstractActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, ActionInProgressAnimation animationType, IActionInProgressController controller, float requiredProgress, float length = 1f, bool repeat = false)
    {
        HitAreas = hitAreas;
        Entity = entity;
        Controller = controller;
        Type = animationType;
        Length = length;
        RequiredProgress = requiredProgress;

        if (Cheats.InstantActions)
            RequiredProgress = 0f;

        Repeat = repeat;
        // A repeating action starts with three rounds queued. For example, with Length 1 and an
        // area at 0.3, the queued areas sit at 0.3, 1.3 and 2.3.
        AddFailAndCritAreas();
        if (Repeat)
        {
            AddFailAndCritAreas();
            AddFailAndCritAreas();
        }
    }

    public void NewRound()
    {
        Timer = 0;
        _repeatTimer = 0;
    }
    
    void AddFailAndCritAreas()
    {
        float timerOffset = Length * _repeatsAdded;
        // The struct arrives as a copy, so shifting StartTime leaves the HitAreas template
        // unchanged.
        ActionInProgressHitArea CreateEvent(ActionInProgressHitArea area)
        {
            area.StartTime += timerOffset;
            if (area.StartTime == 0)
                area.StartTime += 0.0001f; // Hack to avoid the ActionInProgressConsistency.HitChecked() from instantly
                                           // failing when the hit area is added in the same frame as this ActionInProgress
                                           // is created.

            return area;
        }
        foreach (var area in HitAreas)
        {
            // Once four rounds have been queued, each new area first drops the oldest entry, so
            // later rounds add nothing to the queue's length.
            if (_repeatsAdded > 3)
                EventAreas.Dequeue();
            
            EventAreas.Enqueue(CreateEvent(area));
        }

        _repeatsAdded++;
    }

    /// <summary>
    /// Sends ProgressScale times progress, then compares the controller's progress with
    /// RequiredProgress; once that is reached, OnActionFinished is called again on any later call
    /// that still meets it.
    /// </summary>
    public virtual void DoProgress(float progress)
    {
        Controller.OnActionProgressDone(HitInfo.Critical, progress * ProgressScale);

        _hitCounter++;
        if (CurrentProgress >= RequiredProgress)
            Controller.OnActionFinished(HitInfo.Critical);
    }
    
    public abstract void OnFail(bool faultyHit);
    public abstract bool Verify();
    protected abstract void CheckKeys();

    public virtual void Update(float dt)
    {
        KeyPressedTimer -= dt;
        if (!Verify())
        {
            OnFail(false);
            return;
        }

        HitInfo.IsHit = false;

        // The cheat skips the timers and key checks: a non-critical hit of float.MaxValue progress
        // ends the action at once.
        if (Cheats.InstantActions)
        {
            RequiredProgress = 0f;
            HitInfo.IsHit = true;
            HitInfo.Critical = false;
            DoProgress(float.MaxValue);
            return;
        }

        Timer += dt;
        _repeatTimer += dt;
        CheckKeys();

        // Overshoot past Length is dropped rather than carried over; a non-repeating action pins
        // Timer at Length and fails after its single round.
        if (_repeatTimer >= Length)
        {
            _repeatTimer = 0f;
            if (Repeat)
                AddFailAndCritAreas();
            else
            {
                Timer = Length;
                OnFail(false);
            }
        }
    }

    public abstract void Draw(SpriteBatch uiSpriteBatch);

    public virtual void OnActionLeft()
    {
        Controller.OnActionLeft();
    }
}

public struct ActionInProgressHitArea(float startTime, float length, ActionInProgressEventType type)
{
    public float StartTime = startTime;
    public float Length = length;
    public ActionInProgressEventType Type = type;
}
