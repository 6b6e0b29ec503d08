/*
 * Drives a client-side catapult through three states: 0 is idle and aimable, 1 swings the scoop up
 * to fire, and 2 lowers it again while reloading before returning to 0. The server pushes states
 * through OnServerSetState, while Update advances the firing and reloading swings locally by
 * Timer. While idle, Update also turns the catapult toward DriverRelativeAimPos for whoever the
 * "vehicle_driver" parameter names. The local player enters through OnInteract and is taken out of
 * vehicle mode on walking away, on losing the driver slot or on the catapult's removal.
 * BeforeRender draws the separate scoop mesh with the ScoopRotation that Update computes.
 */
using System;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.PlayerMode.Vehicle;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.Catapult;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Riptide;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using Shared.Models.Vehicles;
using DorleZa.Shared.Helpers;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Calratec.Multiplayer;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("upgrade_level", 0)]
public class CatapultController : AbstractController
{
    /// <summary>
    /// Identifies the doodad base data whose mesh and sprite sheet are drawn as the scoop.
    /// </summary>
    private static readonly Guid ScoopBaseGuid = Guid.Parse("5797db73-9669-442d-afbd-0fe8e7386965");
    /// <summary>
    /// Static, so the scoop data and mesh are shared by every catapult instance; BeforeRender draws
    /// no scoop while this stays null.
    /// </summary>
    private static EntityWrapper _scoopEntityData = null;
    private static EntityMesh _scoopMesh;
    /// <summary>
    /// Distance used by GetAimWorldPos; passed by ref to UpdateCatapultDirection, which may change
    /// it.
    /// </summary>
    public float AimRange = 96;
    /// <summary>
    /// Scoop tilt in radians, from 0 at rest to PiOver2 / 1.5 (about 1.047) when fully fired;
    /// BeforeRender applies it as an X rotation.
    /// </summary>
    public float ScoopRotation = 0;

    /// <summary>
    /// Id of whoever is using the catapult; null means free, which is what OnInteract and
    /// GetInteraction check.
    /// </summary>
    private Guid? _usingEntityId;
    /// <summary>
    /// Where the local player stood on entering; Update sends an exit once they are 2 units or more
    /// away from it.
    /// </summary>
    private Vector3 _usingEntityStartPosition;


    private bool _isRotating;

    private AudioEvent _audioEvent;
    private float _angle;
    /// <summary>
    /// After rotation ends, this counts down from _audioStopDuration before the turning sound
    /// stops, so a turn that resumes within that time keeps the sound playing instead of restarting
    /// it.
    /// </summary>
    private float _audioStopTimer = 0.25f;
    private float _audioStopDuration = 0.25f;
    /// <summary>
    /// Set on entering state 1 so repeated state-1 messages play the fire sound once per shot;
    /// cleared in state 2.
    /// </summary>
    private bool _hasFiredOnce = false;
    private bool _countDownStopSound;
    private int _upgradeLevel;

    /// <summary>
    /// Example: a direction angle of PiOver2 gives 3*PiOver2 - PiOver2 = Pi.
    /// </summary>
    public float GetRotationAngle => MathHelper.PiOver2 * 3 - Entity.Direction.DirectionToAngle();

    /// <summary>
    /// Aim offset fed to UpdateCatapultDirection; filled from CatapultControllerMessage for
    /// non-local drivers, and a zero value makes Update skip rotating.
    /// </summary>
    public Microsoft.Xna.Framework.Vector2 DriverRelativeAimPos;

    public override void EntityInitialize()
    {
        // Only the first catapult that finds the data loads it; if the lookup fails, later
        // instances try again.
        if (_scoopEntityData == null && DoodadDatabaseManager.TryGetEntityBaseData(ScoopBaseGuid, out var scoopEntityData))
        {
            _scoopEntityData = scoopEntityData;
            _scoopMesh = new DorleZa.Shared.Models.EntityMesh(_scoopEntityData.EntityMesh);
        }

        // -1 is normalized to idle so the state branches in Update apply from the start.
        if (State == -1)
        {
            State = 0;
        }

        // In creator mode the driver and upgrade level are not read, leaving _upgradeLevel at 0.
        if (Globals.CreatorMode)
            return;
        UpdateParameters();

        // The current value (0 on first init) is the default when the parameter is missing.
        _upgradeLevel = Parameters.GetInt("upgrade_level", _upgradeLevel);
    }

    public override void EntityUnload()
    {
        _audioEvent?.Unload();
    }

    /// <summary>
    /// The old State is still in place here, so Timer resets only on a real change and the turning
    /// sound stops when leaving idle.
    /// </summary>
    public override void OnServerSetState(int state)
    {
        if (State != state)
        {
            Timer = 0;
            if (State == 0)
            {
                _audioEvent?.Stop(true);
                _isRotating = false;
            }
        }


        // The driver is re-read on every server state, so a change of driver is caught here too.
        UpdateParameters();
        switch (state)
        {
            case 0:
            {
                ScoopRotation = 0;
                _isRotating = false;
                break;
            }
            case 1:
            {
                if (!_hasFiredOnce)
                {
                    _hasFiredOnce = true;
                    SoundPlayer.Play3DEventOneShot("event:/buildings/catapult/catapult_fire", Entity.Position);
                    break;
                }

                break;
            }
            case 2:
            {
                // Compared before State is overwritten, so the lowering sound plays only on
                // entering state 2.
                if (state != State)
                    SoundPlayer.Play3DEventOneShot("event:/buildings/catapult/catapult_lower_scoop", Entity.Position);

                _hasFiredOnce = false;
                break;
            }
        }

        State = state;
    }

    /// <summary>
    /// Syncs _usingEntityId with the vehicle_driver parameter: a local user who is no longer the
    /// driver leaves vehicle mode, and an empty driver frees the catapult and stops the turning
    /// sound.
    /// </summary>
    private void UpdateParameters()
    {
        var driverId = Parameters.GetGuid("vehicle_driver", Guid.Empty);
        if (_usingEntityId == GameState.LocalPlayer.EntityId &&
            _usingEntityId != driverId)
        {
            VehicleModeManager.Instance.Exit();
        }

        if (driverId == Guid.Empty)
        {
            _usingEntityId = null;
            _audioEvent?.Stop(true);
            return;
        }

        _usingEntityId = driverId;
    }


    public override void OnInteract(EntityWrapper otherEntity)
    {
        // An occupied catapult cannot be entered; only the local player claims it here.
        if (_usingEntityId != null)
            return;

        if (PlayerHelper.IsLocalPlayer(otherEntity))
        {
            VehicleModeManager.EnterVehicleAndSetModeManager(VehicleMode.Vehicle, Entity.Id);
            _usingEntityId = otherEntity.Id;
            _usingEntityStartPosition = otherEntity.Position;
        }
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // Repair takes precedence over Use, even while the catapult is occupied.
        if (Entity.ShouldRepairClient(GameState.FurnitureMode))
        {
            return new Interaction(InteractionType.Repair, Entity);
        }

        if (_usingEntityId != null)
            return null;
        return new Interaction(InteractionType.Use, Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var angle = GetRotationAngle;
        // Full fired tilt, about 1.047 rad, shared by the firing and reloading lerps.
        float scoopMaxRotation = MathHelper.PiOver2 / 1.5f;

        if (_usingEntityId == GameState.LocalPlayer.EntityId &&
            Vector3.Distance(Globals.Game.Player.Position, _usingEntityStartPosition) >= 2f)
        {
            VehicleModeManager.Instance.SendExit(false);
        }

        // Aiming and carrying are handled only while idle.
        if (State == 0)
        {
            var driverId = Parameters.GetGuidOrNull("vehicle_driver");
            if (driverId != null)
            {
                if (DriverRelativeAimPos != Microsoft.Xna.Framework.Vector2.Zero)
                {
                    var isRotating = _isRotating;
                    _isRotating =
                        ServerCatapultController.UpdateCatapultDirection(DriverRelativeAimPos, ref AimRange, Entity,
                            Entity.Fdt, _upgradeLevel);

                    // Rotation start and end are found by comparing with the previous frame's
                    // flag.
                    if (_isRotating != isRotating)
                    {
                        if (_isRotating)
                        {
                            // The turning event is created lazily; if a delayed stop is pending,
                            // it is cancelled so the sound keeps going rather than replaying.
                            _audioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/catapult/catapult_turning", false, 1, 1), false, false, Entity);
                            if (!_countDownStopSound)
                                _audioEvent?.Play();
                            else
                            {
                                _countDownStopSound = false;
                                _audioStopTimer = _audioStopDuration;
                            }
                        }
                        else
                        {
                            // On stopping, the delayed stop starts instead of an immediate stop.
                            _countDownStopSound = true;
                        }
                    }
                }
            }


            // A carried id whose entity is no longer in GameState.Entities is dropped.
            if (Entity.CarriedId != null)
            {
                if (!GameState.Entities.ContainsKey(Entity.CarriedId.Value))
                {
                    Entity.CarriedId = null;
                }
            }

            if (Entity.CarriedId == null)
            {
                // The scoop point is 32 ahead and 14 up in local space, turned by -angle around Z
                // into world space, and used as the centre of the circle search.
                var carryingOffset = new Vector3(0, 32, 14);
                Matrix.CreateRotationZ(-angle, out var rotationMatrix);
                Vector3.Transform(ref carryingOffset, ref rotationMatrix, out var result);

                var scoopPosition = result + Entity.Position;
                var entities =
                    Entity.System.GetEntitiesTouchingCircleArea(scoopPosition.ToVector2(), 12, -1, 32);
                foreach (var entity in entities)
                {
                    if (entity.Eid != Entity.Eid &&
                        entity.Mask.HasFlags(Component.DepthComponent) && entity.Carriable &&
                        entity.MaskRef.HasFlags(Component.IsFloatingComponent))
                    {
                        if (entity.CarrierId == null)
                        {
                            continue;
                        }
                    }
                }
            }
            else if (Entity.CarriedEntity != null)
            {
                // While carrying, the shared carry offset is rotated to the catapult's facing
                // every frame.
                Matrix.CreateRotationZ(-angle, out var rotationMatrix);
                Vector3.Transform(ref ServerCatapultController.CarryingOffset, ref rotationMatrix, out var result);
                Entity.CarryingOffset = result;
            }
        }
        else if (State == 2)
        {
            // Reloading advances at the upgrade-dependent speed and clamps at 1.5, so the lerp
            // ends exactly at 0.
            Timer += Entity.Fdt * ServerCatapultController.GetReloadingSpeed(_upgradeLevel);
            var scoopReloadRate = 1.5f;
            if (Timer > scoopReloadRate)
            {
                Timer = scoopReloadRate;
            }

            // Example: Timer 0.75 gives half the max tilt, about 0.52 rad.
            ScoopRotation = MathHelper.Lerp(scoopMaxRotation, 0, Timer / scoopReloadRate);

            if (Timer >= scoopReloadRate)
            {
                Timer = 0;
                // Reaching the end returns the catapult to idle locally.
                State = 0;
            }
        }
        else if (State == 1)
        {
            // Firing swings the scoop from 0 to full tilt over 0.22 of accumulated Fdt, then moves
            // to reloading.
            Timer += Entity.Fdt;
            var scoopFiringRate = 0.22f;
            if (Timer > scoopFiringRate)
            {
                Timer = scoopFiringRate;
            }

            ScoopRotation = MathHelper.Lerp(0, scoopMaxRotation, Timer / scoopFiringRate);

            if (Timer >= scoopFiringRate)
            {
                Timer = 0;
                State = 2;
            }
        }

        // The delayed stop fires when the countdown reaches 0, then resets the timer for the next
        // stop.
        if (_countDownStopSound)
        {
            _audioStopTimer -= Entity.Fdt;
            if (_audioStopTimer <= 0)
            {
                _audioEvent?.Stop(true);
                _countDownStopSound = false;
                _audioStopTimer = _audioStopDuration;
            }
        }

        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update(Entity.Fdt);
    }

    public Microsoft.Xna.Framework.Vector2 GetAimWorldPos()
    {
        // Example: a direction vector of (1, 0) with AimRange 96 gives Position2 + (96, 0).
        return Entity.Position2 +
               Entity.Direction.DirectionToVector2() *
               AimRange;
    }

    public override void BeforeRender()
    {
        // The scoop is tilted around X first and then turned by facing around Y, while its socket
        // (0, 17, -12) is turned by facing only, so the scoop pivots at the socket.
        var angle = GetRotationAngle;
        var scoopRotation = Matrix.CreateRotationX(-ScoopRotation);
        var direction = Matrix.CreateRotationY(angle);

        Matrix.Multiply(ref scoopRotation, ref direction, out var outMatrix);

        var scoopSocket = new Vector3(0, 17, -12);
        Vector3.Transform(ref scoopSocket, ref direction, out var scoopOffset);

        // Adds DepthOffset to both the Y and Z components of the converted position.
        var entityPos = Entity.Position.ToXzy();
        entityPos += new Microsoft.Xna.Framework.Vector3(0, Entity.DepthOffset, Entity.DepthOffset);
        entityPos += scoopOffset;

        // Without scoop data, both the scoop draw and the body's mesh transform below are skipped.
        if (_scoopEntityData == null)
            return;

        entityPos += _scoopEntityData.MeshOffset;


        var scoopNewMatrix = outMatrix;
        scoopNewMatrix.Translation += entityPos;


        DeferredRenderer.DrawSpriteWithMeshAndMatrix(
            _scoopEntityData.SpriteSheet,
            0,
            _scoopMesh,
            scoopNewMatrix,
            Vector4.One,
            Entity.UsePositionBasedUvs
        );


        // The body uses the same Y rotation as the scoop.
        Matrix.CreateRotationY(angle, out Entity.MeshTransformMatrixRef);
    }


    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // A local user leaves vehicle mode when the catapult is removed.
        if (_usingEntityId == GameState.LocalPlayer.EntityId)
        {
            VehicleModeManager.Instance.SendExit(true);
        }
    }

    public override void ReceiveEntityControllerMessage(object message)
    {
        if (message is CatapultControllerMessage msg)
        {
            // Messages never overwrite the local driver's own aim.
            if (_usingEntityId == GameState.LocalPlayer.EntityId)
                return;
            DriverRelativeAimPos = msg.RelativeAimPosition;
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);

        // Resistance is applied to the result after the base damage handling has run.
        Shared.Combat.SharedCombatHandler.ApplyDamageResistToResult(damageResult,
            GameState.GetWorldStat("WorldStats_ArmamentsDamageResistance"));
    }
}
