/*
 * Runs the hammering minigame for one ConstructionSite: the site supplies the required progress,
 * and the action repeats. Each DoProgress call is boosted by the local player's construction skill
 * and a player flag, then restarts the hammer animation. Update plays that animation and shakes
 * the bar through _progressBarOffset, and Draw hands size, offset, progress, timing and hit areas
 * to ImmediateCandideProgressBar. Verify ends the action once the site is gone from
 * GameState.ConstructionSites.
 */
using System;
using System.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.ImmediateUi;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Text;

namespace Calratec.ActionInProgress;

public class ConstructActionInProgress : ClientActionInProgress
{
    public readonly ConstructionSite ConstructionSite;

    public ConstructActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, IActionInProgressController controller, ConstructionSite constructionSite, float length) : base(hitAreas, entity, ActionInProgressAnimation.Hammering, controller, constructionSite.RequiredConstructionProgress, length, true)
    {
        ConstructionSite = constructionSite;
        // CalculateSizes receives the current size and position and writes its results back into
        // the same fields; Draw repeats this every frame.
        ImmediateCandideProgressBar.CalculateSizes(_progressBarSize, _progressBarPos, out _progressBarSize, out _progressBarPos);
    }
    public override bool Verify()
    {
        // The site is looked up again by Id, so removing it from GameState fails verification even
        // though this object still holds a reference.
        if (!GameState.ConstructionSites.ContainsKey(ConstructionSite.Id))
        {
            return false;
        }

        return true;
    }

    public override void OnFail(bool faultyHit)
    {
    }

    public override void Draw(SpriteBatch uiSpriteBatch)
    {
        ImmediateCandideProgressBar.CalculateSizes(_progressBarSize, _progressBarPos, out _progressBarSize, out _progressBarPos);
        ImmediateCandideProgressBar.Draw(uiSpriteBatch, _progressBarSize, _progressBarPos, _progressBarOffset, PercentageProgress, Length, Timer, KeyPressedTimer, EventAreas, KeyPressedType, _hammerAnimation, StringDefinitions.GetString("ActionInProgress_Constructing"));
    }

    private float _hammerHitTimer = 0;
    private bool _playHammerAnimation = false;

    public override void Update(float dt)
    {
        base.Update(dt);
        if (_playHammerAnimation)
        {
            _hammerAnimation.Update(dt);
            // The 0.4 s shake timer is reset on every update while CurrentIndex is 1, so shaking
            // continues for 0.4 s after the animation leaves that index.
            if (_hammerAnimation.CurrentIndex == 1)
            {
                _hammerHitTimer = 0.4f;
            }
            if (_hammerAnimation.DoneAndTimed())
            {
                _playHammerAnimation = false;
                _hammerAnimation.Restart();
            }
        }
        if (_hammerHitTimer > 0)
        {
            _hammerHitTimer -= dt;
            // (r - 0.5) * 2 maps each random value from 0..1 to -1..1, moving the bar by up to one
            // unscaled unit per axis.
            _progressBarOffset = new Vector2((Globals.Random.NextSingle() - 0.5f) * 2, (Globals.Random.NextSingle() - 0.5f) * 2);
        }
    }
    private FrameAnimation _hammerAnimation = new FrameAnimation([0, 1, 1, 2, 2, 3, 4, 5], 1 / 30f, false);

    private Vector2 _progressBarSize = new Vector2(150, 20);
    private Vector2 _progressBarPos = Vector2.Zero;
    private Vector2 _progressBarOffset = Vector2.Zero;

    private float PercentageProgress
    {
        get
        {
            // Float division: a RequiredProgress of 0 yields Infinity or NaN rather than throwing.
            return CurrentProgress / RequiredProgress;
        }
    }

    public override void DoProgress(float progress)
    {
        var construction = GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:construction"].CurrentValue;
        var hits = LocalPlayerFlags.GetFlagValue2("construct_hit_area_progress", 0);
        // Skill and flag are added, not multiplied: construction 0.5 and flag value 0.2 give a
        // factor of 1.7, turning 10 into 17.
        progress *= (1 + construction) + hits;

        base.DoProgress(progress);
        _playHammerAnimation = true;
        _hammerAnimation.Restart();
    }
}
