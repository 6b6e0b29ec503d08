using System;
using Calratec.Database;
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// The furniture rules of FurnitureController for a controller that derives from another base:
/// inside a building players cannot decorate the entity cannot be targeted or damaged, elsewhere
/// it is a solid body, and a piece a player placed takes player hits only in furniture mode, where
/// each hit takes an equal share of its health.
/// </summary>
public struct BasicFurnitureBehaviour
{
    private EntityWrapper _entity;
    private bool _untargetable;
    private bool _placedByPlayer;

    public void Initialize(EntityWrapper entity, Parameters parameters)
    {
        _entity = entity;
        _untargetable = GameState.Worlds.TryGetValue(entity.System.WorldId, out var worldModel)
                        && worldModel.BuildingId is { } buildingId
                        && GameState.Buildings.TryGetValue(buildingId, out var building)
                        && BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId) is { IsPlayerDecoratable: false };

        if (_untargetable)
        {
            entity.MaskRef.RemoveFlag(Component.ClickInteract);
            entity.MaskRef.RemoveFlag(Component.HoverInteract);
            entity.MaskRef.RemoveFlag(Component.ShowingOutline);
        }
        else
        {
            // A piece with an owner character id counts as placed by a player.
            _placedByPlayer = !string.IsNullOrEmpty(parameters.GetString("owner_character_id", null));
            entity.MaskRef.SetFlag(Component.SolidStaticBody);
        }

        entity.MaskRef.SetFlag(Component.Occluding);
    }

    /// <summary>
    /// Cancels the hit on an untargetable piece, and a melee or ranged hit from a player (as
    /// isPlayer tells) on a player-placed piece outside furniture mode; in furniture mode such a
    /// hit shows no damage text and takes its share of the health.
    /// </summary>
    public void OnDamaged(DamageResult damageResult, Func<EntityWrapper, bool> isPlayer)
    {
        if (_untargetable)
        {
            damageResult.TotalDamageTaken = 0;
            damageResult.CountAsHit = false;
            return;
        }

        if (damageResult.DamageInfo.DamageSourceType is not (DamageSourceType.Melee or DamageSourceType.Ranged)
            || damageResult.SourceEntity is not { } source
            || !isPlayer(source))
        {
            return;
        }

        if (GameState.FurnitureMode)
        {
            damageResult.DamageInfo.ShowDamageText = false;
            // Just over an equal share, so the last required hit empties the health despite float
            // rounding.
            damageResult.TotalDamageTaken = _entity.MaxHealth / (_entity.RequiredFurnitureModeHits - 0.0001f);
        }
        else if (_placedByPlayer)
        {
            damageResult.TotalDamageTaken = 0;
            damageResult.CountAsHit = false;
        }
    }
}
