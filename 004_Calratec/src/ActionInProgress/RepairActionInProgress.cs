/*
 * Repair minigame on a damaged entity, with StartRepair as its entry point. StartRepair skips
 * entities at full health, builds three timed hit areas on a 2.4 s bar and widens them by the
 * local player's construction skill. It then gives a new instance, driven by a
 * StandardRepairActionInProgressController, to the repairer's controller. The action repeats, and
 * each DoProgress is scaled by skill and a repair-speed flag before restarting the hammer
 * animation. Update plays that animation while shaking the bar, and Draw passes the state to
 * ImmediateCandideProgressBar.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using Calratec.CandideUI.ImmediateUi;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;
using Shared.Entity;

namespace Calratec.ActionInProgress;

public class RepairActionInProgress : ClientActionInProgress
{
	public override bool Verify()
	{
		return true;
	}

	public override void OnFail(bool faultyHit)	
	{
	}

	private float _hammerHitTimer = 0;
	private bool _playHammerAnimation = false;

	public override void Update(float dt)
	{
		base.Update(dt);
		if (_playHammerAnimation)
		{
			_hammerAnimation.Update(dt);
			if (_hammerAnimation.CurrentIndex == 1)
			{
				// While CurrentIndex stays 1, the 0.4 s shake timer keeps being re-armed; each
				// shake offset stays within -1..1 per axis.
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
			_progressBarOffset = new Vector2((Globals.Random.NextSingle() - 0.5f) * 2, (Globals.Random.NextSingle() - 0.5f) * 2);
		}
	}

	public override void Draw(SpriteBatch uiSpriteBatch)
	{
		// The helper writes recomputed size and position back into the same fields on every frame.
		ImmediateCandideProgressBar.CalculateSizes(_progressBarSize, _progressBarPos, out _progressBarSize, out _progressBarPos);
		ImmediateCandideProgressBar.Draw(uiSpriteBatch, _progressBarSize, _progressBarPos, _progressBarOffset, PercentageProgress, Length, Timer, KeyPressedTimer, EventAreas, KeyPressedType, _hammerAnimation, Shared.Text.StringDefinitions.GetString("ActionInProgress_Repairing"));
	}
	private FrameAnimation _hammerAnimation = new FrameAnimation([0, 1, 2, 3, 4, 5, 6], 1/20f, false);

	private Vector2 _progressBarSize = new Vector2(150, 20);
	private Vector2 _progressBarPos = Vector2.Zero;
	private Vector2 _progressBarOffset = Vector2.Zero;

    private float PercentageProgress => CurrentProgress / RequiredProgress;

    public RepairActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, IActionInProgressController controller, float requiredProgress, float length) : base(hitAreas, entity, ActionInProgressAnimation.Repairing, controller, requiredProgress, length, true)
	{
        ImmediateCandideProgressBar.CalculateSizes(_progressBarSize, _progressBarPos, out _progressBarSize, out _progressBarPos);
    }

    public override void DoProgress(float progress)
	{
		var construction = GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:construction"].CurrentValue;
		// The two bonuses multiply: construction 0.5 and boost 0.2 give 1.5 x 1.2 = 1.8, so 10
		// becomes 18.
		progress *= (1 + construction);
		var repairSpeedBoost = LocalPlayerFlags.GetFlagValue1("repair_speed_boost", 0);
		progress *= (1 + repairSpeedBoost);

		base.DoProgress(progress);
		_playHammerAnimation = true;
		_hammerAnimation.Restart();
	}

    public static void StartRepair(EntityWrapper entityBeingRepaired, EntityWrapper entityDoingRepair)
    {
		// Nothing starts for an entity already at or above max health.
		if (entityBeingRepaired.Health >= entityBeingRepaired.MaxHealth)
		{
			return;
		}

        bool isLocalPlayer = PlayerHelper.IsLocalPlayer(entityDoingRepair);

        // Each window lasts 0.15 s and opens at 0.8, 1.4 or 2.0 s. The last window becomes a crit
        // window only when the construct_crit_area flag is set.
        var repairHitAreas = new ActionInProgressHitArea[]
		{
			new(0.8f, 0.15f, ActionInProgressEventType.Normal),
			new(1.4f, 0.15f, ActionInProgressEventType.Normal),
			new(2.0f, 0.15f, GameModels.Helpers.LocalPlayerFlags.HasFlag("construct_crit_area") ? ActionInProgressEventType.Crit : ActionInProgressEventType.Normal)
		};

        if (isLocalPlayer)
        {
            var construction = GameModels.GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:construction"].CurrentValue;
            var hit_bonus = GameModels.Helpers.LocalPlayerFlags.GetFlagValue1("construct_hit_area_progress", 0);
            // Only the local player's windows are widened. All three use the same factor: one plus
            // half the construction skill plus the flag's first value.
            repairHitAreas[0].Length *= 1 + (construction / 2) + hit_bonus;
            repairHitAreas[1].Length *= 1 + (construction / 2) + hit_bonus;
            repairHitAreas[2].Length *= 1 + (construction / 2) + hit_bonus;
        }

		var maxHealth = entityBeingRepaired.MaxHealth;
		var health = entityBeingRepaired.Health;
        // The divisor never drops below 15: max health 90 gives 15, and 270 gives 30.
        var progressScale = Math.Max(15, maxHealth / 9);
		
		// Experience is fixed when the repair starts, as missing health over progressScale: 150
		// missing of 270 gives 150 / 30 = 5.
		float xpGain = ((maxHealth - health) / progressScale);
    
        // A null Controller means no action starts. The required progress is the max health, the
        // bar lasts 2.4 s, and the controller also receives the starting health. Its callback
        // grants the experience only when the repairer is the local player.
        entityDoingRepair.Controller?.DoActionInProgress(new RepairActionInProgress(repairHitAreas, entityDoingRepair, new StandardRepairActionInProgressController(entityBeingRepaired, () =>
        {
            if (isLocalPlayer)
            {
                SkillsManager.AddExperienceToSkillType(GameState.LocalPlayer.Character.Character, "skill:construction", (float)xpGain);
            }
        }, health), maxHealth, 2.4f)
        {
            ProgressScale = progressScale
        });
    }
}
