/*
 * A door entity that lets an interacting entity start an open action only once no enemy is near.
 * EntityInitialize reads the room id, location id, target door and unlocked flag from the entity's
 * parameters once, and OnInteract and EnterRoom work from those cached fields. The first time the
 * nearby scan finds no enemy, the door becomes unlocked and the flag is written back through
 * EntityManager so it is stored as a parameter. Later interactions skip the scan. The open
 * action's completion callback calls EnterRoom and makes sure the stored flag is true.
 */
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.ActionInProgress;

namespace Calratec.Entities.Controllers.DungeonDoors;

public class DungeonDoorController : AbstractController
{
    // CacheVariable
    private Guid _locationId;
    private RectangleF _rectangle;
    private Guid _nextRoomId;
    private string _targetDoor;

    private bool _unlocked;

    public override void EntityInitialize()
    {
        // Bounding box at the position the entity has when it initializes; it is computed once and
        // not refreshed.
        _rectangle = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2);
        _locationId = Parameters.GetGuid("locationId");
        _nextRoomId = Parameters.GetGuid("door-id");
        _targetDoor = Parameters.GetString("target-door-id");
        _unlocked = Parameters.GetBool("object-unlocked");
    }

    public override void Update(GameTime gameTime)
    {
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // defaultparams
        if (_nextRoomId == Guid.Empty) return;
        // An empty next-room id or an empty location id makes the whole interaction do nothing,
        // with no scan and no action.
        if (_locationId == Guid.Empty) return;

        // singleton
        var hitAreas = Array.Empty<ActionInProgressHitArea>();
        // Passed with 1f to the open action below as its duration argument.
        var timeToUnlock = 100f;
        if (!_unlocked)
        {
            // lock if enemies are nearby
            var hasEnemies = false;
            // Scans entities within 512 units of the door's 2D position and stops at the first
            // enemy it finds.
            foreach (var entity in Entity.System.GetEntitiesInCircleArea(Entity.Position2, 512))
            {
                // The player's base entity, entities without a faction component and entities
                // whose faction mask includes Player are not enemies.
                if (entity.BaseGuid == EntityIds.PlayerBaseEntityGuid) continue;
                if (!entity.MaskRef.HasFlag(Component.Faction)) continue;
                if (entity.FactionComponent.FactionMask.HasFlags(FactionMask.Player)) continue;
                // is enemy:
                hasEnemies = true;
                break;
            }

            // With no enemy in range, the door unlocks for good, because this block only runs
            // while the flag is still false.
            if (hasEnemies == false)
            {
                _unlocked = true;
                EntityManager.UpdateParameter(Entity.Id, "object-unlocked", _unlocked.ToString(), State);
            }
        }
        if (!_unlocked) return;
        // OpenObjectActionInProgress behaviour
        otherEntity.Controller.DoActionInProgress(new OpenObjectActionInProgress(hitAreas, otherEntity, this,
            ActionInProgressAnimation.Spell, new StandardOpenObjectActionInProgressController(
                () => {
                    EnterRoom();
                    // Rereads the stored parameter instead of the field, and writes true back only
                    // if the stored value is still false.
                    _unlocked = Parameters.GetBool("object-unlocked");
                    if (!_unlocked)
                        {
                            _unlocked = true;
                            EntityManager.UpdateParameter(Entity.Id, "object-unlocked", _unlocked.ToString(), State);
                        }
                }, null, Entity.Id), timeToUnlock, 1f));
    }
    public void EnterRoom()
    {
        if (_nextRoomId == Guid.Empty) return;
        if (_locationId == Guid.Empty) return;
    }
}
