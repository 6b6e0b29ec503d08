/*
 * Drives a client-side tree through its phases by mapping entity states. Broken is the upright
 * tree that sways when hit and never dies. Damaged and FullyDamaged are falls in opposite
 * directions. Walking is the bare stump, and Standing is the stump with an entity pinned on top.
 * OnServerSetState applies each phase's flags and collision, and Update advances timers and holds
 * the stub entity in place. The stub entity is known only through EntityOnStubId:
 * TryPutEntityOnStub records it, the Standing branch pins it, and the wood-chopping action turns
 * it into planks.
 */
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.World;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.MessageModels.Entities;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared;
using Shared.ActionInProgress;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Text;
using Calratec.Entities.Controllers.Other;
using ObteRa.Entities.Controllers;
using Calratec.CalratecUI;

namespace Calratec.Entities.Controllers.Legacy;


[ControllerParameter(typeof(TextEditorFormType), "top_sprite")]
[ControllerParameter(typeof(TextEditorFormType), "leaf_particle")]
public class TreeController : VariableTextureControllerBase, IActionInProgressController
{
    [Unmanaged] public ParticleEmitter? LeafParticleEmitter;
    /// <summary>
    /// Cooldown for leaf bursts. Update lowers it every frame, and it is set to 0.2 s after each
    /// burst.
    /// </summary>
    float _emitterTimer;
    /// <summary>
    /// Setting this id only names a candidate; it does not pin the entity.
    /// </summary>
    public Guid? EntityOnStubId;

    const float SwayTime = 1f;
    int _swayDirection;
    /// <summary>
    /// Amplitude multiplier for the hit sway, kept between 1 and 3.
    /// </summary>
    float _swayIntensity = 1;

    WindSway _windSway;

    TreeVariant _treeVariant;
    [Unmanaged] SpriteSheet _topSpriteSheet;
    int _topSpriteFrame;
    /// <summary>
    /// Looked up through the entity system on every read, so it becomes null once the entity is
    /// gone even while the id is still set.
    /// </summary>
    public EntityWrapper? EntityOnStub => Entity.System.GetEntityById(EntityOnStubId);

    private enum TreeVariant
    {
        One,
        Two
    }

    static readonly SpriteSheet TopSpriteMediumTree = DorleZa.Shared.Content.SpriteSheet("media/sprites/flora/tree1", 48, 80, new Vector2(0, 0));
    static readonly SpriteSheet TopSpriteBigTree = DorleZa.Shared.Content.SpriteSheet("media/sprites/flora/tree2", 64, 96, new Vector2(0, 0));

    public override void EntityInitialize()
    {
        SetVariableTexture("texture");
        
        var (spriteSheet, frame) = GetVariableTexture("top_sprite");
        _topSpriteFrame = frame;

        // The variant comes from the hash of the entity Id, so the same tree always gets the same
        // canopy sheet.
        _treeVariant = Entity.Id.GetHashCode().Mod(2) == 0 ? TreeVariant.One : TreeVariant.Two;
        
        _topSpriteSheet = _treeVariant switch
        {
            TreeVariant.One => TopSpriteMediumTree,
            TreeVariant.Two => TopSpriteBigTree,
            _ => throw new ArgumentOutOfRangeException(),
        };

        // A tree loaded in Standing starts as an empty stump. Its stub entity is found again later
        // through the "eos" parameter.
        if (State == EntityState.Standing)
        {
            State = EntityState.Walking;
        }

        // Replays the state handler so the initial state gets the same flags, collision and stub
        // handling as a state sent by the server.
        OnServerSetState(State);

        _windSway.Initialize(0.2f);
    }

    public override void Update(GameTime gameTime)
    {
        _emitterTimer -= Entity.Fdt;
        _windSway.Update(Entity.Fdt);

        switch (State)
        {
            case EntityState.Broken:
                // In Broken, Timer counts time since the last hit, which BeforeRender uses to
                // decay the sway.
                Timer += Entity.Fdt;
                break;
            case EntityState.Damaged or EntityState.FullyDamaged:
                Timer += Entity.Fdt;

                // The fall becomes a stump 1.2 s after it starts, the same span BeforeRender uses
                // for the fall rotation.
                if (Timer >= SwayTime + 0.2f)
                {
                    OnServerSetState(EntityState.Walking);
                }

                break;
            case EntityState.Walking:
                // On a bare stump, the "eos" parameter names an entity to record as the stub
                // candidate. This only sets the id; the state stays Walking.
                if (Parameters.GetGuidOrNull("eos") is { } eos)
                {
                    if (Calratec.GameModels.GameState.Entities.TryGetValue(eos, out var entity))
                    {
                        TryPutEntityOnStub(entity);
                    }
                }
                break;
            case EntityState.Standing:
                var stubEntity = EntityOnStub;

                // The pinned entity is dropped when it is gone, standing on something else, or
                // picked up by a carrier, and the stump returns to Walking.
                if (stubEntity == null || stubEntity.Removed || stubEntity.StandingOnEntityId != Entity.Eid || stubEntity.CarrierId != null)
                {
                    ClearEntityOnStub();
                    OnServerSetState(EntityState.Walking);
                }
                else
                {
                    // Holds the entity 8 units above the stump every frame.
                    EntityOnStub!.Position = Entity.Position + new Vector3(0, 0, 8);
                }
                break;
            default:
                return;
        }
    }

    public override void OnServerSetState(int state)
    {
        if (state == EntityState.Walking)
        {
            // The fell event is checked before base changes State, because only the old state
            // shows that a fall has just ended.
            if (State is EntityState.Damaged or EntityState.FullyDamaged)
            {
                Globals.Game.ClientEventBusManager.SendEvent("client-tree-fell", string.Empty, receiveFromLocalhost: true);
            }
        }

        base.OnServerSetState(state);

        switch (State)
        {
            case EntityState.Damaged or EntityState.FullyDamaged:
                // Restarts Timer at the start of the fall, for the fall rotation and the 0.6 s
                // damage immunity.
                Timer = 0;
                Entity.EmitSoundOneShot("event:/environment/tree/tree_falling");
                // Clears the lowest bit of Frame: frame 5 becomes 4, and frame 4 stays 4.
                Entity.Frame &= ~0x1;

                ServerTreeController.SetStumpCollision(Entity);
                break;
            case EntityState.Walking:
                Entity.Standable = true;

                ClearEntityOnStub();
                EntityOnStubId = null;
                Entity.Frame &= ~0x1;
                // A bare stump offers no interaction. The flag returns only when lumber is pinned.
                Entity.MaskRef.RemoveFlag(Component.InteractionAPI);
                ServerTreeController.SetStumpCollision(Entity);
                break;
            case EntityState.Standing:
                Entity.Standable = true;
                Entity.Frame &= ~0x1;

                var eos = Parameters.GetGuidOrNull("eos");

                // With no current stub entity, the "eos" entity is tried. If nothing can be
                // placed, the handler recurses into Walking and stops.
                if (EntityOnStub == null)
                {
                    if (eos != null)
                    {
                        if (Calratec.GameModels.GameState.Entities.TryGetValue(eos.Value, out var entityToPut))
                        {
                            TryPutEntityOnStub(entityToPut);
                        }
                    }

                    if (EntityOnStub == null)
                    {
                        OnServerSetState(EntityState.Walking);
                        return;
                    }
                }
                else
                {
                    if (eos != null)
                    {
                        // A different "eos" entity replaces the current one. The Walking call
                        // unpins and forgets the old entity, and if the new one cannot be placed
                        // the stump stays Walking.
                        if (EntityOnStub.Id != eos)
                        {
                            OnServerSetState(EntityState.Walking);
                            if (Calratec.GameModels.GameState.Entities.TryGetValue(eos.Value, out var entityToPut))
                            {
                                if (!TryPutEntityOnStub(entityToPut))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }

                            // Set directly rather than through this method, so the Standing branch
                            // is not re-entered. The code below then pins the new entity.
                            State = EntityState.Standing;
                        }
                    }
                }

                // EntityOnStub is non-null here, because every path that leaves it null returns
                // above.
                var stubEntity = EntityOnStub;
                // Pins the entity: immovable, motionless, marked as standing on this stump and
                // held 8 units up.
                stubEntity.Immovable = true;
                stubEntity.Acceleration = Vector3.Zero;
                stubEntity.Velocity = Vector3.Zero;
                stubEntity.StandingOnEntityId = Entity.Eid;
                stubEntity.Position = Entity.Position + new Vector3(0, 0, 8);
                stubEntity.IsThrown = false;
                // Only lumber makes the stump interactable, and that is what lets OnInteract start
                // chopping.
                if (stubEntity.BaseGuid == EntityIds.LumberResourceEntityGuid)
                {
                    stubEntity.Frame = 3;
                    Entity.MaskRef.SetFlag(Component.InteractionAPI);
                }

                break;
        }
    }

    private void ClearEntityOnStub()
    {
        var eos = EntityOnStub;
        if (eos == null) return;

        // The amount is null when the entity has no construction materials. A comparison with null
        // is false, so the frame is left as it is.
        var wood = eos.ConstructionMaterials?.GetAmountForResource("resource:lumber");
        if (1 <= wood)
        {
            eos.Frame = 0;
        }

        // Releases the Immovable pin and forgets the id.
        eos.Immovable = false;
        EntityOnStubId = null;
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        // Returns false only while an entity sits on the stump; every other state returns true.
        if (State == EntityState.Standing)
        {
            return false;
        }

        return true;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // A stump with an entity on it takes no damage. Zeroing TotalDamageTaken passes that on
        // through the result.
        if (State == EntityState.Standing)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        // Hits during the first 0.6 s of a fall are ignored.
        if ((State is EntityState.Damaged or EntityState.FullyDamaged) && Timer <= 0.6f)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        ClientToolDamageHelper.HandleTreeToolDamage(Entity, damageResult, true);

        if (State == EntityState.Broken)
        {
            // A hit that leaves the tree alive restarts the sway on a random side. The amplitude
            // rises from 1 toward 3 as the missing share of health grows.
            if (Entity.Health > damageResult.TotalDamageTaken)
            {
                Timer = 0;
                _swayIntensity = MathHelper.Lerp(1, 3, 1 - Entity.Health / Entity.MaxHealth);
                _swayDirection = Calratec.Globals.Random.NextBool() ? 1 : -1;
            }

            // Every Broken hit releases leaves, including a fatal one, since OnOutOfHealth
            // restores health in this state.
            SpawnFallingLeafParticles(damageResult);
            return;
        }

        // In the other states (falling or Walking), hits throw bark debris along the hit
        // direction, farther with greater violence.
        var violenceVector = damageResult.GetViolenceVector(1f);

        DebrisParticleDataBase.SpawnDebris("bark", Entity.Position, 50, 65, 2, 0, 0,
            violenceVector.Direction * violenceVector.ViolencePercentage * 24, 60, 100);
    }

    private void SpawnFallingLeafParticles(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken == 0)
        {
            return;
        }

        // Allows at most one leaf burst per 0.2 s.
        if (_emitterTimer > 0)
        {
            return;
        }

        // The emitter is created on first use and then kept. Its override particle comes from the
        // "leaf_particle" parameter, using the canopy sheet and frame.
        if (LeafParticleEmitter == null)
        {
            LeafParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("hit_tree_leaf_emitter");
            LeafParticleEmitter.Offset = new Vector3(0, 12, -6);

            var particle = GetParticle("leaf_particle", _topSpriteSheet, _topSpriteFrame);
            if (particle != null)
                LeafParticleEmitter.SetOverrideParticle(particle);
        }

        var vector = damageResult.GetViolenceVector(Entity.MaxHealth);

        LeafParticleEmitter.Position = Entity.Position + new Vector3(0, 0, 32);
        // Each leaf follows the hit direction plus a random X offset in [-1, 1] and -1 on Z. The
        // loop stops early once the emitter returns a negative id.
        for (int i = 0; i < LeafParticleEmitter.AmountSpawned; i++)
        {
            int particleId = LeafParticleEmitter.SpawnParticle();

            if (particleId < 0)
            {
                break;
            }

            var randomDir = Shared.SharedGlobals.Random.NextFloat(-1, 1);
            var dir = vector.Direction;

            LeafParticleEmitter.VelocitySpan.Direction = dir + new Vector3(randomDir, 0, -1);
            LeafParticleEmitter.SetParticleProperties(particleId);
        }

        _emitterTimer = 0.2f;
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // A Broken tree cannot die: it is healed to full and false is returned. A falling tree is
        // held at zero health. Only the remaining states return true.
        if (State == EntityState.Broken)
        {
            Entity.Health = Entity.MaxHealth;
            return false;
        }

        if (State is EntityState.Damaged or EntityState.FullyDamaged)
        {
            Entity.Health = 0;

            return false;
        }

        return true;
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // A hazardous-barrel kill bursts the canopy into particles at the position one frame ahead
        // and turns the tree straight into a stump.
        if (info.DamageResult.DamageVfx.Type == DamageVfxType.HazardousBarrel)
        {
            var position = Entity.Position + Entity.Velocity * Entity.Fdt;
            SpawnParticles(position, 50, 65, 25, 0, 0, default, _topSpriteSheet, _topSpriteFrame);
            OnServerSetState(EntityState.Walking);
        }
        
        return default;
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // Releases the pinned entity before the tree is removed, so it is not left immovable.
        ClearEntityOnStub();

        base.OnRemove(entityRemoveInfo);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (State != EntityState.Standing)
        {
            return;
        }

        // Chopping needs an equipped lumber axe. Without one, the player gets a warning and
        // nothing starts.
        if (PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.LumberAxe) == null)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NoLumberAxe"));
            return;
        }

        // The action goes to the interacting entity's controller. When it finishes,
        // OnActionFinished calls ChopWood.
        otherEntity.Controller?.DoActionInProgress(new WoodChoppingActionInProgress(Globals.Game.Player, this, 0.2f)
        {
            RequiredProgress = 100f
        });
    }

    private void EmptyStubCheckForWood()
    {
        var entities = WorldHandler.GetEntitiesTouchingCircleArea(Entity.Position2, 7, Entity.PositionZ, Entity.PositionZ + 16);

        foreach (var entity in entities)
        {
            if (TryPutEntityOnStub(entity))
            {
                break;
            }
        }
    }

    private bool TryPutEntityOnStub(EntityWrapper entity)
    {
        // A candidate must be movable in edit mode, carriable, not carried, and standing on
        // nothing (-1) or on this stump.
        if (!entity.Mask.HasFlag(Component.EditModeAllowMove))
        {
            return false;
        }

        if (!entity.Carriable)
        {
            return false;
        }

        if (entity.CarrierId != null)
        {
            return false;
        }

        if (entity.StandingOnEntityId != -1 && entity.StandingOnEntityId != Entity.Eid)
        {
            return false;
        }
        
        // Only records the id; pinning happens in the Standing branch of OnServerSetState.
        EntityOnStubId = entity.Id;
        return true;
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        
        // Only a bare stump records colliding entities. The collision itself is left unchanged:
        // false is returned with no velocity override.
        if (State == EntityState.Walking)
        {
            TryPutEntityOnStub(otherEntity);
        }

        return false;
    }

    public override void BeforeRender()
    {
        // Stumps draw no canopy; only the upright and falling tree draw the top sprite.
        if (State == EntityState.Walking)
        {
            return;
        }

        if (State == EntityState.Standing)
        {
            return;
        }

        var baseRotation = _windSway.GetBaseRotation();
        // The canopy fades as the player nears a point 22 pixels above the trunk on screen. Alpha
        // is distance/25 − 0.5, clamped to [0.2, 1]. It is 0.2 within 17.5 pixels and fully opaque
        // from 37.5 pixels.
        var alpha = MathHelper.Clamp((Vector2.Distance(Globals.Game.Player.Position.ToScreenSpace(), Entity.Position.ToScreenSpace() - new Vector2(0, 22)) / 25) - 0.5f, 0.2f, 1);
        var color = new Vector4(1, 1, 1, alpha);

        int frame = _topSpriteFrame;
        var spriteSheet = _topSpriteSheet;

        // A small depth offset taken from X. For X = 96: 1.5 % 1 = 0.5, times 0.1 gives 0.05, so
        // trees at different X sort apart.
        float focusLifetime = (Entity.Position.X / 64) % 1 * 0.1f;

        if (State == EntityState.Broken)
        {
            float swayAngle = baseRotation;
            if (Timer <= SwayTime)
            {
                // For SwayTime seconds after a hit, the angle in degrees gets a 3 Hz sine whose
                // amplitude falls linearly from 2 × _swayIntensity to zero. At intensity 2, the
                // amplitude starts at 4 degrees and is 2 at half a second.
                swayAngle += MathF.Sin(Timer * float.Pi * 2 * 3) * MathHelper.Lerp(2 * _swayIntensity, 0, Timer / SwayTime) * _swayDirection;
            }

            var pos = Entity.Position;
            // The sprite quad is scaled to sprite size, rotated about Z, then translated. The
            // translation puts world Z in the second component and world Y plus a depth bias in
            // the third.
            Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, 1f, out var size);
            Matrix.CreateTranslation(pos.X, pos.Z - 5f, pos.Y + 5.1f + focusLifetime, out var translation);
            Matrix.CreateRotationZ(MathHelper.ToRadians(swayAngle), out var rotation);
            Matrix.Multiply(ref size, ref rotation, out var sizeRotation);
            Matrix.Multiply(ref sizeRotation, ref translation, out var matrix);

            DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(spriteSheet)
            {
                Color = color,
                Matrix = matrix,
                FlashColor = Entity.FlashColor,
                Frame = frame
            });

            return;
        }

        if (State == EntityState.Damaged || State == EntityState.FullyDamaged)
        {
            // Damaged falls toward +90° and FullyDamaged toward −90°, both given here in radians.
            var swayAngle = State == EntityState.Damaged ? MathF.PI / 2 : -MathF.PI / 2;
            
            // Progress runs from 0 to 1 as Timer goes from 0 to 1.2 s, and is smoothed. It
            // interpolates from the wind sway angle, converted to radians, to the target angle.
            var fromTo = CandideMathHelper.From0To1Between(Timer, 0, 1.2f).Smooth();
            var newSwayAngle = fromTo.InterpolateBetween(MathHelper.ToRadians(baseRotation), swayAngle);

            var pos = Entity.Position;
            Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, 1f, out var size);
            Matrix.CreateTranslation(pos.X, pos.Z - 5f, pos.Y + 5f + focusLifetime, out var translation);
            Matrix.CreateRotationZ(newSwayAngle, out var rotation);
            Matrix.Multiply(ref size, ref rotation, out var sizeRotation);
            Matrix.Multiply(ref sizeRotation, ref translation, out var matrix);

            DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(spriteSheet)
            {
                Color = color,
                Matrix = matrix,
                FlashColor = Entity.FlashColor,
                Frame = frame
            });
        }
    }

    void ChopWood()
    {
        var eos = EntityOnStub;
        // With nothing on the stub, chopping only resets the stump to Walking.
        if (eos == null)
        {
            OnServerSetState(EntityState.Walking);
            return;
        }

        VfxPlayer.PlaySpacAnimation("hit:small", eos.Position);

        var args = new List<NewWorldItemInstanceModel>();
        Random rnd = Calratec.Globals.Random;

        // Makes four planks, one toward each diagonal. For i = 0 the offset is (-9, 9, 14) from
        // the stump and the velocity is about (-48, 48, 0), with each horizontal part scaled by a
        // random 0.8–1.2.
        for (int i = 0; i < 4; i++)
        {
            Vector3 offsetPositionDir;
            switch (i)
            {
                case 0:
                    offsetPositionDir = new Vector3(-1, 1, 1);
                    break;
                case 1:
                    offsetPositionDir = new Vector3(1, 1, 1);
                    break;
                case 2:
                    offsetPositionDir = new Vector3(-1, -1, 1);
                    break;
                default:
                case 3:
                    offsetPositionDir = new Vector3(1, -1, 1);
                    break;
            }

            Vector3 positionOffset = new Vector3(9, 9, 14) * offsetPositionDir;
            Vector3 speedBase = new Vector3(48, 48, 0) * new Vector3(rnd.NextFloat(0.8f, 1.2f), rnd.NextFloat(0.8f, 1.2f), 1)* offsetPositionDir;
                
            args.Add(new NewWorldItemInstanceModel
            {
                ItemId = "material:wood_plank",
                Amount = 1,
                Position = Entity.Position + positionOffset,
                Velocity = speedBase,
            });
        }

        // Asks the server to remove the stub entity and spawn the planks, owned by the local
        // player.
        Calratec.GameModels.Services.EntityService.SendEntityDieAndSpawnWorldItems(new EntityDieAndSpawnWorldItemsMessage
        {
            EntityId = eos.Id,
            Args = args.ToArray(),
            WorldId = WorldHandler.GetCurrentWorldId(),
            OwnerPlayerId = Calratec.GameModels.GameState.LocalPlayer.Id
        });

        // Locally, the entity loses its physics flag and is forgotten before the stump returns to
        // Walking.
        eos.MaskRef.RemoveFlag(Component.Physics);
        EntityOnStubId = null;
        OnServerSetState(EntityState.Walking);
    }

    public void OnActionFinished(bool critical)
    {
        ChopWood();
    }

    public void OnActionProgressDone(bool critical, float progress)
    {
    }

    public void OnActionLeft()
    {
    }

    public bool VerifyCanPerformAction()
    {
        // Chopping can run only while an entity sits on the stump.
        return State == EntityState.Standing;
    }

    public float GetCurrentActionProgress()
    {
        // Progress is always reported as zero.
        return 0;
    }
}
