using Shared.Entity;
using Shared.Entity.Base;
using Microsoft.Xna.Framework;
using Shared;
using ObteRa.Entities;
using ObteRa.SyncStrategies;
using System.Dynamic;
using ObteRa.ServerManagers;
namespace ObteRa.Entities.ControllerSets.DungeonEntrance;

/// <summary>
/// Once a second, opens the gate when the world being updated has no enemy or cart in it.
/// </summary>
public class ServerDungeonGateController : AbstractController
{
    public static class States
    {
        public const int Closed = 0;
        public const int Open = 1;
        public const int NoisyClosed = 2;
    }

    /// <summary>
    /// Starts at 1 s, so the first check happens one second after creation.
    /// </summary>
    private float _checkForEnemiesTimer = 1f;

    public override void EntityInitialize()
    {
        // -1 marks a gate that has never been given a state; it starts noisy-closed.
        if (State == -1)
        {
            State = States.NoisyClosed;
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        _checkForEnemiesTimer -= Entity.Fdt;
        if (_checkForEnemiesTimer <= 0)
        {
            _checkForEnemiesTimer = 1f;
            // check for enemies
            foreach (var worldEntity in ServerTempState.CurrentlyUpdatingWorldModel.Entities.Values)
            {
                if (worldEntity.EntityType == EntityType.Player)
                {
                    // Players do not hold the gate closed; any one enemy or cart ends the scan
                    // and leaves the state as it is until the next check.
                    continue;
                }
                if (worldEntity.EntityType == EntityType.Enemy)
                {
                    return; // there is an enemy in this world
                }
                if (worldEntity.EntityType == EntityType.Cart)
                {
                    return;
                }
            }

            // Nothing reopens or closes the gate here, so once open it stays open.
            State = States.Open; // turn off noisy if there is no enemy
        }
    }
}
