/*
 * Shows a fluid pool in a material storage building, filled to a height that tracks one resource's
 * amount. It also shows a tooltip and fills empty buckets on interaction. The building ID and
 * offset are captured at initialisation. WorldLoad then starts a getter that feeds storage
 * snapshots to OnUpdate, which sets HasData and the clamped amount. Rendering, the tooltip and
 * interaction all read that state. Filling a bucket sets its content right away and asks the
 * server to deplete one unit; the reply sets the new amount, and failure empties the bucket again.
 */
using System;
using System.Text;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using Calratec.Toolkit.Getters;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using ObteRa.Models;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;
using Shared.Models.Interaction;
using Shared.Text;

namespace Calratec.Entities.Controllers.Other
{
    /// <summary>
    /// resource_id has no usable default: EntityInitialize throws when it is empty.
    /// </summary>
    [ControllerParameter("resource_id", "")]
    [ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
    public class MaterialStorageFluidContainerController : AbstractController, IResponseHandler<InternalResourceStorage>
    {
        private string _resourceId;
        private IOStorageType _storageType;
        /// <summary>
        /// One static 32×32 sheet shared by all pools; BeforeRender chooses the frame by resource
        /// ID.
        /// </summary>
        private static readonly SpriteSheet PoolSpriteSheet = Content.SpriteSheet("media/sprites/constructions/buildings/materialstorage/mud_concrete_planes", 32, 32);

        private Guid _buildingId;
        /// <summary>
        /// Captured at initialisation and added to the entity position when the pool plane is
        /// placed.
        /// </summary>
        private Microsoft.Xna.Framework.Vector3 _buildingOffset = Microsoft.Xna.Framework.Vector3.Zero;
        /// <summary>
        /// Never negative: SetAmountLeft clamps it at 0, and zero hides the pool and blocks bucket
        /// filling.
        /// </summary>
        private int _amountLeft;
        private InternalResourceStorageGetter? _internalResourceStorageGetter;
        /// <summary>
        /// In creator mode with no building, this returns early and leaves _buildingId empty, which
        /// makes OnInteract a no-op. Outside creator mode, a missing building is logged and
        /// initialisation throws.
        /// </summary>
        public override void EntityInitialize()
        {
            _resourceId = Parameters.GetStringNullIfEmpty("resource_id") ?? throw new EntityInitializeException();
            _storageType = Parameters.GetEnum("type", IOStorageType.Storage);

            var building = TempState.CurrentlyUpdatingBuilding;
            if (building?.Model.Id == null)
            {
                if (Globals.CreatorMode)
                {
                    return;
                }

                TempState.LogUpdatingWorldError("Material storage fluid container initialize");
                throw new EntityInitializeException();
            }

            _buildingId = TempState.CurrentlyUpdatingBuilding.Model.Id;
            _buildingOffset = TempState.CurrentlyUpdatingBuildingOffset;
            SetAmountLeft(0);
        }

        public override void WorldLoad()
        {
            base.WorldLoad();
            _internalResourceStorageGetter = new InternalResourceStorageGetter(this, _buildingId, _storageType, 3f);
        }

        public bool HasData { get; set; }

        /// <summary>
        /// Storage-getter callback: a null snapshot means no data, and the amount drops to 0.
        /// </summary>
        public void OnUpdate(InternalResourceStorage? storage)
        {
            HasData = storage != null;
            SetAmountLeft(storage == null ? 0 : storage.Model.GetResourceAmount(_resourceId));
        }

        public override (string text, Microsoft.Xna.Framework.Color? color) GetToolTip(StringBuilder tooltipBuilder)
        {
            if (!HasData || !_internalResourceStorageGetter.TryGetRecent(out var storage))
            {
                return ("", null);
            }

            StringId nameId = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(_resourceId).Name;
            int? maxAmount = storage.Model.GetMaximumAmount(_resourceId);

            // Gives "current/max" when the storage reports a maximum, and only the current amount
            // otherwise; the translated resource name is appended after a space.
            string amount = maxAmount.HasValue ? $"{storage.Model.GetResourceAmount(_resourceId)}/{storage.Model.GetMaximumAmount(_resourceId)}" : $"{storage.Model.GetResourceAmount(_resourceId)}";
            string tooltip = amount + " " + nameId.GetTranslation();

            return (tooltip, null);
        }

        public override void EntityUnload()
        {
            base.EntityUnload();
            // Unload and removal both release the storage getter.
            Dispose();
        }

        public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
        {
            base.OnRemove(entityRemoveInfo);
            Dispose();
        }

        private void Dispose()
        {
            _internalResourceStorageGetter?.Dispose();
        }

        /// <summary>
        /// Negative amounts from storage or a server reply are clamped to 0.
        /// </summary>
        private void SetAmountLeft(int newAmount)
        {
            _amountLeft = newAmount;

            if (newAmount <= 0)
            {
                _amountLeft = 0;
            }
        }

        public override void BeforeRender()
        {
            if (_amountLeft == 0)
            {
                return;
            }

            if (!HasData || !_internalResourceStorageGetter.TryGetRecent(out var storage))
            {
                return;
            }

            var entityPosition = Entity.Position;

            // Without a maximum there is no fill ratio, so nothing is drawn.
            int? nullableMaxAmount = storage.Model.GetMaximumAmount(_resourceId);
            if (nullableMaxAmount == null)
            {
                return;
            }

            // The surface rises from 6 to 14 units with the fill ratio. Example: 20 of 40 gives a
            // ratio of 0.5, so the height is 10.
            var height = MathHelper.Lerp(6, 14, (float)_amountLeft / nullableMaxAmount.Value);

            // Clay, concrete and ash map to frames 0 to 2; any other resource reuses frame 0.
            var frame = _resourceId switch
            {
                "resource:clay" => 0,
                "resource:concrete" => 1,
                "resource:ash" => 2,
                _ => 0,
            };

            // Rotating by π/2 about X lays the sprite flat, after scaling it to the sprite's size.
            var rotationMatrix = Matrix.CreateRotationX(MathHelper.PiOver2);
            var scaleMatrix = Matrix.CreateScale(PoolSpriteSheet.SpriteWidth, PoolSpriteSheet.SpriteHeight, PoolSpriteSheet.SpriteHeight);
            Matrix.Multiply(ref scaleMatrix, ref rotationMatrix, out var combineMatrix);
            // World Z plus the fill height becomes render Y, and world Y becomes render Z, shifted
            // back by half the sprite height.
            var translationMatrix = Matrix.CreateTranslation(_buildingOffset.X + entityPosition.X, _buildingOffset.Z + entityPosition.Z + height, _buildingOffset.Y + entityPosition.Y - PoolSpriteSheet.SpriteHeight / 2f);
            Matrix.Multiply(ref combineMatrix, ref translationMatrix, out var finalMatrix);

            DeferredRenderer.DrawSpriteWithMatrix(PoolSpriteSheet, frame, finalMatrix, Microsoft.Xna.Framework.Vector4.One, false, false);
        }

        public override Interaction? GetInteraction(EntityWrapper otherEntity)
        {
            // A bucket target is offered only when fluid remains and the player carries an empty
            // bucket.
            if (_amountLeft > 0)
            {
                var carriedEntity = otherEntity.CarriedEntity;
                if (carriedEntity?.Controller is BucketController bucketController && bucketController.Content == BucketEntityHelperShared.BucketContentType.Nothing)
                {
                    return new Interaction(InteractionType.BucketTarget, new BucketInteractionTarget
                    {
                        ResourceId = _resourceId,
                        ContentType = BucketEntityHelperShared.BucketContentType.Fluid,
                        InteractionEntity = Entity,
                    });
                }
            }

            return null;
        }

        public override void OnInteract(EntityWrapper otherEntity)
        {
            if (_buildingId == Guid.Empty)
            {
                return;
            }

            if (_amountLeft == 0)
            {
                return;
            }

            if (!HasData)
            {
                return;
            }

            if (!PlayerHelper.IsLocalPlayer(otherEntity))
            {
                return;
            }

            if (otherEntity.CarriedEntity?.Controller is not BucketController { Content: BucketEntityHelperShared.BucketContentType.Nothing } bucketController)
            {
                return;
            }

            // The bucket is filled locally before the server replies. The reply stores the new
            // amount, and the failure callback empties the bucket again.
            bucketController.SetContentType(BucketEntityHelperShared.BucketContentType.Fluid, _resourceId, 1);
            BuildingsService.SendGetBucketDepleteResourceStorageEndpoint(bucketController.Entity.Id, _buildingId, _resourceId, 1, response =>
            {
                SetAmountLeft(response.AmountLeft);
            }, () => bucketController.Empty());
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The getter needs this tick to refresh its snapshots.
            _internalResourceStorageGetter.Update(gameTime);
        }
    }
}
