/*
 * Drives the client side of a manual mill: a spinner that players turn by walking into its arms.
 * Each frame, Update rotates two three-point arm outlines to the spinner's angle and tests them
 * against entities. When the local player touches an arm, a push direction is sent to the server,
 * and it is reset to zero once 0.15 s pass without contact. Server snapshots arrive through
 * OnServerSetState and overwrite the push direction, item flag, rotation and progress. Between
 * snapshots, Update advances rotation and progress locally with the shared server formulas, and
 * BeforeRender draws the spinner mesh at that rotation.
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
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.ManualMill;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other
{
    public class ManualMillController : AbstractController
    {
        /// <summary>
        /// Database key of the spinner doodad whose mesh and sprite sheet BeforeRender draws over
        /// this entity.
        /// </summary>
        private static readonly Guid SpinnerGuid = Guid.Parse("eed2ad01-414d-417b-9995-7a07a4eaf8dd");
        /// <summary>
        /// Top arm outline in spinner-local space, a thin wedge reaching 32 units along negative Y.
        /// CheckCollision scales each X by the rotation vector and each Y by its perpendicular.
        /// </summary>
        private readonly Vector2[] _top = new Vector2[] { new(-5F, -8F), new(0F, -32F), new(5F, -8F) };
        /// <summary>
        /// Mirror of _top along positive Y; CheckCollision flips the sign of its push result so
        /// both arms turn the spinner the same way.
        /// </summary>
        private readonly Vector2[] _bottom = new Vector2[] { new(-5F, 8F), new(0F, 32F), new(5F, 8F) };
        /// <summary>
        /// Static and shared by every mill; filled the first time EntityInitialize finds the
        /// spinner in the doodad database, and dereferenced without a check in BeforeRender.
        /// </summary>
        private static EntityMesh? _spinnerMesh;
        private static EntityWrapper _spinnerEntityData = null!;
        private AudioEvent? _audioEvent;
        private float _localSpinnerRotation;
        /// <summary>
        /// Reused buffer for the rotated arm points; its length of 3 matches _top and _bottom, and
        /// CheckCollision overwrites it on each call.
        /// </summary>
        private readonly Vector2[] _rotatedLine = new Vector2[3];

        /// <summary>
        /// Stays Guid.Empty until UpdateParameters resolves the building; OnInteract does nothing
        /// while either inventory ID is empty.
        /// </summary>
        private Guid _storageId;
        private Guid _outputId;
        private Guid _buildingId;
        private bool _buildingIsInitialized;

        #region Parameters

        /// <summary>
        /// Push direction from the server; any nonzero value spins the spinner in Update, and its
        /// sign sets the direction.
        /// </summary>
        private int _pushDir;
        private bool _hasItem;

        /// <summary>
        /// Server-supplied multiplier applied to each progress step computed in Update.
        /// </summary>
        private float _progressScale;
        // Only local

        private float _speedUpTimer;

        #endregion

        /// <summary>
        /// Last direction this client sent, so SetLocalPushDirection only sends changes;
        /// _localPushTimer counts down to the automatic release.
        /// </summary>
        private int _localPushDir;
        private float _localPushTimer;

        private float _localProgress;
        /// <summary>
        /// Scratch list filled by the collision query and cleared before and after use, so no
        /// entries carry over between calls.
        /// </summary>
        private readonly List<(EntityWrapper, DorleZa.Shared.Collision.CollisionData)> _reuseCollisionList = new();

        /// <summary>
        /// Runs at spawn and again from Update on every frame until the building is resolved. The
        /// spinner lookup only happens while the shared data is still null, and a State of -1 is
        /// normalised to 0.
        /// </summary>
        public override void EntityInitialize()
        {
            if (_spinnerEntityData == null && DoodadDatabaseManager.TryGetEntityBaseData(SpinnerGuid, out var spinnerEntityData))
            {
                _spinnerEntityData = spinnerEntityData;
                _spinnerMesh = new EntityMesh(_spinnerEntityData.EntityMesh);
            }

            if (State == -1)
            {
                State = 0;
            }

            UpdateParameters();
        }

        /// <summary>
        /// Timer restarts only on a real state change. Rotation and progress are overwritten with
        /// the server values, so any drift in local prediction is corrected on each snapshot.
        /// </summary>
        public override void OnServerSetState(int state)
        {
            if (State != state)
            {
                Timer = 0F;
            }

            State = state;
            _pushDir = Parameters.GetInt("push_direction", 0);
            _hasItem = Parameters.GetBool("has_item", false);
            _progressScale = Parameters.GetFloat("progress_scale", 0.0F);
            _localSpinnerRotation = Parameters.GetFloat("spinner_rotation", 0.0F);
            _localProgress = Parameters.GetFloat("progress", 0.0F);
        }

        /// <summary>
        /// Resolves the building and its two inventory IDs once. Every early return leaves
        /// _buildingIsInitialized false, so the next Update retries through EntityInitialize.
        /// </summary>
        private void UpdateParameters()
        {
            if (!_buildingIsInitialized)
            {
                _buildingId = Parameters.GetGuid("building_id");

                if (_buildingId == Guid.Empty)
                {
                    return;
                }

                if (!GameState.TryGetBuilding(_buildingId, out var building))
                {
                    return;
                }

                if (!building.Model.StorageInventoryId.HasValue)
                {
                    WarningHelper.Warning($"{nameof(ManualMillController)}: Can't find storage inventory ID");
                    return;
                }

                if (!building.Model.OutputInventoryId.HasValue)
                {
                    WarningHelper.Warning($"{nameof(ManualMillController)}: Can't find output inventory ID");
                    return;
                }

                _storageId = building.Model.StorageInventoryId.Value;
                _outputId = building.Model.OutputInventoryId.Value;

                _buildingIsInitialized = true;
            }

        }

        public override void OnInteract(EntityWrapper otherEntity)
        {
            if (_storageId == Guid.Empty || _outputId == Guid.Empty)
            {
                return;
            }

            // The progress callback reads _localProgress live, so the processing UI follows local
            // prediction rather than a snapshot taken at open time.
            PlayerUi.ShowItemProcessing(_storageId, _outputId, () => _localProgress, Entity, 40F);
        }

        private void SetLocalPushDirection(int pushDirection)
        {
            // Skipping unchanged values keeps the message from being sent on every frame of
            // continuous contact.
            if (_localPushDir == pushDirection) return;

            _localPushDir = pushDirection;

            EntityService.SendEntityControllerMessage(new EntitiesControllerMessage
            {
                EntityId = Entity.Id,
                Message = new ManualMillPlayerPushMessage
                {
                    PushDirection = pushDirection,
                    EntityId = GameState.LocalPlayer.EntityId,
                },
            });
        }

        /// <summary>
        /// Builds the arm's world-space polyline at the current rotation. If the local player
        /// overlaps it, the push sign is derived and the contact timer is refreshed. With an item
        /// loaded, the player is also held back and drawn toward the center.
        /// </summary>
        private void CheckCollision(Vector2[] line, bool isDown)
        {
            var spinnerRotation = _localSpinnerRotation;
            var normalDirection = spinnerRotation.AngleToVector();
            var direction = normalDirection.ToNormalDirection();

            for (var i = 0; i < _rotatedLine.Length; i++)
            {
                // Each local point (x, y) becomes normalDirection·x + direction·y, so the arm
                // turns with the spinner.
                _rotatedLine[i] = normalDirection * line[i].X + direction * line[i].Y;
            }

            var collisionPolyLine = new CollisionPolyLine(_rotatedLine);

            _reuseCollisionList.Clear();

            // The building offset is added because entity positions are relative to the building
            // currently being updated.
            var position = Entity.Position + TempState.CurrentlyUpdatingBuildingOffset;

            // In creator mode this returns before the collision query, so no push is ever sent.
            if (Globals.CreatorMode)
            {
                return;
            }

            GameState.EntitySystem.CollisionGroup.CheckCollisionsAgainstEntities(position, collisionPolyLine, null, 0, _reuseCollisionList);

            // Equals (cos r, -sin r) because both terms flip sign at r + π. For r = 0 it is (1,
            // 0), so a penetration vector with positive X gives sign +1 on the top arm.
            var normalForSpinning = new Vector2(-MathF.Cos(_localSpinnerRotation + MathF.PI), MathF.Sin(_localSpinnerRotation + MathF.PI));
            foreach (var (otherEntity, collisionInfo) in _reuseCollisionList)
            {
                // Only the local player is moved or reported here.
                if (PlayerHelper.IsLocalPlayer(otherEntity))
                {
                    var penetrationVector = collisionInfo.PenetrationVector;
                    if (_hasItem)
                    {
                        // Removing 1.2 times the velocity component along the penetration reverses
                        // 20% of it, and the position is pushed out by 20% of the penetration
                        // depth.
                        if (penetrationVector.TryNormalize(out var penetrationVectorNormalized))
                        {
                            otherEntity.Velocity2 -= penetrationVectorNormalized * Vector2.Dot(otherEntity.Velocity2, penetrationVectorNormalized) * 1.2F;
                            otherEntity.Position2 -= penetrationVectorNormalized * collisionInfo.PenetrationDepth * 0.2F;
                        }

                        // The pull toward the mill center scales with how closely the player's
                        // facing lines up with the arm, so walking straight along it gives the
                        // full 40 units of velocity.
                        var dot = Vector2.Dot(otherEntity.Direction.DirectionToVector2(), normalDirection);
                        otherEntity.Velocity2 += ((position.ToVector2() - otherEntity.Position2).NormalizeReturnSafe() * 40F) * MathF.Abs(dot);
                        otherEntity.Position2 += ((position.ToVector2() - otherEntity.Position2).NormalizeReturnSafe() * 0.1F) * MathF.Abs(dot);
                    }

                    // The bottom arm negates the sign so contact on either arm gives the same
                    // rotation direction. A penetration vector perpendicular to normalForSpinning
                    // gives sign 0, which acts as a release.
                    SetLocalPushDirection((isDown ? -1 : 1) * MathF.Sign(penetrationVector.X * normalForSpinning.X + penetrationVector.Y * normalForSpinning.Y));

                    // Each contact frame refills the timer; Update sends 0 once 0.15 s pass
                    // without contact.
                    _localPushTimer = 0.15F;
                }
            }

            _reuseCollisionList.Clear();
        }

        public override void Update(GameTime gameTime)
        {
            var dt = Entity.Fdt;

            _audioEvent?.SetPosition(Entity.Position);
            _audioEvent?.Update(dt);

            if (!_buildingIsInitialized)
            {
                // Keeps retrying building resolution until the inventory IDs are known.
                EntityInitialize();
            }

            // Rotation before this frame's advance; the shared progress formula needs both angles.
            var lastLocalSpinnerRotation = _localSpinnerRotation;

            // Collisions are tested against the rotation from the previous frame, before this
            // frame's advance below.
            CheckCollision(_top, false);
            CheckCollision(_bottom, true);

            if (_localPushDir != 0)
            {
                _localPushTimer -= dt;
                if (_localPushTimer < 0)
                {
                    SetLocalPushDirection(0);
                }
            }

            if (_pushDir != 0)
            {
                // Example: with _pushDir 1 and dt 1/60, the base step is 0.1 rad, times the speed
                // boost. With an item loaded it is divided by 5, giving 0.02 rad times the boost.
                var add = (_pushDir * 6 * dt) * ServerManualMillController.SharedSpeedBoost(_speedUpTimer);

                if (_hasItem)
                {
                    add /= 5;
                }

                _localSpinnerRotation += add;

                if (_hasItem)
                {
                    // Progress and the speed-up timer only grow while pushing with an item loaded;
                    // when nothing pushes, the timer decays through the shared server formula.
                    _localProgress += ServerManualMillController.SharedCalculateProgress(lastLocalSpinnerRotation, _localSpinnerRotation) * _progressScale;
                    _speedUpTimer += dt;
                }
            }
            else
            {
                _speedUpTimer = ServerManualMillController.SharedSpeedBoostDecay(_speedUpTimer, dt);
            }

            // The entity's own mesh turns with the spinner as well.
            Matrix.CreateRotationY(_localSpinnerRotation, out Entity.MeshTransformMatrixRef);

            // Sound follows the server's push state, not this client's contact.
            var wasPushing = _pushDir != 0;

            if (_audioEvent != null)
            {
                if (wasPushing)
                {
                    // A stopped event is restarted; a playing one only has its Pushing parameter
                    // updated, so the sound is not retriggered every frame.
                    if (_audioEvent.HasStoppedPlaying())
                    {
                        _audioEvent.Play(new FmodParameter("Pushing", 1F));
                    }
                    else
                    {
                        _audioEvent.SetFmodParameter(new FmodParameter("Pushing", 1F));
                    }
                }
                else
                {
                    _audioEvent.SetFmodParameter(new FmodParameter("Pushing", 0F));
                }
            }
        }

        public override void BeforeRender()
        {
            var rotation = _localSpinnerRotation;
            var rotationMatrix = Matrix.Identity;
            var spinnerRotation = Matrix.CreateRotationY(rotation);
            // Multiplying by the identity leaves modelMatrix equal to the Y rotation.
            Matrix.Multiply(ref rotationMatrix, ref spinnerRotation, out var modelMatrix);

            var zero = Vector3.Zero;
            Vector3.Transform(ref zero, ref spinnerRotation, out var meshOffset);

            // The 2D position is converted with ToXzy, then DepthOffset is added to both its Y and
            // Z components.
            var position = (Entity.Position + TempState.CurrentlyUpdatingBuildingOffset).ToXzy();
            position += new Vector3(0, Entity.DepthOffset, Entity.DepthOffset);
            position += meshOffset;
            position += _spinnerEntityData.MeshOffset;
            modelMatrix.Translation += position;

            // Relies on EntityInitialize having loaded _spinnerMesh; it is never checked for null
            // here.
            DeferredRenderer.DrawSpriteWithMeshAndMatrix(_spinnerEntityData.SpriteSheet, 0, _spinnerMesh!.Value, modelMatrix, Vector4.One, false);
        }

        public override void WorldLoad()
        {
            base.WorldLoad();

            // The audio event only exists after world load; Update and EntityUnload tolerate it
            // being null.
            _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/manual_mill_push"));
        }

        public override void EntityUnload()
        {
            _audioEvent?.Unload();
            _audioEvent = null;
            // If this client was still pushing at unload, a zero direction is sent so the push is
            // not left active.
            if (_localPushDir != 0)
            {
                EntityService.SendEntityControllerMessage(new EntitiesControllerMessage
                {
                    EntityId = Entity.Id,
                    Message = new ManualMillPlayerPushMessage
                    {
                        PushDirection = 0,
                        EntityId = GameState.LocalPlayer.EntityId,
                    },
                });
            }
        }
    }
}
