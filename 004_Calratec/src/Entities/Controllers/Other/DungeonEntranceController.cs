/*
 * Watches the local player against one dungeon entrance: it sends a discover request once when the
 * player first comes close, and tries to enter the dungeon each time the player steps into the
 * entrance's bounding rectangle. EntityInitialize reads the location id and hidden flag, and skips
 * discovery when the game state shows the dungeon is no longer Undiscovered. Update runs the
 * proximity check, counts down the entry cooldown and drives the edge-triggered entry through
 * EnterDungeon.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Models;
using ObteRa.Models.Dungeons;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class DungeonEntranceController : AbstractController
{
    private Guid _locationId;
    private RectangleF _rectangle;
    /// <summary>
    /// Starts false, so a player who is already inside the rectangle when the entity loads cannot
    /// enter until they step out and back in.
    /// </summary>
    private bool _canEnter;
    private bool _hasSentDiscover;
    private bool _hidden;
    private float _enterTimer;

    public override void EntityInitialize()
    {
        _rectangle = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2);

        _locationId = Parameters.GetGuid("locationId");
        _hidden = Parameters.GetBool("hidden");
        if (_hidden)
        {
            // Negative inflation shrinks the trigger area, so a hidden entrance needs the player
            // closer to its middle.
            _rectangle.Inflate(-4, -4);
        }

        if (GameState.DungeonLocations.TryGetValue(_locationId, out var dungeon))
        {
            if (dungeon.State is not DungeonState.Undiscovered)
            {
                _hasSentDiscover = true;
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        var player = Globals.Game.Player;
        if (player.Removed)
        {
            return;
        }

        if (!_hasSentDiscover)
        {
            // Radii in world units: 48 for a hidden entrance, 224 otherwise.
            var discoverDistance = _hidden ? 3 * 16 : 14 * 16;
            var distance = Vector2.Distance(player.Position2, Entity.Position2);
            if (distance < discoverDistance)
            {
                // Set before the call, so discovery is attempted at most once per controller, even
                // when DiscoverDungeon skips the send.
                _hasSentDiscover = true;
                DiscoverDungeon();
            }
        }

        _enterTimer -= Entity.Fdt;
        
        // The player's height must also be within 16 of the entrance; standing above or below it
        // does not count.
        var playerIsInRectangle = _rectangle.Contains(player.Position2) && Math.Abs(player.PositionZ - Entity.PositionZ) < 16;
        if (playerIsInRectangle)
        {
            if (_canEnter)
            {
                _canEnter = false;
                EnterDungeon();
            }
        }
        else
        {
            _canEnter = true;
        }
    }

    private void DiscoverDungeon()
    {
        if (_locationId == Guid.Empty)
            return;
        
        if (GameState.DungeonLocations.TryGetValue(_locationId, out var dungeon))
        {
            if (dungeon.State is not DungeonState.Undiscovered)
                return;
        }

        // Reached when the location is missing from GameState.DungeonLocations as well as when it
        // is still Undiscovered.
        DungeonService.Send_DiscoverDungeonLocation(_locationId);
    }

    public void EnterDungeon()
    {
        if (_locationId == Guid.Empty)
            return;
        
        if (_enterTimer > 0)
            return;

        // Blocks further attempts until Update has counted down one unit of Entity.Fdt, including
        // calls from outside this class.
        _enterTimer = 1f;
        
        DungeonManager.TryEnterDungeon(_locationId);
    }
}
