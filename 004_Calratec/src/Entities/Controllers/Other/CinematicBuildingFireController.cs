/*
 * Renders a hidden cinematic fire. While SamuelsCinematicHelper.TurnOnBuildingFires is set, Update
 * drives a flame and a smoke particle emitter over a box sized by the width, depth and height
 * parameters and makes the entity a flickering light. When the switch is off, the light flag is
 * cleared and the emitters are not updated. Emitter positions add the offset of the building being
 * updated whenever one is set.
 */
using Calratec.Database;
using Calratec.DebugTools;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Particles;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("width", 16f)]
[ControllerParameter("depth", 16f)]
[ControllerParameter("height", 16f)]
[ControllerParameter("particle_amount", 1)]
[ControllerParameter("use_light", false)]
public class CinematicBuildingFireController : AbstractController
{
    private ParticleEmitter _flameEmitter = null!;
    private ParticleEmitter _smokeEmitter = null!;
    private Vector3 _size = Vector3.Zero;
    private int _amount = 1;
    private float _fireTimer;
    private bool _useLight;

    public override void EntityInitialize()
    {
        // A random starting point for the flicker timer keeps several fires from flickering in
        // step.
        _fireTimer = RandomHelper.NextFloat(Globals.ParticleRandom, 0f, 10000f);
        _flameEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("flame_small_cube");
        _smokeEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke");
        _size.X = Parameters.GetFloat("width");
        _size.Y = Parameters.GetFloat("depth");
        _size.Z = Parameters.GetFloat("height");
        _amount = Parameters.GetInt("particle_amount");
        _useLight = Parameters.GetBool("use_light");
        // The light flag starts off and is set only once the cinematic fires are switched on.
        Entity.MaskRef.RemoveFlag(Component.LightSource);
    }

    public override void Update(GameTime gameTime)
    {
        // The entity itself is never drawn; only its particles and light are seen.
        Entity.Visible = false;
        Entity.Render3D = false;
        _useLight = true;
        Entity.System.LightSourceComponent[Entity.Eid].DrawShadows = false;
        Entity.System.LightSourceComponent[Entity.Eid].SelfShadow = false;

        base.Update(gameTime);

        if (SamuelsCinematicHelper.TurnOnBuildingFires)
        {
            // Inside a building the building offset is added, and only in that case does the smoke
            // also rise 16 units.
            _flameEmitter.Position = TempState.CurrentlyUpdatingBuilding == null
                ? Entity.Position
                : TempState.CurrentlyUpdatingBuildingOffset + Entity.Position;
            // Flames spawn three per smoke particle, so particle_amount 2 gives 6 flame and 2
            // smoke. Both emitters' spawn areas must be CubeSpawnArea, or the casts throw.
            _flameEmitter.AmountSpawned = _amount * 3;
            ((CubeSpawnArea)_flameEmitter.SpawnArea).SetSize(_size);
            _flameEmitter.Update(Entity.Fdt);

            _smokeEmitter.Position = TempState.CurrentlyUpdatingBuilding == null
                ? Entity.Position
                : TempState.CurrentlyUpdatingBuildingOffset + Entity.Position + new Vector3(0f, 0f, 16f);
            _smokeEmitter.AmountSpawned = _amount;
            ((CubeSpawnArea)_smokeEmitter.SpawnArea).SetSize(_size);
            _smokeEmitter.Update(Entity.Fdt);

            if (_useLight)
            {
                Entity.MaskRef.SetFlag(Component.LightSource);
                _fireTimer += Entity.Fdt;
                var a = EffectHelper.FlickerHelper(_fireTimer);
                // The full flicker value on red and green with a tenth on blue gives a warm yellow
                // light.
                Entity.LightSourceColor = new Vector3(a, a, a * 0.1f);
                TimeSystem.UpdateTimeBasedLight(Entity);
                Entity.LightSourceAttenuation = new Vector3(1, 512, 64);
                Entity.System.LightSourceComponent[Entity.Eid].Hardness = 0.7f;
                // Each offset axis reads the flicker at a differently shifted time, so the light
                // wobbles separately on each axis.
                Entity.LightSourceOffset = new Vector3(0, 16, 8) + new Vector3(
                    EffectHelper.FlickerHelper(_fireTimer, phaseShift: 0),
                    EffectHelper.FlickerHelper(_fireTimer + (int)1.23445e5),
                    EffectHelper.FlickerHelper(_fireTimer + (int)6.4323e4));
            }
        }
        else
        {
            Entity.MaskRef.RemoveFlag(Component.LightSource);
        }
    }
}
