/*
 * Drives a citizen entity's sprite animation and carrying pose from its numeric State.
 * EntityInitialize reads the citizen's ids from Parameters and builds the animation state machine,
 * with one transition per State value. It must run before Update, because it creates
 * AnimationStateMachine. Each Update measures how far the entity moved since the last frame to set
 * the playback speed of the run and walk clips. It then places any carried entity from the current
 * clip, frame and facing, and advances the machine, which BeforeRender draws. Damage from players
 * is cancelled, and death plays a one-shot sound.
 */
using System;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Citizens;
using Shared.Text;

namespace Calratec.Entities.Controllers.CitizenController;

public abstract class CitizenControllerBase : AbstractController
{
    /// <summary>
    /// Read from "citizen_id", falling back to "wild_citizen_id" when that is absent.
    /// </summary>
    public Guid CitizenId;
    public StringId NameId;
    public string JobId;
    public EntitySpacAnimationStateMachine AnimationStateMachine;

    /// <summary>
    /// Seconds spent in the Run clip; the Walking branch and the default branch of Update reset it
    /// to zero.
    /// </summary>
    public float RunningTimer;
    /// <summary>
    /// Becomes true after more than 0.3 s of running; the Run-to-Stopping and Run-to-Idle
    /// transitions read it to choose between the stopping clip and a direct idle.
    /// </summary>
    public bool ShouldPlayStopAnimation;

    /// <summary>
    /// Position from the previous Update, used to get the distance moved per frame.
    /// </summary>
    public Vector2 LastPosition;

    private float _grabbedEntityDepthOffset;

    /// <summary>
    /// Per-frame carry offsets for the Lifting clip, indexed by its current frame index, so that
    /// clip's frame index must stay within 0..7.
    /// </summary>
    private readonly Vector3[] _grabbedEntityOffsets = new Vector3[8];

    /// <summary>
    /// Base height of a carried entity in the running, walking and idle lifting poses.
    /// </summary>
    public static readonly Vector3 DefaultCarryingOffset = new(0f, 0f, 24f);

    /// <summary>
    /// Looked up again on every access, and throws if the animation set is not found.
    /// </summary>
    public static Spac Spac =>
        SpacDataBase.GetSpacOrNull("player_new_animations") ?? throw new Exception("Could not find citizen animations.");

    /// <summary>
    /// Clip names shared by the state list and the transition list below; each must match a clip in
    /// the Spac.
    /// </summary>
    public static class AnimNames
    {
        public const string Idle = "idle";
        public const string Run = "run";
        public const string Stopping = "stopping";

        public const string Attack1 = "attack1";
        public const string Attack2 = "attack2";
        public const string Attack3 = "attack3";

        public const string Lifting = "lifting";
        public const string LiftingRunning = "lifting_running";
        public const string LiftingWalking = "lifting_walking";
        public const string LiftingIdle = "lifting_idle";

        public const string BowPull = "bow_pull";
        public const string BowHold = "bow_hold";
        public const string BowShoot = "bow_shoot";

        public const string ShieldReady = "shield_ready";
        public const string ShieldHold = "shield_hold";
        public const string ShieldWalk = "shield_walk";

        public const string Dash = "dash";

        public const string Spear = "spear";
        public const string Unarmed = "unarmed";

        public const string ConstructionReady = "construction_ready";
        public const string ConstructionPerforming = "construction_performing";

        public const string ChoppingReady = "chopping_ready";
        public const string ChoppingPerforming = "chopping_performing";

        public const string RunningCart = "running_cart";

        public const string SpearShield = "spear_shield";

        public const string AttackIdle = "attack_idle";

        public const string BowWalk = "bow_walk";

        public const string HammerReady = "hammer_ready";
        public const string HammerHold = "hammer_hold";
        public const string HammerWalk = "hammer_walk";
        public const string HammerAttack1 = "hammer_attack1";
        public const string HammerAttack2 = "hammer_attack2";

        public const string DaggerAttack = "dagger_attack";

        public const string ShieldReadySpear = "shield_ready_spear";
        public const string ShieldHoldSpear = "shield_hold_spear";
        public const string ShieldWalkSpear = "shield_walk_spear";

        public const string SpearWalk = "spear_walk";

        public const string Sitting = "sitting";

        public const string Crossbow = "crossbow";

        public const string Dash2 = "dash2";

        public const string Walking = "walking";

        public const string JavelinHold = "javelin_hold";
        public const string JavelinThrow = "javelin_throw";
        public const string JavelinWalk = "javelin_walk";
    }

    public override void EntityInitialize()
    {
        // The outer call's second argument is the default, so "wild_citizen_id" is used only when
        // "citizen_id" is not set.
        var citizenId = Parameters.GetGuid("citizen_id", Parameters.GetGuid("wild_citizen_id"));
        CitizenId = citizenId;
        NameId = (StringId)Parameters.GetString("citizen_name", "");
        // Null rather than an empty string when no job is given.
        JobId = Parameters.GetStringNullIfEmpty("citizen_job");

        // Player const for now
        var spac = Spac;

        // The first list declares the clips and whether each loops; the second gives transitions
        // as source, target and condition, where "*" is any source. State 0 is idle, 1 is run, and
        // 3 to 43 select the remaining clips one-to-one; State 2 has no transition. Stopping moves
        // to Idle unconditionally.
        AnimationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new(AnimNames.Idle, loop: true),
                new(AnimNames.Run, loop: true),
                new(AnimNames.Stopping),

                new(AnimNames.Attack1),
                new(AnimNames.Attack2),
                new(AnimNames.Attack3),

                new(AnimNames.Lifting),
                new(AnimNames.LiftingRunning, loop: true),
                new(AnimNames.LiftingWalking, loop: true),
                new(AnimNames.LiftingIdle, loop: true),

                new(AnimNames.BowPull),
                new(AnimNames.BowHold, loop: true),
                new(AnimNames.BowShoot),

                new(AnimNames.ShieldReady),
                new(AnimNames.ShieldHold, loop: true),
                new(AnimNames.ShieldWalk, loop: true),

                new(AnimNames.Dash),

                new(AnimNames.Spear),
                new(AnimNames.Unarmed),

                new(AnimNames.ConstructionReady, loop: true),
                new(AnimNames.ConstructionPerforming),

                new(AnimNames.ChoppingReady, loop: true),
                new(AnimNames.ChoppingPerforming),

                new(AnimNames.RunningCart, loop: true),

                new(AnimNames.SpearShield),

                new(AnimNames.AttackIdle, loop: true),

                new(AnimNames.BowWalk, loop: true),

                new(AnimNames.HammerReady),
                new(AnimNames.HammerHold, loop: true),
                new(AnimNames.HammerWalk, loop: true),
                new(AnimNames.HammerAttack1),
                new(AnimNames.HammerAttack2),

                new(AnimNames.DaggerAttack),

                new(AnimNames.ShieldReadySpear),
                new(AnimNames.ShieldHoldSpear, loop: true),
                new(AnimNames.ShieldWalkSpear, loop: true),

                new(AnimNames.SpearWalk, loop: true),

                new(AnimNames.Sitting, loop: true),

                new(AnimNames.Crossbow),

                new(AnimNames.Dash2),

                new(AnimNames.Walking, loop: true),

                new(AnimNames.JavelinHold, loop: true),
                new(AnimNames.JavelinThrow),
                new(AnimNames.JavelinWalk, loop: true)
            ],
            [
                new(AnimNames.Walking, AnimNames.Idle, () => State == 0),
                new(AnimNames.Idle, AnimNames.Walking, () => State == 40),
                new("*", AnimNames.Run, () => State == 1),
                new(AnimNames.Run, AnimNames.Walking, () => State == 40),
                new(AnimNames.Run, AnimNames.Stopping, () => State == 0 && ShouldPlayStopAnimation),
                new(AnimNames.Run, AnimNames.Idle, () => State == 0 && !ShouldPlayStopAnimation),
                new(AnimNames.Stopping, AnimNames.Idle, () => true),
                new("*", AnimNames.Idle, () => State == 0),
                new("*", AnimNames.Attack1, () => State == 3),
                new("*", AnimNames.Attack2, () => State == 4),
                new("*", AnimNames.Attack3, () => State == 5),
                new("*", AnimNames.Lifting, () => State == 6),
                new("*", AnimNames.LiftingRunning, () => State == 7),
                new("*", AnimNames.LiftingWalking, () => State == 8),
                new("*", AnimNames.LiftingIdle, () => State == 9),
                new("*", AnimNames.BowPull, () => State == 10),
                new("*", AnimNames.BowHold, () => State == 11),
                new("*", AnimNames.BowShoot, () => State == 12),
                new("*", AnimNames.ShieldReady, () => State == 13),
                new("*", AnimNames.ShieldHold, () => State == 14),
                new("*", AnimNames.ShieldWalk, () => State == 15),
                new("*", AnimNames.Dash, () => State == 16),
                new("*", AnimNames.Spear, () => State == 17),
                new("*", AnimNames.Unarmed, () => State == 18),
                new("*", AnimNames.ConstructionReady, () => State == 19),
                new("*", AnimNames.ConstructionPerforming, () => State == 20),
                new("*", AnimNames.ChoppingReady, () => State == 21),
                new("*", AnimNames.ChoppingPerforming, () => State == 22),
                new("*", AnimNames.RunningCart, () => State == 23),
                new("*", AnimNames.SpearShield, () => State == 24),
                new("*", AnimNames.AttackIdle, () => State == 25),
                new("*", AnimNames.BowWalk, () => State == 26),
                new("*", AnimNames.HammerReady, () => State == 27),
                new("*", AnimNames.HammerHold, () => State == 28),
                new("*", AnimNames.HammerWalk, () => State == 29),
                new("*", AnimNames.HammerAttack1, () => State == 30),
                new("*", AnimNames.HammerAttack2, () => State == 31),
                new("*", AnimNames.DaggerAttack, () => State == 32),
                new("*", AnimNames.ShieldReadySpear, () => State == 33),
                new("*", AnimNames.ShieldHoldSpear, () => State == 34),
                new("*", AnimNames.ShieldWalkSpear, () => State == 35),
                new("*", AnimNames.SpearWalk, () => State == 36),
                new("*", AnimNames.Sitting, () => State == 37),
                new("*", AnimNames.Crossbow, () => State == 38),
                new("*", AnimNames.Dash2, () => State == 39),
                new("*", AnimNames.Walking, () => State == 40),
                new("*", AnimNames.JavelinHold, () => State == 41),
                new("*", AnimNames.JavelinThrow, () => State == 42),
                new("*", AnimNames.JavelinWalk, () => State == 43),
            ]);
        // Start in Idle so the first Update has a current clip to read.
        AnimationStateMachine.SetState(AnimNames.Idle, false);

        // Keeps State consistent with the Idle clip set just above.
        State = 0;

        Entity.UsesSpac = true;
        // Args is replaced first and then given the entity offset; in the reverse order, the
        // assignment would discard that offset.
        AnimationStateMachine.Args = SpacRenderingArgs.Default;
        AnimationStateMachine.Args.SetDefaultEntityOffset(Entity);

        // No carry offset until a lifting clip sets one.
        Entity.CarryingOffset = new Vector3(0f, 0f, 0f);
    }


    public override void Update(GameTime gameTime)
    {
        var currentPosition = Entity.Position2;
        var distance = Vector2.Distance(currentPosition, LastPosition);
        // A jump of 16 or more counts as no movement, so a sudden relocation doesn't spike the
        // clip speed; this includes the first frame, measured from a zero LastPosition.
        if (distance >= 16) distance = 0;
        LastPosition = currentPosition;

        // With 2.56, carryingOffset below is (0, 3.56, 2.56) and is added to every lifting pose.
        var grabVSlide = 2.56f; // slide up 0.6m to align with hands instead of chest

        var carryingOffset = new Vector3(0, 1 + grabVSlide, grabVSlide);
        // TimeScale is set on this state object, so it changes the speed of the clip now playing.
        var pos = AnimationStateMachine.CurrentState;
        switch (pos.StateName)
        {
            case AnimNames.Run:
                RunningTimer += Entity.Fdt;
                if (RunningTimer > 0.3f)
                {
                    ShouldPlayStopAnimation = true;
                }

                // Playback follows actual speed. For example, moving 2 units in a 1/60 s frame
                // with a multiplier of 1 gives 2/1.7 = 1.176, divided by 1/60 and then by 60 is
                // still 1.176, and times 1.107/0.8625 is about 1.51× speed.
                pos.TimeScale = distance / (Entity.CharacterSpeedMultiplier * 1.7f) / Entity.Fdt / 60f * 1.107f / 0.8625f;
                break;
            case AnimNames.Walking:
                RunningTimer = 0;
                ShouldPlayStopAnimation = false;
                // Units per second divided by 27; moving 0.45 units in a 1/60 s frame gives 27
                // units/s and so a scale of 1.0.
                pos.TimeScale = distance / Entity.Fdt / 27f;
                break;
            case AnimNames.Lifting:
                // With nothing carried, the offset is left as is; the check after the switch
                // zeroes it anyway.
                if (Entity.CarriedEntity == null)
                {
                    break;
                }

                var grabberSize = new Vector2(Entity.Shape.BoundingBox.Width, Entity.Shape.BoundingBox.Height);
                var grabbedSize = new Vector2(Entity.CarriedEntity.Shape.BoundingBox.Width,
                    Entity.CarriedEntity.Shape.BoundingBox.Height);

                // GetIntDirection gives 0..3, turned into a unit vector. Half the summed sizes
                // puts the carried entity edge to edge with the grabber: a 16×16 grabber and a
                // 32×32 object facing (1,0) give (24,0).
                var direction = VectorExtension.DirectionToOrthonormalVector(GetIntDirection());
                var depthOffsetPos = (grabberSize + grabbedSize) / 2 * direction;
                // Frames 0 and 1 hold the object beside the grabber at heights 1 and 7; frames 2
                // to 7 raise it overhead at heights 25 to 28.
                _grabbedEntityOffsets[0] = depthOffsetPos.ToVector3Xyz(1);
                _grabbedEntityOffsets[1] = depthOffsetPos.ToVector3Xyz(7);
                _grabbedEntityOffsets[2] = new Vector3(0, 1, 27);
                _grabbedEntityOffsets[3] = new Vector3(0, 1, 28);
                _grabbedEntityOffsets[4] = new Vector3(0, 1, 25);
                _grabbedEntityOffsets[5] = new Vector3(0, 1, 25);
                _grabbedEntityOffsets[6] = new Vector3(0, 1, 25);
                _grabbedEntityOffsets[7] = new Vector3(0, 1, 25);

                // The Lifting frame index picks the offset; a frame index of 8 or more would fall
                // outside the array.
                var state = AnimationStateMachine.CurrentState.GetCurrentFrameIndex();
                // For example, frame 2 gives (0,1,27) + (0,3.56,2.56) = (0,4.56,29.56).
                Entity.CarryingOffset = _grabbedEntityOffsets[state] + carryingOffset;

                break;
            case AnimNames.LiftingRunning:
                var currentFrame = AnimationStateMachine.CurrentState.GetCurrentFrameIndex();
                // On frames 1, 2, 5 and 6 the object drops one unit to bob with the stride.
                int bobOffset = currentFrame is 1 or 2 or 5 or 6 ? -1 : 0;
                // Directions 0 and 7 shift x by +1 and directions 3 to 5 by -1. Any value outside
                // 0..7 keeps the previous offset. Direction 0 on frame 1 gives (0,0,24) + (1,0,0)
                // + (0,3.56,2.56) = (1,3.56,26.56).
                int direction8 = Entity.Direction.DirectionTo8IntDirection();
                Entity.CarryingOffset = direction8 switch
                {
                    0 => DefaultCarryingOffset + new Vector3(1, 0, 1 + bobOffset) + carryingOffset,
                    1 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    2 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    3 => DefaultCarryingOffset + new Vector3(-1, 0, 1 + bobOffset) + carryingOffset,
                    4 => DefaultCarryingOffset + new Vector3(-1, 0, 1 + bobOffset) + carryingOffset,
                    5 => DefaultCarryingOffset + new Vector3(-1, 0, 1 + bobOffset) + carryingOffset,
                    6 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    7 => DefaultCarryingOffset + new Vector3(1, 0, 1 + bobOffset) + carryingOffset,
                    _ => Entity.CarryingOffset
                };
                break;
            case AnimNames.LiftingWalking:
                currentFrame = AnimationStateMachine.CurrentState.GetCurrentFrameIndex();
                // Walking always sits lower than running: -2 on frames 2, 3, 6 and 7, otherwise
                // -1.
                bobOffset = currentFrame is 2 or 3 or 6 or 7 ? -2 : -1;
                // Unlike running, direction 3 gets no x shift here.
                direction8 = Entity.Direction.DirectionTo8IntDirection();
                Entity.CarryingOffset = direction8 switch
                {
                    0 => DefaultCarryingOffset + new Vector3(1, 0, 1 + bobOffset) + carryingOffset,
                    1 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    2 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    3 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    4 => DefaultCarryingOffset + new Vector3(-1, 0, 1 + bobOffset) + carryingOffset,
                    5 => DefaultCarryingOffset + new Vector3(-1, 0, 1 + bobOffset) + carryingOffset,
                    6 => DefaultCarryingOffset + new Vector3(0, 0, 1 + bobOffset) + carryingOffset,
                    7 => DefaultCarryingOffset + new Vector3(1, 0, 1 + bobOffset) + carryingOffset,
                    _ => Entity.CarryingOffset
                };
                break;
            case AnimNames.LiftingIdle:
                // A fixed pose: (0,0,24) + (0,3.56,2.56) = (0,3.56,26.56).
                Entity.CarryingOffset = DefaultCarryingOffset + carryingOffset;
                break;
            default:
                // Any other clip clears the run bookkeeping, so the next run starts its 0.3 s
                // count from zero.
                RunningTimer = 0;
                ShouldPlayStopAnimation = false;
                break;
        }

        // This overrides whatever a branch above computed whenever nothing is carried.
        if (Entity.CarriedEntity == null)
        {
            Entity.CarryingOffset = new Vector3(0f, 0f, 0f);
        }

        // The facing is set before advancing, so this frame's update uses the current direction.
        AnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        // The carry offsets above used the frame index from before this advance.
        AnimationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        AnimationStateMachine.Draw(Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // A hit with no positive damage is left untouched.
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // Only damage whose source is the local player or another player is cancelled; other
        // sources pass through unchanged.
        if (!PlayerHelper.IsLocalPlayer(damageResult.SourceEntity) &&
            !PlayerHelper.IsOtherPlayer(damageResult.SourceEntity))
        {
            return;
        }

        // Cancelling both the damage and the hit flag makes the citizen unharmed by players.
        damageResult.TotalDamageTaken = 0f;
        damageResult.CountAsHit = false;
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // The returned value reports that a custom death sound was played.
        Entity.EmitSoundOneShot("event:/creature/bandit/human_death", 1, 1);

        return OnKilledBehaviour.PlayedCustomSound;
    }

    /// <summary>
    /// Fills the given skins in place from the appearance.
    /// </summary>
    public static void SetSkin(SpacSkins skins, CitizenAppearance appearance)
    {
        PlayerSkinManager.ApplyCitizenSkinAndDisplayData(skins, appearance);
    }

    public SpacSkins GetSkin(CitizenAppearance appearance)
    {
        // Each call builds a new SpacSkins instance.
        var skins = new SpacSkins();
        SetSkin(skins, appearance);
        return skins;
    }

    public int GetIntDirection()
    {
        // Adding 0.5 before truncating rounds a non-negative Direction to the nearest whole
        // number, and the modulo wraps it into 0..3. For example, 2.6 gives 3, while 3.6 gives 4,
        // which wraps to 0.
        return (int)(Entity.Direction + 0.5f) % 4;
    }
}
