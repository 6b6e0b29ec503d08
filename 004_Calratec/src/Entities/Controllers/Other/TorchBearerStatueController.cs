/*
 * A statue that, once lit through State 1, carries a small flame emitter. The flame's particles
 * and sparks drift toward the icon of the boss location named by the locationId parameter. Lit
 * status can be set at initialization or by the server, and the emitter is created lazily on the
 * first Update after lighting and updated every frame after that. The statue also hides its damage
 * text and opens a dialogue when interacted with.
 */
using System;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle;
using ObteRa.Entities.ControllerSets;
using ObteRa.Models.Boss;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Entity.Base;
using Shared.Entity.Components;
using ImGuiNET;
using Calratec.Database;
using DorleZa.Shared.Graphics;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Interaction;
using Component = Shared.Entity.Components.Component;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(Vector3), "fire_offset")]
public class TorchBearerStatueController : AbstractController
{
    private ParticleEmitter? _emitter;
    private bool _isLit = false;
    private bool _flameIgnited = false;
    private Guid? _locationId = null;
    private Vector3 _fireOffset = Vector3.Zero;

    public override void EntityInitialize()
    {
        if (State == 1)
        {
            _isLit = true;
            _locationId = Parameters.GetGuid("locationId");
        }

        Timer = RandomHelper.NextFloat(Globals.ParticleRandom, 0f, 10000f);
        // Defaults to (19, 14, 68) when the parameter is missing. The emitter is placed at the
        // entity position plus this offset.
        _fireOffset = Parameters.GetVector3("fire_offset", new Vector3(19, 14f, 68f));
        // The Lit flag is removed only in worlds other than the outside world.
        if (GameState.CurrentWorld.Id != GameState.OutsideWorldId)
        {
            Entity.RemoveFlag(Component.Lit);
        }
    }

    public override void WorldLoad()
    {
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        if (State == 1)
        {
            _isLit = true;
            _locationId = Parameters.GetGuid("locationId");
            // Lighting by the server removes the Lit flag in any world.
            Entity.RemoveFlag(Component.Lit);
        }
    }

    public override void Update(GameTime gameTime)
    {
        Timer += Entity.Fdt;
        if (_emitter != null)
        {
            // Without a location id, or without a matching boss entry, nothing is moved, updated
            // or spawned this frame.
            if(_locationId == null) return;
            if(!GameState.BossLocations.TryGetValue(_locationId.Value, out var boss)) return;
            
            // The 2D direction toward the boss icon is lifted to 3D and steers the emitter's
            // acceleration, its velocity and the sparks.
            var directionToEgg = (boss.IconLocation - Entity.Position2).NormalizeReturnSafe();
            _emitter.Position = Entity.Position + _fireOffset;

            _emitter.Update(Entity.Fdt);
            // The spans are assigned after emitter.Update, so a changed direction takes effect on
            // the next frame's update.
            _emitter.AccelerationSpan = new AccelerationSpan()
            {
                Direction = directionToEgg.ToVector3Xy(),
                MaxAcceleration = 40f,
                MinAcceleration = 20f,
            };
            _emitter.VelocitySpan = new VelocitySpan()
            {

                Direction = directionToEgg.ToVector3Xy(),
                MaxVelocity = 20f,
                MinVelocity = 10f,
            };

            var spriteWidth = Entity.SpriteSheet.SpriteWidth;
            
            // Sparks spawn at a fixed offset of (19, 14, 68) plus a random point in a 16-unit
            // square centred on it, moving along the direction to the boss.
            EffectHelper.SpawnParticles(Entity.Fdt, 9, () =>
            {
                var sparkSpawnArea = new RectangleF(-8f, -8f, 16f, 16f);
                UnifiedLightSourceController.SpawnFireSparkWithVelocity(Entity.Position + new Vector3(19f,14f,68f)+RandomHelper.NextInRectangle(Globals.ParticleRandom, sparkSpawnArea).ToVector3Xy(), 1f,directionToEgg.ToVector3Xy());
            });
            return;
        }
        else if (_isLit)
        {
            // Created once. The next frame enters the branch above.
            _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("flame_small");
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Keeps the statue from showing damage numbers.
        damageResult.DamageInfo.ShowDamageText = false;
    }
    
    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Does nothing while the UI disallows further interactions.
        if (PlayerUi.DisallowMoreInteractions) return;
        PlayerUi.ShowDialogueWindow(new CandideDialogueContext()
        {
            EntityId = Entity.Id,
        }, "world/interactables/interactables", Entity, 40f,"TorchBearerStatue");
    }
}
