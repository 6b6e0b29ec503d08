/*
 * Drives a strength value between 0 and 1 through fading in, fully on, fading out and off, by
 * counting CurrentFadeTimer down from FadeTime to zero. FadeIn and FadeOut choose a starting timer
 * so that Strength does not jump when a fade reverses. Update counts the timer down each frame;
 * when it reaches zero, it moves to FullyActive or Inactive and notifies the optional listener.
 * SetStrength skips the timer altogether by putting the handler in Manual with FadeDone set.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Ambience;

public class FadeHandler
{
    public enum FadeState : byte
    {
        FadingIn,
        FadingOut,
        FullyActive,
        Inactive,
        Manual,
    }

    private IFadeListener? _listener;

    /// <summary>
    /// Length of the current fade in seconds; FadeProgress divides by it.
    /// </summary>
    public float FadeTime;
    /// <summary>
    /// Seconds left in the current fade. It counts down, so a larger value means less progress.
    /// </summary>
    public float CurrentFadeTimer;
    /// <summary>
    /// Set when the timer reaches zero, or by SetStrength; while it is set, Update does nothing.
    /// FadeIn and FadeOut clear it.
    /// </summary>
    public bool FadeDone;

    public FadeState State;

    public FadeHandler(IFadeListener? listener = null)
    {
        _listener = listener;
        FadeTime = 1;
        State = FadeState.Inactive;
    }

    /// <summary>
    /// Fraction of the fade completed, clamped to 0..1. For example, a timer of 0.25 with FadeTime
    /// 1 gives 0.75.
    /// </summary>
    public float FadeProgress => 1 - MathHelper.Clamp(CurrentFadeTimer / FadeTime, 0, 1);

    public float Strength => State switch
    {
        FadeState.FadingIn => FadeProgress,
        FadeState.FullyActive => 1,
        FadeState.Inactive => 0,
        FadeState.FadingOut => 1 - FadeProgress,
        FadeState.Manual => FadeProgress,
        _ => FadeProgress,
    };

    public void Update(float dt)
    {
        if(FadeDone) return;

        CurrentFadeTimer -= dt;
        if (CurrentFadeTimer <= 0)
        {
            FadeDone = true;
            // Only the two fading states change state here; a Manual handler just stops with
            // FadeDone set.
            if (State == FadeState.FadingIn)
            {
                _listener?.OnFadedIn();
                State = FadeState.FullyActive;
            }
            else if (State == FadeState.FadingOut)
            {
                _listener?.OnDeactivate();
                State = FadeState.Inactive;
            }
        }
    }

    public void SetStrength(float strength)
    {
        // Zero switches straight to Inactive and leaves the timer and FadeDone as they were.
        if (strength == 0)
        {
            this.State = FadeState.Inactive;
            return;
        }

        // With FadeTime 1, FadeProgress equals strength: 0.3 gives timer 0.7 and progress 0.3,
        // which is what Strength returns in Manual.
        this.CurrentFadeTimer = 1 - strength;
        this.FadeTime = 1;
        this.State = FadeState.Manual;
        this.FadeDone = true;
    }

    public void FadeOut(float fadeTime)
    {
        switch (State)
        {
            case FadeState.Manual:
            case FadeState.FadingIn:
                // Each case picks a timer that keeps Strength unchanged across the switch. For
                // example, fading in at strength 0.25 with fadeTime 2 gives timer 0.5, progress
                // 0.75 and a fade-out strength of 0.25.
                CurrentFadeTimer = fadeTime * FadeProgress;
                break;
            case FadeState.FadingOut:
                CurrentFadeTimer = fadeTime * (1 - FadeProgress);
                break;
            case FadeState.FullyActive:
                CurrentFadeTimer = fadeTime;
                break;
            case FadeState.Inactive:
                // Manual state is handled with FadingIn above and keeps its current strength.
                CurrentFadeTimer = 0;
                break;
        }

        FadeTime = fadeTime;
        FadeDone = false;
        State = FadeState.FadingOut;
        _listener?.OnFadingOut();
    }

    public void FadeIn(float fadeTime)
    {
        switch (State)
        {
            // The first two cases keep Strength unchanged, as in FadeOut. A Manual handler matches
            // no case, so the timer keeps the value SetStrength gave it.
            case FadeState.FadingIn:
                CurrentFadeTimer = fadeTime * (1 - FadeProgress);
                break;

            case FadeState.FadingOut:
                CurrentFadeTimer = fadeTime * FadeProgress;
                break;

            case FadeState.FullyActive:
                // Starting at zero means the next Update completes at once and fires OnFadedIn.
                CurrentFadeTimer = 0;
                break;

            case FadeState.Inactive:
                CurrentFadeTimer = fadeTime;
                break;
        }

        FadeTime = fadeTime;
        FadeDone = false;
        State = FadeState.FadingIn;
        // OnActivate fires on every call, even when the handler is already fading in or fully
        // active.
        _listener?.OnActivate();
    }

    public void InstantFade()
    {
        // Zeroing the timer ends a running fade on the next Update; it has no effect once FadeDone
        // is set.
        CurrentFadeTimer = 0;
    }
}
