/*
 * Brick oven variant of the furnace, with a fixed cook area relative to its building and three
 * chimney smoke plumes. A storage getter created at world load polls the building's internal
 * storage and calls OnUpdate. OnUpdate turns the smoke on only while stored clay is above zero,
 * and the smoke shows only when the oven is also lit.
 */
using System;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.Particles;
using Calratec.Toolkit.Getters;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using ObteRa.Helpers;
using ObteRa.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;


public class BrickOvenController : BasicFurnaceController, IResponseHandler<InternalResourceStorage>
{
    private ParticleEmitter _emitterSmoke1;
    private ParticleEmitter _emitterSmoke2;
    private ParticleEmitter _emitterSmoke3;

    private Guid _buildingId;
    
    private InternalResourceStorageGetter _internalResourceStorageGetter;

    private bool _isBurningClay = false;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        
        // Needs a building being updated. In creator mode it returns early and leaves the smoke
        // emitters and building id unset; otherwise initialization fails.
        if (TempState.CurrentlyUpdatingBuilding?.Model.Id == null)
        {
            if (Globals.CreatorMode)
                return;
            
            throw new EntityInitializeException();
        }
        
        _emitterSmoke1 = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke_single");
        _emitterSmoke2 = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke_single");
        _emitterSmoke3 = ParticleEmitterDataBase.GetNewParticleEmitter("furnace_chimney_smoke_single");
        
        Vector2 cookAreaDecl = new Vector2(1,1.5f) * 16;
        Vector2 cookArea = TempState.CurrentlyUpdatingBuildingOffset.ToVector2() + cookAreaDecl;
        Vector2 cookAreaSize = new Vector2(2, 2.5f) * 16;
        // The values are building-relative. With a zero offset, the area starts at (16, 24) with
        // size (32, 40). It then grows 8 toward negative Y, giving (16, 16) with size (32, 48).
        CookArea = new RectangleF(cookArea - new Vector2(0, 8), cookAreaSize + new Vector2(0, 8));

        // With a zero offset, the flame centre (32, 44) moves 7 toward negative Y to (32, 37) at
        // height 6, and the spawn box shrinks to 22 by 35.
        FurnaceFlameEmitterPosition = (cookArea + cookAreaSize/2 + new Vector2(0,-7)).ToVector3Xyz(6);
        FurnaceFlameEmitterSize = cookAreaSize.ToVector3Xy();
        FurnaceFlameEmitterSize.X -= 10;
        FurnaceFlameEmitterSize.Y -= 5;
        
        _buildingId = (TempState.CurrentlyUpdatingBuilding ?? throw new EntityInitializeException()).Model.Id;
    }

    public override void Update(GameTime gameTime)
    {
        // The base update runs first, so the state and flame emitters are current before smoke is
        // handled.
        base.Update(gameTime);
        
        if (State == States.On)
        {
            if (_isBurningClay)
            {
                _emitterSmoke1.Position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset + new Vector3(-0.5f, 18, 28);
                _emitterSmoke2.Position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset + new Vector3(-20, 7, 28);
                _emitterSmoke3.Position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset + new Vector3(19, 7, 28);
            
                _emitterSmoke1.Update(Entity.Fdt);
                _emitterSmoke2.Update(Entity.Fdt);
                _emitterSmoke3.Update(Entity.Fdt);   
            }
            
            Entity.Frame = 1;
        }
        else
        {
            Entity.Frame = 0;
        }

        // The getter is created in WorldLoad, so WorldLoad must run before the first Update.
        _internalResourceStorageGetter.Update(gameTime);
    }
    
    public override void EntityUnload()
    {
        base.EntityUnload();
        // Unload and remove both dispose the getter, and the null check covers an oven whose world
        // never loaded.
        Dispose();
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        base.OnRemove(entityRemoveInfo);
        Dispose();
    }
    
    
    public override void WorldLoad()
    {
        base.WorldLoad();
        _internalResourceStorageGetter = new InternalResourceStorageGetter(this, _buildingId, IOStorageType.Storage, 3f);
    }
    
    private void Dispose()
    {
        _internalResourceStorageGetter?.Dispose();
    }

    public bool HasData { get; set; }
    
    /// <summary>
    /// Callback from the getter. A null storage clears both HasData and the clay smoke.
    /// </summary>
    public void OnUpdate(InternalResourceStorage? storage)
    {
        HasData = storage != null;
        _isBurningClay = storage != null && storage.Model.GetResourceAmount("resource:clay") > 0;
    }
}
