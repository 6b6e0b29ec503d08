/*
 * Client side of a spinning mill that predicts the spinner's rotation and processing progress,
 * reports the local player's push to the server, and draws the spinner mesh. Through
 * OnServerSetState the server supplies state, push direction, item flag, progress scale, rotation
 * and progress, which overwrite the local predictions. Each Update retries finding the building's
 * storage and output inventories and tests the spinner's two arms against entities. It then sends
 * a push direction for the local player, advances rotation from the server's push direction and
 * drives the push sound. WorldLoad creates that sound; EntityUnload releases it and clears any
 * active push.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.AutomaticMill;
using ObteRa.Entities.ControllerSets.ManualMill;
using ObteRa.Entities.Controllers;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// Controller for AutomaticMill entity. Handles the AutomaticMills collision, input, and rendering
/// </summary>
public class AutomaticMillController : AbstractController
{
    /// <summary>
    /// Arm shapes in spinner-local space, mirrored across the center: each is a thin triangle
    /// reaching 32 units out, with the top arm on negative Y and the bottom arm on positive Y.
    /// </summary>
    private readonly Vector2[] _top = {new(-5, -8), new(0, -32), new(5, -8),};
    private readonly Vector2[] _bottom = {new(-5, 8), new(0, 32), new(5, 8),};
    /// <summary>
    /// Scratch buffer that CheckCollision overwrites for each arm, so both arm checks share it.
    /// </summary>
    private readonly Vector2[] _rotatedLine = new Vector2[3];
    /// <summary>
    /// Reused result list, cleared before each collision query so no new list is allocated per arm
    /// per frame.
    /// </summary>
    private readonly List<(EntityWrapper, CollisionData)> _reuseCollisionList = new();

    private static readonly Guid SpinnerGuid = Guid.Parse("eed2ad01-414d-417b-9995-7a07a4eaf8dd");
    /// <summary>
    /// The spinner data and mesh are static and shared by every mill. They are filled on the first
    /// successful lookup and stay null until then, so later initializations retry the lookup.
    /// </summary>
    private static EntityMesh _spinnerMesh;
    private static EntityWrapper _spinnerEntityData = null!;
    private float _localSpinnerRotation;

    private Guid _storageId;
    private Guid _outputId;
    private Guid _buildingId;
    private bool _buildingIsInitialized = false;

    private int _pushDir;
    private bool _hasItem;
    private float _progressScale;
    private AudioEvent? _audioEvent;
    
    // client's predicted push direction (before server confirms)
    private int _localPushDir;
    /// <summary>
    /// Seconds left before the predicted push is cleared. Each arm contact refills it to 0.15, so a
    /// push lasts 0.15 seconds after the last contact.
    /// </summary>
    private float _localPushTimer;

    // client's predicted progress (before server state arrives)
    private float _localProgress;

    public override void EntityInitialize()
    {
        // Load spinner entity data - cached after first load
        if (_spinnerEntityData == null)
        {
            if (DoodadDatabaseManager.TryGetEntityBaseData(SpinnerGuid, out var entityData))
            {
                _spinnerEntityData = entityData;
                _spinnerMesh = new EntityMesh(_spinnerEntityData.EntityMesh);
            }
        }

        if (State == -1)
        {
            // -1 can happen if the building is not loaded yet - associated with the controller's parameters
            // -1 located in the entitywrapper's sync debuffer
            State = (int)AutomaticMillState.NoValidBuilding;
        }

        // Returns without marking the building initialized if anything is missing; Update calls
        // EntityInitialize again each frame until it succeeds.
        UpdateParameters();
    }

    public override void OnServerSetState(int state)
    {
        // The Timer restarts only on a real state change; receiving the same state again keeps it
        // running.
        if (State != state)
        {
            // reset timer on state change
            Timer = 0f;
        }

        State = state;

        // sync parameters
        _pushDir = Parameters.GetInt("push_direction");
        _hasItem = Parameters.GetBool("has_item");
        _progressScale = Parameters.GetFloat("progress_scale");
        // Server values replace the locally predicted rotation and progress, so prediction resumes
        // from the confirmed figures.
        _localSpinnerRotation = Parameters.GetFloat("spinner_rotation");
        _localProgress = Parameters.GetFloat("progress");
    }

    void UpdateParameters()
    {
        if(!_buildingIsInitialized)
        {
            // get building id from entitiy parameters
            _buildingId = Parameters.GetGuid("building_id");
            // A default id means the parameter is not set yet; the flag stays false so the next
            // call tries again.
            if(_buildingId == default)
            {
                return;
            }

            // get building from building id
            if(!GameState.TryGetBuilding(_buildingId, out var building))
            {
                return;
            }

            // A missing inventory id warns and returns before the flag is set, so the warning
            // repeats on every retry.
            if (!building.Model.StorageInventoryId.HasValue)
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning($"AutomaticMillController: Can't find storage inventory ID");
                return;
            }
            if (!building.Model.OutputInventoryId.HasValue)
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning($"AutomaticMillController: Can't find output inventory ID");
                return;
            }
            _storageId = building.Model.StorageInventoryId.Value;
            _outputId = building.Model.OutputInventoryId.Value;
            _buildingIsInitialized = true;
        }
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if(_storageId == default || _outputId == default)
        {
            return;
        }
        // Progress is passed as a lambda, so the window reads the live predicted value rather than
        // a snapshot.
        PlayerUi.ShowItemProcessing(_storageId, _outputId, () => _localProgress, Entity, 40f);
    }
    
    /// send push direction to server immediately for instant client feedback
    /// only resends if direction actually changes
    private void SetLocalPushDirection(int pushDirection)
    {
        // The same direction is not resent, so steady contact sends one message. Values come from
        // CheckCollision as -1, 0 or 1, and 0 also comes from the timer in Update.
        if (_localPushDir == pushDirection)
        {
            return;
        }

        _localPushDir = pushDirection;
        EntityService.SendEntityControllerMessage(new EntitiesControllerMessage
        {
            EntityId = Entity.Id,
            Message = new ManualMillPlayerPushMessage
            {
                PushDirection = pushDirection,
                EntityId = GameState.LocalPlayer.EntityId
            }
        });
    }

    /// approximates server's collision handling and player invoved rotation momentum
    private void CheckCollision(Vector2[] line, bool isDown)
    {
        // The spinner axes come from the negated rotation. Each local point then maps X along the
        // normal and Y along the perpendicular, which turns the arm to the spinner's current
        // angle.
        var spinnerNormal = (-_localSpinnerRotation).AngleToVector();
        var spinnerPerpendicular = spinnerNormal.ToNormalDirection();

        for (var i = 0; i < _rotatedLine.Length; i++)
        {
            _rotatedLine[i] = spinnerNormal * line[i].X + spinnerPerpendicular * line[i].Y;
        }

        var triangle = new CollisionPolyLine(_rotatedLine);

        _reuseCollisionList.Clear();
        var worldPosition = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset;

        // In creator mode nothing is checked and no push is sent.
        if (Globals.CreatorMode)
        {
            return;
        }
        
        GameState.EntitySystem.CollisionGroup.CheckCollisionsAgainstEntities(
            worldPosition, triangle, null, CollisionMasks.None, _reuseCollisionList);
        
        // For rotation r this equals (cos r, -sin r); its dot product with the penetration vector
        // gives the sign that decides the push direction below.
        var tangent = new Vector2(-MathF.Cos(_localSpinnerRotation + MathF.PI), MathF.Sin(_localSpinnerRotation + MathF.PI));

        foreach (var (otherEntity, collisionData) in _reuseCollisionList)
        {
            // Only the local player's contacts are handled; every other entity in the results is
            // skipped.
            if (!PlayerHelper.IsLocalPlayer(otherEntity))
            {
                continue;
            }

            var normal = collisionData.PenetrationVector;
            
            // server applied to artificial momentum if carrying item 
            if (_hasItem)
            {
                // deflect away from spinner
                if (collisionData.PenetrationVector.TryNormalize(out var penetrationVectorNormal))
                {
                    // Removes 1.2 times the velocity component along the penetration direction, so
                    // that component flips and keeps a fifth of its size: a component of 10
                    // becomes -2.
                    otherEntity.Velocity2 -= penetrationVectorNormal * Vector2.Dot(otherEntity.Velocity2, penetrationVectorNormal) * 1.2f;
                }
                // shove in rotation direction
                otherEntity.Position2 -= (collisionData.PenetrationVector * collisionData.PenetrationDepth) * 0.2f;
                
                // Apply tangential force in the direction of rotation (at spinner radius)
                const float spinnerRadius = 20f;
                // Scales with the per-frame spin while carrying an item (see Update), so the push
                // follows the spinner's angular speed.
                var angularSpeed = _pushDir / 10f / 5f;
                // With push direction 1, angularSpeed is 1/10/5 = 0.02 and tangentialSpeed is 0.02
                // × 20 = 0.4. The velocity added below is then 0.4 × 40 = 16 times the absolute
                // facing alignment.
                var tangentialSpeed = angularSpeed * spinnerRadius;
                var directionDot = Vector2.Dot(otherEntity.Direction.DirectionToVector2(), spinnerNormal);
                otherEntity.Velocity2 += spinnerNormal * tangentialSpeed * 40 * MathF.Abs(directionDot);
                // follow the rope
                otherEntity.Position2 += spinnerNormal * 0.1f * MathF.Abs(directionDot);

            }

            // The bottom arm is mirrored, so the same contact side turns the spinner the other way
            // and the sign is flipped. A positive dot gives 1 on the top arm and -1 on the bottom,
            // and a zero dot gives 0, which clears the push.
            var pushDir = (isDown ? -1 : 1) * MathF.Sign(normal.X * tangent.X + normal.Y * tangent.Y);
            SetLocalPushDirection(pushDir);
            _localPushTimer = 0.15f;
        }
    }
    
    public override void Update(GameTime gameTime)
    {
        if(!_buildingIsInitialized)
        {
            // Keeps retrying initialization until the building's inventories are found; the
            // spinner data lookup is skipped once it is cached.
            EntityInitialize();
        }

        // Saved before spinning, so progress is computed over exactly this frame's rotation.
        var prevSpinnerRotation = _localSpinnerRotation;

        // collision before push so penetration resolution happens first
        CheckCollision(_top, false);
        CheckCollision(_bottom, true);

        // reset local push when timer runs out
        if (_localPushDir != 0)
        {
            // Counts down by the frame delta; once it drops below zero, a push of 0 is sent once.
            _localPushTimer -= Entity.Fdt;
            if (_localPushTimer < 0f)
            {
                SetLocalPushDirection(0);
            }
        }

        if (_pushDir != 0)
        {
            // Rotation follows the server-sent push direction, adding pushDir/10 on each Update:
            // 0.1 for a push of 1, cut fivefold to 0.02 while an item is carried.
            var spin = _pushDir / 10f;
            if (_hasItem)
            {
                spin /= 5f;
            }

            _localSpinnerRotation += spin;

            // predict and display progress
            if (_hasItem)
            {
                // Progress advances only while an item is carried. It uses the server's progress
                // formula over this frame's rotation, times the server-sent scale, and
                // OnServerSetState later overwrites it.
                _localProgress += ServerAutomaticMillController.CalculateProgress(prevSpinnerRotation, _localSpinnerRotation) * _progressScale;
            }
        }
        // Writes the rotation straight into the entity's mesh transform.
        Matrix.CreateRotationY(_localSpinnerRotation, out Entity.MeshTransformMatrixRef);

        var shouldBePushing = _pushDir != 0;

        // The sound exists only between WorldLoad and EntityUnload; outside that window nothing is
        // played.
        if (_audioEvent != null)
        {
            if (shouldBePushing)
            {
                // A stopped sound is restarted with Pushing at 1, while a playing one only has the
                // parameter set, so it is not restarted every frame.
                if(_audioEvent.HasStoppedPlaying())
                {
                    _audioEvent.Play(new FmodParameter("Pushing", 1f));
                }
                else
                {
                    _audioEvent.SetFmodParameter(new FmodParameter("Pushing", 1f));
                }
                
            }
            else
            {
                _audioEvent.SetFmodParameter(new FmodParameter("Pushing", 0f));
            }
        }
        
        
    }

    public override void BeforeRender()
    {
        if (Globals.CreatorMode)
        {
            return;
        }
        
        // Set up spinner transform matrix
        var rotation = _localSpinnerRotation;
        // The identity roll makes the transform equal to the Y rotation, and rotating the zero
        // center gives a zero offset, so the spinner turns about its entity position.
        var roll = Matrix.Identity;
        var rotationPitch = Matrix.CreateRotationY(rotation);
        Matrix.Multiply(ref roll, ref rotationPitch, out var transform);

        var meshRotCenter = Vector3.Zero;
        Vector3.Transform(ref meshRotCenter, ref rotationPitch, out var meshRotOffset);

        // The position is converted to XZY, DepthOffset is added to both Y and Z, and then the
        // spinner's mesh offset is added. The building offset matches the world position used in
        // CheckCollision.
        var position = (Entity.Position + TempState.CurrentlyUpdatingBuildingOffset).ToXzy();
        position += new Vector3(0, Entity.DepthOffset, Entity.DepthOffset);
        position += meshRotOffset;
        position += _spinnerEntityData.MeshOffset;


        var res = transform;
        res.Translation += position;

        // Draws frame 0 of the spinner's sprite sheet on its mesh with a white tint.
        DeferredRenderer.DrawSpriteWithMeshAndMatrix(_spinnerEntityData.SpriteSheet, 0, _spinnerMesh, res, Vector4.One);
    }

    public override void WorldLoad()
    {
        base.WorldLoad();

        _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/manual_mill_push", false, 1f, 1f));
    }

    public override void EntityUnload()
    {
        _audioEvent?.Unload();
        _audioEvent = null;

        // clear player push direction when entity (and therfore spinner) is unloaded
        // server will do the same
        if (_localPushDir != 0)
        {
            // Sent only while this client still has a push active, so the server can clear that
            // push as the spinner goes away.
            EntityService.SendEntityControllerMessage(new EntitiesControllerMessage
            {
                EntityId = Entity.Id,
                Message = new AutomaticMillDestroyMessage()
            });
        }
    }
}
