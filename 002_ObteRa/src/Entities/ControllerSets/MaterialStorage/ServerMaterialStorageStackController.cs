/*
 * Shows a stack of one resource that is visible and collidable only while the building's storage
 * holds some of it. On initialization the stack starts hidden with an amount of 0, provided a
 * resource id and a building are present. Update polls the building's main or output storage, as
 * chosen by the "type" parameter, every CheckTime seconds. It changes the entity only when the
 * stored amount differs from the last value seen.
 */
using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.Models;
using ObteRa.ServerManagers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Entities.ControllerSets.MaterialStorage
{
    [ControllerParameter("resource_id", "")]
    [ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
    public class ServerMaterialStorageStackController : AbstractController
    {
        /// <summary>
        /// Two seconds between storage polls.
        /// </summary>
        public static readonly float CheckTime = 2.0f; // Delay to check upon change.

        private string _resourceId;
        /// <summary>
        /// The last stored amount applied to the entity; it is never negative.
        /// </summary>
        private int _amountLeft;
        
        private IOStorageType _storageType;

        private float _checkTimer;
        
        
        /// <summary>
        /// An empty resource_id or a missing building returns before SetAmountLeft. In that case
        /// the entity's visibility and collision flag are left as they were.
        /// </summary>
        public override void EntityInitialize()
        {
            var resourceId = Parameters.GetStringNullIfEmpty("resource_id");
            _storageType = Parameters.GetEnum<IOStorageType>("type");

            if (resourceId == null)
            {
                return;
            }

            _resourceId = resourceId;

            if (ServerTempState.CurrentlyUpdatingBuilding == null)
            {
                ServerWarningHelper.Warning("ServerMaterialStoragePitController spawned without a building.");
                return;
            }
            
            SetAmountLeft(0);
        }
        
        /// <summary>
        /// Clamps the amount at 0: a value of -3 is stored as 0 and hides the stack. Any positive
        /// amount shows it and restores collision.
        /// </summary>
        private void SetAmountLeft(int newAmount)
        {
            _amountLeft = newAmount <= 0 ? 0 : newAmount;
            if (_amountLeft == 0)
            {
                Entity.Visible = false;
                Entity.MaskRef.RemoveFlag(Component.Collision);
            } 
            else if (_amountLeft > 0)
            {
                Entity.Visible = true;
                Entity.MaskRef.SetFlag(Component.Collision);
            }
        }

        /// <summary>
        /// The check uses &lt; 0, so starting from 0 the first update already polls. CheckTime is
        /// then added on top of the negative remainder.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            _checkTimer -= Entity.Fdt;
            if (_checkTimer < 0)
            {
                _checkTimer += CheckTime;
                if (ServerTempState.CurrentlyUpdatingBuilding == null)
                {
                    return;
                }

                
                Guid inventoryResourceStorageId;

                // A null storage id for the chosen type skips the poll; an unknown type throws.
                switch (_storageType)
                {
                    case IOStorageType.Storage:
                        if (ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.ResourceStorageId is null)
                        {
                            return;
                        }

                        inventoryResourceStorageId = ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.ResourceStorageId.Value;
                        break;
                    case IOStorageType.Output:
                        if (ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.OutputResourceStorageId is null)
                        {
                            return;
                        }

                        inventoryResourceStorageId = ServerTempState.CurrentlyUpdatingBuilding.InstanceModel.OutputResourceStorageId.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
                if (!ServerGameState.TryGetResourceStorage(inventoryResourceStorageId, out var inventoryResourceStorage))
                {
                    return;
                }

                var amountAtStorage = inventoryResourceStorage.GetResourceAmount(_resourceId);
                // A change from 0 to 5 makes the stack visible and collidable; a later change back
                // to 0 hides it again.
                if (amountAtStorage != _amountLeft)
                {
                    SetAmountLeft(amountAtStorage);
                }
            }
        }
    }
}
