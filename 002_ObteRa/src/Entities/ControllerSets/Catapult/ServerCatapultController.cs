using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.Catapult;

/// <summary>
/// Server side of the catapult. The driver aims it (SetAimPosition); while idle it turns toward
/// the aim and sets its range by it. The fire action (1) hurls what its scoop carries along its
/// facing, as far as its range; then it fires (the scoop swings up) and reloads, faster at higher
/// upgrade levels, and is idle again, ready for the next shot.
/// </summary>
public class ServerCatapultController : AbstractController
{
    public static class States
    {
        public const int Idle = 0;
        public const int Firing = 1;
        public const int Reloading = 2;
    }

    public const int FireAction = 1;
    public const float FiringDuration = 0.22f;
    public const float ReloadDuration = 1.5f;
    public const float MinAimRange = 48f;
    /// <summary>
    /// Quarter turns a second.
    /// </summary>
    public const float TurnSpeed = 1f;

    /// <summary>
    /// Where the scoop holds the carried entity, from the catapult, before it is turned with the
    /// catapult's facing.
    /// </summary>
    public static Vector3 CarryingOffset = new(0, 32, 14);

    public float AimRange = 96;
    public Vector2 DriverRelativeAimPos;
    private int _upgradeLevel;

    public static float GetReloadingSpeed(int upgradeLevel) => 1f + 0.5f * upgradeLevel;

    public static float GetMaxAimRange(int upgradeLevel) => 160f + 64f * upgradeLevel;

    /// <summary>
    /// Turns the catapult toward the driver's aim at TurnSpeed, and sets its range to the aim's
    /// distance within the ranges of its upgrade level. True while it turns.
    /// </summary>
    public static bool UpdateCatapultDirection(Vector2 driverRelativeAimPos, ref float aimRange, EntityWrapper entity, float fdt, int upgradeLevel)
    {
        aimRange = MathHelper.Clamp(driverRelativeAimPos.Length(), MinAimRange, GetMaxAimRange(upgradeLevel));
        // The shortest way round, from -2 to 2 quarter turns.
        float difference = (driverRelativeAimPos.ToAngle().AngleToDirection() - entity.Direction + 2f).Mod(4f) - 2f;
        if (MathF.Abs(difference) < 0.001f)
        {
            return false;
        }

        float step = TurnSpeed * fdt;
        entity.Direction = (entity.Direction + MathHelper.Clamp(difference, -step, step)).Mod(4f);
        return true;
    }

    public override void EntityInitialize()
    {
        if (State == -1)
        {
            State = States.Idle;
        }

        _upgradeLevel = Parameters.GetInt("upgrade_level", 0);
    }

    public void SetAimPosition(float x, float y)
    {
        DriverRelativeAimPos = new Vector2(x, y);
        EntityServerService.SendEntitiesControllerMessage(Entity, new CatapultControllerMessage { RelativeAimPosition = DriverRelativeAimPos });
    }

    public override void Update(GameTime gameTime)
    {
        switch (State)
        {
            case States.Idle:
                if (Parameters.GetGuidOrNull("vehicle_driver") != null && DriverRelativeAimPos != Vector2.Zero)
                {
                    UpdateCatapultDirection(DriverRelativeAimPos, ref AimRange, Entity, Entity.Fdt, _upgradeLevel);
                }

                if (Entity.CarriedEntity != null)
                {
                    Matrix rotation = Matrix.CreateRotationZ(Entity.Direction.DirectionToAngle() - MathHelper.PiOver2 * 3);
                    Entity.CarryingOffset = Vector3.Transform(CarryingOffset, rotation);
                }

                break;
            case States.Firing:
                Timer += Entity.Fdt;
                if (Timer >= FiringDuration)
                {
                    Timer = 0;
                    EntityServerManager.UpdateEntityState(Entity.Id, States.Reloading);
                }

                break;
            case States.Reloading:
                Timer += Entity.Fdt * GetReloadingSpeed(_upgradeLevel);
                if (Timer >= ReloadDuration)
                {
                    Timer = 0;
                    EntityServerManager.UpdateEntityState(Entity.Id, States.Idle);
                    VehicleServerManager.VehicleSetOwnAction(Entity.Id, null);
                }

                break;
        }
    }

    /// <summary>
    /// The fire action, while idle: the carried entity flies to the aimed spot (an empty scoop
    /// swings all the same).
    /// </summary>
    public override void PerformVehicleAction(int action, object args)
    {
        if (action != FireAction || State != States.Idle || args is not CatapultShootActionArgs shoot)
        {
            VehicleServerManager.VehicleSetOwnAction(Entity.Id, null);
            return;
        }

        Entity.Direction = shoot.ShootDirection;
        AimRange = MathHelper.Clamp(shoot.ShootDistance, MinAimRange, GetMaxAimRange(_upgradeLevel));
        if (Entity.CarriedId is { } carriedId && shoot.SpellArgs != null
            && ServerGameState.TryGetServerEntity(carriedId, out ServerEntityModel? carried) && carried.EntityWrapper is { Removed: false } carriedEntity
            && ServerGameState.TryGetServerEntity(Entity.Id, out ServerEntityModel? catapult))
        {
            Vector3 start = carriedEntity.Position;
            var target = new Vector3(Entity.Position2 + Entity.Direction.DirectionToVector2() * AimRange, Entity.Position.Z);
            EntityServerManager.CatapultSnapshot(catapult, carried, start, EntityServerManager.ThrowVelocity(carriedEntity, start, target), shoot.SpellArgs, SyncStrategy.SendToAll);
        }

        Timer = 0;
        EntityServerManager.UpdateEntityState(Entity.Id, States.Firing);
    }
}
