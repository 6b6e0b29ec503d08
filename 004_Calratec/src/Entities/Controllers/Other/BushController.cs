/*
 * Controls a bush that can sway in the wind and throws out particles when hit or killed.
 * EntityInitialize reads the "swaying" parameter, sets the texture and starts the wind sway, which
 * Update then advances each frame. When swaying is on, Update rebuilds the mesh transform from the
 * sway angle and a position-based offset. Damage particles are throttled by a timer that Update
 * accumulates and OnDamaged resets.
 */
using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Calratec;
using Calratec.Combat;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Interaction;
using ParticleEmitterDataBase = Calratec.Database.ParticleEmitterDataBase;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("swaying", false)]
public class BushController : VariableTextureControllerBase
{
    /// <summary>
    /// Seconds since particles were last spawned from damage. It keeps growing until OnDamaged
    /// spawns particles and resets it.
    /// </summary>
    private float _damageTimer = 0f;
    
    public bool Swaying;
    private WindSway _windSway;
    
    public override void EntityInitialize()
    {
        // The mesh transform flag is needed so the matrix that Update writes into
        // MeshTransformMatrixRef is used when the bush is drawn.
        Entity.MaskRef.SetFlag(Component.ApplyMeshTransformMatrix);
        
        Swaying = Parameters.GetBool("swaying");
        
        SetVariableTexture("texture");

        _windSway.Initialize(0.3f);
    }
    
    public void SpawnParticles(DamageResult damageResult)
    {
        // A hit of a quarter of max health or more counts as full damage. For example, with
        // MaxHealth 100 the threshold is 25.
        var damageOfNoAttachments = Entity.MaxHealth / 4f;
        // Damage 10 of 25 gives 2*(1-0.4)=1.2, truncated to 1, so 3 particles are requested.
        // Damage of 25 or more gives 4, and damage of 0 gives 2.
        var count = (int)(2 * (1 - Math.Min(damageResult.TotalDamageTaken / damageOfNoAttachments, 1)));

        SpawnParticles(Entity.Position + (Entity.Velocity * Entity.Fdt), 50, 65, 4 - count);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SpawnParticles(info.DamageResult);

        return default;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;

        // Particles spawn at most once per 0.2 s of accumulated frame time. Hits inside that
        // window spawn nothing.
        if (_damageTimer > 0.2f)
        {
            SpawnParticles(damageResult);
            _damageTimer = 0;
        }
    }

    public override void Update(GameTime gameTime)
    {
        _damageTimer += Entity.Fdt;

        if (Swaying)
        {
            _windSway.Update(Entity.Fdt);
            var rotation = _windSway.GetBaseRotation();

            // This gives a Z offset that varies with X, so neighbouring bushes don't line up. For
            // example, X=96 gives 1.5%1=0.5, which becomes 0.05.
            var offset = Entity.Position.X / 64 % 1f * 0.1f;
            
            var translationBackMatrix = Matrix.CreateTranslation(Entity.MeshOffset.X, 0, 0);
            var translateMatrix = Matrix.CreateTranslation(-Entity.MeshOffset.X, 0, offset);

            var rotateMatrix = Matrix.CreateRotationZ(MathHelper.ToRadians(rotation));
            
            // XNA multiplies row vectors, so the left matrix applies first. The mesh is shifted by
            // MeshOffset.X, rotated about Z, then shifted back, with the offset added along Z.
            Matrix.Multiply(ref translationBackMatrix, ref rotateMatrix, out var combinedMatrix);
            Matrix.Multiply(ref combinedMatrix, ref translateMatrix, out Entity.MeshTransformMatrixRef);
        }
    }
}
