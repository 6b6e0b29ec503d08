/*
 * Client-side go-kart. It follows which entity is driving from the "vehicle_driver" parameter, and
 * lets the local player climb in when the kart is free. It draws its own sprite, choosing one of
 * 16 direction frames. Each update it copies the kart's direction onto the entity it carries.
 * Server state changes reset Timer and re-read the driver, which can force the local player out of
 * vehicle mode.
 */
using System;
using Calratec.CalratecUI;
using Calratec.PlayerMode.Vehicle;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;
using Shared.Models.Vehicles;
using System.Runtime.CompilerServices;
using Calratec.Input;
using Calratec.Multiplayer;
using Calratec.PlayerMode;
using Shared;
using Shared.Data;
using Shared.Messages;
using Calratec.Sound;
using Calratec.GameModels;
using Calratec.Graphics;
using Microsoft.Xna.Framework.Graphics;
namespace Calratec.Entities.Controllers.Other;

public class GoKartController : AbstractController
{
    /// <summary>
    /// The current driver, or null when the kart is free. While it is set, interaction is refused.
    /// </summary>
    private EntityWrapper? _usingEntity;
    public float CurrentSpeedPercentage;
    private static readonly SpriteSheet GoKartSheet = Content.SpriteSheet("media/sprites/gokart_placeholder", 32, 32);
    /// <summary>
    /// The number of direction frames spread evenly around a full turn.
    /// </summary>
    private static int _goKartFrames = 16;
    private int _frame;

    public override void EntityInitialize()
    {
        // The kart is drawn by BeforeRender from GoKartSheet rather than through the entity's own
        // sheet.
        Entity.SpriteSheet = null;
    }

    public override void OnServerSetState(int state)
    {
        if (State != state)
        {
            Timer = 0f;
        }

        State = state;
        UpdateParameters();
    }

    private void UpdateParameters()
    {
        // Guid.Empty here means the kart has no driver.
        var driverId = Parameters.GetGuid("vehicle_driver");
        
        // The local player is taken out of vehicle mode when the server names a different driver
        // or none at all.
        if (_usingEntity is not null && PlayerHelper.IsLocalPlayer(_usingEntity) && _usingEntity.Id != driverId)
        {
            VehicleModeManager.Instance.Exit();
        }
        
        if (_usingEntity is not null && _usingEntity.Id == driverId) return;
        if (driverId == Guid.Empty)
        {
            _usingEntity = null;
            return;
        }
        
        // If the driver is not yet among the known entities, the previous value of _usingEntity is
        // kept.
        if (GameModels.GameState.Entities.TryGetValue(driverId, out var user))
        {
            _usingEntity = user;
        }
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Only the local player can enter. The driver is recorded at once, so a second interaction
        // is ignored.
        if (_usingEntity is not null) return;
        if (PlayerHelper.IsLocalPlayer(otherEntity))
        {
            Globals.Game.PlayerController.TryEnterSittingState(Entity);
            VehicleModeManager.EnterVehicleAndSetModeManager(Shared.Models.Vehicles.VehicleMode.Driver, Entity.Id);
            _usingEntity = otherEntity;
        }
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        if (_usingEntity is not null) return null;
        return base.GetInteraction(otherEntity);
    }

    public override void BeforeRender()
    {
        var pos = Entity.Position;
        // The matrices are applied in order: scale to the sprite size, rotate 270° about X, then
        // translate. The world Y and Z are swapped in the translation, with offsets of 8 and 16.
        Matrix.CreateScale(GoKartSheet.SpriteWidth, GoKartSheet.SpriteHeight, 1, out var scale);
        Matrix.CreateTranslation(pos.X, pos.Z + 8, pos.Y + 16, out var trans);
        Matrix.CreateRotationX(3 * float.Pi / 2, out var rot);
        Matrix.Multiply(ref scale, ref rot, out var mat);
        Matrix.Multiply(ref mat, ref trans, out var mat2);
        DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(GoKartSheet)
            {Frame = _frame, Matrix = mat2, MeshOffset = Entity.MeshOffset});
    }

    public override void Update(GameTime gameTime)
    {

        // Adding half a slice centres each frame on a multiple of the slice, 2π/16 ≈ 0.393. An
        // angle of 0 gives 0.5 and frame 0, while 0.2 gives (0.2 + 0.196) / 0.393 ≈ 1.01 and frame
        // 1.
        var sliceAmount = MathF.PI * 2 / _goKartFrames;
        var halfSlice = sliceAmount / 2;
        var pastHalf = ((Entity.Direction.DirectionToAngle() + halfSlice) / sliceAmount);
        // A result of 16 or a negative result is possible if the angle is not in [0, 2π), so the
        // index is wrapped into the 16 frames.
        var index = (int)MathF.Floor(pastHalf);
        _frame = index.Mod(_goKartFrames);

        // The carried entity, such as the driver, is turned to face the kart's direction.
        if (Entity.CarriedId is null) return;
        var entity = Entity.System.GetEntityById(Entity.CarriedId);
        if (entity is null) return;
        entity.Direction = Entity.Direction;
    }
}
