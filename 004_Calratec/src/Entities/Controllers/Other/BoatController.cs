/*
 * Controls a drivable boat. The server's "vehicle_driver" parameter decides who is using it, and
 * the local player can board it to enter boat vehicle mode. Rendering draws the boat sprite by
 * hand with a built matrix, instead of through the entity sprite sheet, which is cleared at
 * initialization.
 */
using System;
using Calratec.Graphics;
using Calratec.GameModels;
using Calratec.Multiplayer;
using Calratec.PlayerMode.Vehicle;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;
using Shared.Models.Vehicles;

namespace Calratec.Entities.Controllers.Other;

public class BoatController : AbstractController
{
    private static readonly SpriteSheet BoatSheet = Content.SpriteSheet("media/sprites/gokart_placeholder", 32, 32);
    private static int _boatFrames = 16;
    
    private EntityWrapper? _usingEntity = null;
    public float CurrentSpeedPercentage = 0;
    private int _frame = 0;

    public override void EntityInitialize()
    {
        Entity.SpriteSheet = null!;
    }

    public override void OnServerSetState(int state)
    {
        if(State != state)
            Timer = 0;
        
        State = state;

        UpdateParameters();
    }
    
    private void UpdateParameters()
    {
        Guid driver = Parameters.GetGuid("vehicle_driver");

        // When the local player was the user and the server names a different driver, vehicle mode
        // is exited first.
        if (_usingEntity != null && PlayerHelper.IsLocalPlayer(_usingEntity) && _usingEntity.Id != driver && PlayerHelper.IsLocalPlayer(_usingEntity))
        {
            VehicleModeManager.Instance.Exit();
        }

        // An empty driver clears the user, while a driver not found among known entities leaves
        // the previous user in place.
        if (_usingEntity == null || _usingEntity.Id != driver)
        {
            if(driver == Guid.Empty)
            {
                _usingEntity = null;
                return;
            }

            if (GameState.Entities.TryGetValue(driver, out EntityWrapper? value))
            {
                _usingEntity = value;
            }
        }
    }
    
    public override void OnInteract(EntityWrapper otherEntity)
    {
        if(_usingEntity != null)
            return;
        
        if(PlayerHelper.IsLocalPlayer(otherEntity))
        {
            Globals.Game.PlayerController.TryEnterSittingState(Entity, false);
            
            //Launch Vehicle Mode
            VehicleModeManager.EnterVehicleAndSetModeManager(VehicleMode.Boat, Entity.Id);
            // The user is recorded locally right away, so a second interaction before the server's
            // driver update is refused.
            _usingEntity = otherEntity;
        }
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        // No one is offered an interaction while the boat has a user.
        if(_usingEntity != null)
            return null;
        
        return base.GetInteraction(otherEntity);
    }

    public override void BeforeRender()
    {
        Vector3 position = Entity.Position;
        // The sprite is scaled to its pixel size, rotated 1.5π about X to turn the quad out of the
        // XY plane, and then translated. World Y feeds the Z translation plus 16, and world Z
        // feeds the Y translation plus 8. XNA multiplies row vectors left to right, so scale
        // applies first.
        Matrix scaleMatrix = Matrix.CreateScale(BoatSheet.SpriteWidth, BoatSheet.SpriteHeight, 1);
        Matrix translation = Matrix.CreateTranslation(position.X, position.Z + 8, position.Y + 16);
        Matrix rotation = Matrix.CreateRotationX(MathHelper.Pi * 1.5f);
        
        Matrix intermediateMatrix;
        Matrix finalMatrix;
        Matrix.Multiply(ref scaleMatrix, ref rotation, out intermediateMatrix);
        Matrix.Multiply(ref intermediateMatrix, ref translation, out finalMatrix);
        
        
        DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(BoatSheet)
        {
        Frame = _frame,
        Matrix = finalMatrix,
        MeshOffset = Entity.MeshOffset,
        });
        
    }

    public override void EntityUnload()
    {
        base.EntityUnload();
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        base.OnRemove(entityRemoveInfo);
    }
}
