/*
 * Holds a player-built auto ballista controller and the abstract base that both ballista
 * controllers share. The base builds a five-state animation machine driven by the server-set State
 * (0 idle_empty, 1 shoot, 2 idle_loaded, 3 build_start, 4 build_mid). It loads a static skin table
 * once and spawns break particles and sounds on hits and death. The player variant never lets its
 * health reach zero: it pins health at 0.1, and below 1 health it counts as disabled. While
 * disabled it emits dust, shows a pulsing icon and ignores further damage. Interaction offers
 * repair before opening its item storage.
 */
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.AutoBallistaController;

public class AutoBallistaController : AutoBallistaControllerBase
{
    /// <summary>
    /// Read from the "inventory_id" parameter; when it stays the default Guid, interaction opens no
    /// storage.
    /// </summary>
    private Guid _inventoryId;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();

        _inventoryId = Parameters.GetGuid("inventory_id");
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Repair has priority: when the helper says the entity should be repaired, a repair action
        // starts and storage is not opened.
        if (EntityRepairHelper.ShouldRepairClient(Entity, GameState.FurnitureMode, 0.9f))
        {
            RepairActionInProgress.StartRepair(Entity, otherEntity);
            return;
        }
        
        if (_inventoryId == default)
        {
            return;
        }
        
        PlayerUi.ShowItemStorage(_inventoryId, Entity, 40, 5);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // Health under 1 is the disabled state, because OnOutOfHealth and OnDamaged hold health at
        // 0.1. Dust spawns around a point offset by (0, 32, 48), scattered up to 8 units in X and
        // Y. Each particle lives for all frames times frame duration, 8 × 0.07 = 0.56 seconds.
        if (Entity.Health < 1)
        {
            Entity.Fdt.SpawnParticles(1, () =>
            {
                ParticleSystem.NewFrameAnimationParticle(
                    Entity.Position + new Vector3(0, 32, 48) + RandomHelper.NextPointInCircle(Globals.ParticleRandom).ToVector3Xy() * 8,
                    DustAnimation,
                    DustSpriteSheet,
                    Color.White,
                    0,
                    DustAnimation.Frames.Length * DustAnimation.FrameDuration,
                    0.3f
                );
            });
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // The base runs first, so hit particles are sized from the damage before resistance and
        // clamping change it.
        base.OnDamaged(damageResult);

        // A disabled ballista takes no further damage.
        if (Entity.Health < 1)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }
        
        SharedCombatHandler.ApplyDamageResistToResult(damageResult, GameState.GetWorldStat("WorldStats_ArmamentsDamageResistance"));

        // Damage is clamped so health ends at 0.1 instead of zero: with 5 health and 8 incoming
        // damage, damage becomes 4.9.
        if (Entity.Health - damageResult.TotalDamageTaken <= 0)
        {
            damageResult.TotalDamageTaken = Entity.Health - 0.1f;
        }
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // Pins health at 0.1, which is below the threshold of 1 that Update, OnDamaged and
        // BeforeRender treat as disabled.
        Entity.Health = 0.1f;
        return false;
    }

    public override void BeforeRender()
    {
        base.BeforeRender();

        if (Entity.Health < 1)
        {
            // Alpha is 0.2 + 0.15·sin(3t) + 0.15, so it pulses between 0.2 and 0.5 about every 2.1
            // seconds.
            var icon = IconDataBase.GetIconOrMissing("ui:no");
            var textureIcon = icon.GetIconOrDefault(IconFlag.None);
            DeferredRenderer.AddImmediateSprite(new ImmediateSprite()
            {
                Color = new(1, 1, 1, 0.2f + MathF.Sin((float)Globals.GameTime.TotalGameTime.TotalSeconds * 3) * 0.15f + 0.15f),
                Frame = textureIcon.SpriteSheet.GetFrame(textureIcon.Frame),
                Texture = textureIcon.SpriteSheet.Texture,
                Position = Entity.Position + new Vector3(0, 16, 16),
            });
        }
    }
}

[ControllerParameter(typeof(TextEditorFormType), "particle")]
public abstract class AutoBallistaControllerBase : AbstractController
{
    /// <summary>
    /// Shared by every ballista instance; the dust sheet has 32×32 frames and the animation plays
    /// eight frames at 0.07 seconds each.
    /// </summary>
    public static readonly SpriteSheet DustSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/particles/dust1", 32, 32);
    public static readonly FrameAnimation DustAnimation = new([0, 1, 2, 3, 4, 5, 6, 7], 0.07f, true);
    /// <summary>
    /// Five skin slots, indexed by scorpio level, filled once by SetUpSkins; SetSkin leaves the
    /// skins empty for a null slot.
    /// </summary>
    public static readonly List<DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkin>[] ScorpioSkins = new List<DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkin>[5];
    /// <summary>
    /// Guards SetUpSkins so the sprite sheets load only on the first initialization.
    /// </summary>
    private static bool _setupSkins = false;

    public const int ScorpioSkinCount = 5;

    protected Animations.EntitySpacAnimationStateMachine AnimationStateMachine;

    public override void EntityInitialize()
    {
        var spac = Database.SpacDataBase.GetSpacOrCrash("auto_ballista_animations");

        var states = new[]
        {
            new DorleZa.Shared.SpacSystem.State("idle_empty", false, null, 1),
            new DorleZa.Shared.SpacSystem.State("idle_loaded", false, null, 1),
            new DorleZa.Shared.SpacSystem.State("shoot", false, null, 1),
            new DorleZa.Shared.SpacSystem.State("build_start", false, null, 1),
            new DorleZa.Shared.SpacSystem.State("build_mid", false, null, 1),
        };

        // Each transition goes from any state to the one that matches the integer State, so the
        // animation follows whatever State the server sets.
        var transitions = new[]
        {
            new DorleZa.Shared.SpacSystem.Transition("*", "idle_loaded", () => State == 2),
            new DorleZa.Shared.SpacSystem.Transition("*", "idle_empty", () => State == 0),
            new DorleZa.Shared.SpacSystem.Transition("*", "shoot", () => State == 1),
            new DorleZa.Shared.SpacSystem.Transition("*", "build_start", () => State == 3),
            new DorleZa.Shared.SpacSystem.Transition("*", "build_mid", () => State == 4)
        };

        AnimationStateMachine = new(spac, states, transitions);
        AnimationStateMachine.SetState("idle_empty");
        Entity.UsesSpac = true;
        AnimationStateMachine.Args = Calratec.Graphics.VFX.SpacRenderingArgs.Default;
        AnimationStateMachine.Args.SetDefaultEntityOffset(Entity);

        SetUpSkins();

        // GetSkin indexes the five-slot array directly, so "scorpio_level" must be 0 to 4 or the
        // array access throws.
        AnimationStateMachine.Skins = GetSkin(Parameters.GetInt("scorpio_level"));
    }

    public override void Update(GameTime gameTime)
    {
        // The facing is converted to an 8-way index every frame before the machine advances.
        AnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        AnimationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Zero or negative damage, such as a hit fully blocked, spawns no particles.
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        SpawnParticles(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SpawnParticles(info.DamageResult);

        Entity.EmitSoundOneShot("event:/hits/destruction/barricade_break");

        // The break sound is played here, so the return value reports that a custom sound was
        // used.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void OnServerSetState(int state)
    {
        // A repeated state returns early without reaching the base, so the fire and charge-up
        // sounds play only when the state changes.
        if (State == state)
        {
            return;
        }
        
        switch (state)
        {
            case 1:
                Entity.EmitSoundOneShot("event:/buildings/ballista/ballista_fire");
                break;
            case 2:
                Entity.EmitSoundOneShot("event:/buildings/ballista/ballista_chargeup");
                break;
        }

        base.OnServerSetState(state);
    }

    public void SpawnParticles(DamageResult damageResult)
    {
        // /4 for the 25% breakdown steps
        var quarter = Entity.MaxHealth / 4;

        // Example: MaxHealth 100 gives a quarter of 25. A 5-damage hit gives (int)(2 × 0.8) = 1,
        // so the final argument is 3. Any hit of 25 or more gives 0, so the final argument is 4.
        // Only zero damage gives the minimum of 2.
        var amount = (int)(2 * (1 - Math.Min(damageResult.TotalDamageTaken / quarter, 1)));

        // The spawn point is pushed ahead by one frame of velocity.
        VariableTextureControllerBase.SpawnParticlesBase(Entity.SpriteSheet, Entity.Frame, Parameters, Entity.Position + Entity.Velocity * Entity.Fdt, 50, 65, 4 - amount);
    }

    public override void BeforeRender()
    {
        // The offset is reset on every draw, which overrides the default entity offset set during
        // initialization.
        AnimationStateMachine.Args.Offset = new Vector3(0, 8, 0);
        AnimationStateMachine.Draw(Entity);
    }

    public static void SetUpSkins()
    {
        if (_setupSkins)
        {
            return;
        }

        _setupSkins = true;

        var path = "media/sprites/constructions/ballista/";

        // Slot 0 loads "ballista" and slots 1 to 4 load "ballista_1" to "ballista_4", each a
        // single 64×64 sheet that hides the base sprite.
        for (int i = 0; i < ScorpioSkinCount; i++)
        {
            var file = path + (i == 0 ? "ballista" : $"ballista_{i}");
            ScorpioSkins[i] = new List<DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkin>(1)
            {
                new()
                {
                    Color = Vector4.One,
                    HideBase = true,
                    SpriteSheets = new()
                    {
                        { string.Empty, DorleZa.Shared.Content.SpriteSheet(file, 64, 64) }
                    }
                }
            };
        }

        // Slot 4 is then replaced by the engineer sheet, which is the skin the enemy controller
        // uses during construction.
        ScorpioSkins[4] = new List<DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkin>(1)
        {
            new()
            {
                Color = Vector4.One,
                HideBase = true,
                SpriteSheets = new()
                {
                    { string.Empty, DorleZa.Shared.Content.SpriteSheet($"media/sprites/constructions/ballista/ballista_engineer", 64, 64) }
                }
            }
        };
    }

    public static void SetSkin(DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkins skins, int skinIndex)
    {
        // Clears any existing skins first, so only one skin is ever active, stored under key 1.
        skins.Skins.Clear();
        var skin = ScorpioSkins[skinIndex];
        if (skin != null)
        {
            skins.Skins[1] = skin;
        }
    }

    public static DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkins GetSkin(int scorpioLevel)
    {
        // Returns a fresh skin collection on each call, so controllers never share one.
        var skins = new DorleZa.Shared.Models.SpritesAnimationCollections.SpacSkins();
        SetSkin(skins, scorpioLevel);
        return skins;
    }
}
