/*
 * Shows one construction resource stored in a building as a stack sprite and lets the local player
 * carry off one unit. EntityInitialize binds the controller to the building being updated.
 * WorldLoad creates a storage getter that Update must then tick, and the getter's results reach
 * OnUpdate. Every new amount goes through SetAmountLeft, which sets visibility, the wind flag and
 * the frame. OnInteract spawns and lifts a container first, then asks the server to deplete the
 * storage, and removes the container again in the second callback.
 */
namespace Calratec.Entities.Controllers.Other;
using System.Text;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using Database;
using GameModels;
using GameModels.Controllers;
using GameModels.Models;
using GameModels.Services;
using GameModels.Systems;
using Graphics;
using Microsoft.Xna.Framework;
using Multiplayer;
using Shared;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Construction;
using Shared.Text;
using Toolkit.Getters;
using Calratec.Multiplayer;

[ControllerParameter("resource_id", "")]
[ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
public class MaterialStorageStackController : AbstractController, IResponseHandler<InternalResourceStorage>
{
    /// <summary>
    /// Set only by OnUpdate; while it is false, the tooltip and the interaction do nothing.
    /// </summary>
    public bool HasData { get; set; }
    
    private string _resourceId;
    private IOStorageType _storageType;
    private Guid _buildingId;
    private int _amountLeft;

    /// <summary>
    /// SetAmountLeft counts the leading entries that the amount reaches, stopping at the first one
    /// it falls below, and uses that count as the frame.
    /// </summary>
    private static readonly int[] Fibonacci = CandideMathHelper.GetFibonacci(8, 3);

    private InternalResourceStorageGetter _internalResourceStorageGetter;

    public override void EntityInitialize()
    {
        // In creator mode the controller stays unbound, with an empty building id that OnInteract
        // checks for; anywhere else a missing building is an error.
        if (TempState.CurrentlyUpdatingBuilding?.Model.Id is null)
        {
            if (Globals.CreatorMode)
            {
                return;
            }
            TempState.LogUpdatingWorldError("Material storage stack container initialize");
            throw new EntityInitializeException();
        }
        _resourceId = Parameters.GetStringNullIfEmpty("resource_id") ?? throw new EntityInitializeException();
        _storageType = Parameters.GetEnum("type", IOStorageType.Storage);
        _buildingId = (TempState.CurrentlyUpdatingBuilding ?? throw new EntityInitializeException()).Model.Id;
        // _amountLeft is already zero, so no build effect plays and the stack starts hidden until
        // data arrives.
        SetAmountLeft(0);
    }

    public override void WorldLoad()
    {
        base.WorldLoad();
        _internalResourceStorageGetter = new InternalResourceStorageGetter(this, _buildingId, _storageType, 3f);
    }

    #region Response Handling

    public void OnUpdate(InternalResourceStorage storage) //this is ran when server respons with new data
    {
        HasData = storage is not null;
        // A null storage or an absent resource counts as zero, which hides the stack.
        SetAmountLeft(storage?.Model.GetResourceAmount(_resourceId) ?? 0);
    }

    #endregion

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        _internalResourceStorageGetter.Update(gameTime);
    }

    public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        // Reads the getter's latest data, not _amountLeft.
        if (!HasData || !_internalResourceStorageGetter.TryGetRecent(out var recentData))
        {
            return (string.Empty, null);
        }

        ConstructionResourceDataModel resourceModel =
            ConstructionResourcesDataBase.GetConstructionResourceOrMissing(_resourceId);
        StringId resourceName = resourceModel.Name;

        // Example: amount 4 with maximum 10 gives "4/10 " plus the translated name; without a
        // maximum it gives "4 " plus the name.
        string amountAndMaximumString = (recentData.Model.GetMaximumAmount(_resourceId) is not null)
            ? $"{recentData.Model.GetResourceAmount(_resourceId)}/{recentData.Model.GetMaximumAmount(_resourceId)}"
            : $"{recentData.Model.GetResourceAmount(_resourceId)}";

        return (amountAndMaximumString + " " + resourceName.GetTranslation(), null);
    }

    public override void EntityUnload()
    {
        base.EntityUnload();
        Dispose();
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        base.OnRemove(entityRemoveInfo);
        Dispose();
    }

    private void SetAmountLeft(int newAmount)
    {
        // The build effect plays only when the amount rises. It appears at the building's tile
        // origin scaled to world units plus the entity offset, and only if the building's exterior
        // world is a child of the current world.
        if (_amountLeft < newAmount)
        {
            if (GameState.Buildings.TryGetValue(_buildingId, out var building)
                && GameState.Worlds.TryGetValue(building.Model.ExteriorWorldId, out var worldModel)
                && GameState.CurrentWorld.Id == worldModel.ParentWorldId)
            {
                ConstructionSitesSystem.ConstructionBuiltVfx((building.Model.TileBounds.Location.ToVector2() * SharedGlobals.TileSize).ToVector3Xy() + Entity.Position, 8f);
            }
        }
        // Negative amounts clamp to zero; an empty stack is hidden and ignores wind.
        if (newAmount <= 0)
        {
            _amountLeft = 0;
        }
        else
        {
            _amountLeft = newAmount;
        }

        if (_amountLeft == 0) 
        { 
            Entity.Visible = false;
            ComponentExtension.RemoveFlag(ref Entity.MaskRef, Component.AffectedByWind);
            return;
        }

        if (newAmount > 0)
        { 
            Entity.Visible = true;
            ComponentExtension.SetFlag(ref Entity.MaskRef, Component.AffectedByWind);

            // Example: if the first two entries are at or below the amount and the third is above
            // it, the frame is 2; an amount that reaches every entry gives the entry count.
            int frame = 0;
            foreach (var number in Fibonacci)
            {
                if (_amountLeft < number)
                {
                    break;
                }
                frame++;
            }

            Entity.Frame = frame;
        }
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Each guard below makes the interaction a no-op: no data, an unbound controller, an empty
        // stack, another player, or hands already full.
        if (!HasData)
        {
            return;
        }

        if (_buildingId == Guid.Empty)
        {
            return;
        }

        if (_amountLeft == 0)
        {
            return;
        }

        if (!PlayerHelper.IsLocalPlayer(otherEntity))
        {
            return;
        }

        if (Globals.Game.Player.CarriedEntity is not null)
        {
            return;
        }

        Guid? containerBaseId =
            ConstructionResourcesDataBase.GetConstructionResourceOrNull(_resourceId)?.DefaultBaseGuid;

        if (!containerBaseId.HasValue)
        {
            return;
        }

        // Chosen locally so the second callback can find the same entity again.
        Guid entityId = Guid.NewGuid();

        if (!GameState.TryGetBuilding(_buildingId, out var building))
        {
            return;
        }
        Vector3 position = building.Model.TileBounds.Location.ToVector3Xy() * SharedGlobals.TileSize + Entity.Position;

        EntityWrapper spawnedEntity = EntityController.SpawnEntityBase(containerBaseId.Value, position, entityId, GameState.CurrentWorld.Id,
            true, false);
        if (spawnedEntity is null)
        {
            return; 
        }

        if (!Globals.Game.PlayerController.TryEnterLiftingState(spawnedEntity))
        {
            // If lifting fails, the container is removed at once rather than left in the world.
            EntityController.ForgetEntity(spawnedEntity,
                new EntityRemoveInfo
                {
                    RemoveType = EntityRemoveType.NotFound
                });
            return;
        }

        // Asks for one unit; the first callback adopts the server's remaining count, which may
        // trigger the build effect if it rose.
        PlayerActionService.SendGetPlayerDepleteResourceStorageEndpointAndGrabLifting(entityId, _buildingId, _resourceId, 1,
            response =>
            {
                SetAmountLeft(response.StackCountRemaining);
            }, 
            () =>
            {
                if (!GameState.Entities.TryGetValue(entityId, out var entity))
                {
                    return;
                }
                
                EntityController.ForgetEntity(entity,
                    new EntityRemoveInfo
                    {
                        RemoveType = EntityRemoveType.NotFound
                    });
            });
    }

    private void Dispose()
    {
        _internalResourceStorageGetter?.Dispose();
    }
}
