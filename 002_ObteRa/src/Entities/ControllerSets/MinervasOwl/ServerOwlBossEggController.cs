/*
 * Runs a boss egg that breaks after five player hits and then spawns the boss at its own position
 * in the same world. On initialization it reads its boss location id and places that location's
 * icon at the egg's screen position. Damage from sources that are not players is left unchanged.
 */
using System;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.MinervasOwl
{
    public class ServerOwlBossEggController : AbstractController
    {
        public const int HitsRequiredToBreak = 5;
        
        public Guid LocationId;

        public override void EntityInitialize()
        {
            // Read from the "locationId" parameter; it is used for both the icon update and the
            // boss spawn.
            LocationId = Parameters.GetGuid("locationId");
            BossServerController.UpdateBossLocationIconLocation(LocationId, Entity.Position.ToScreenSpace());
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            var isPlayer = ServerManagers.PlayerServerManager.GetPlayerFromEntity(damageResult.SourceEntity) != null;
            if (!isPlayer)
            {
                return;
            }

            // Each player hit deals a fifth of MaxHealth plus 0.001. With MaxHealth 100, a hit
            // deals 20.001 and five hits total 100.005, which passes max health.
            damageResult.TotalDamageTaken = Entity.MaxHealth / HitsRequiredToBreak + 0.001f;
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            var worldId = Entity.GetEntityWorldId();
            var spawnPosition = Entity.Position;
            // The boss spawns at the egg's X and Y, at height 1008.
            spawnPosition.Z = 1008;
            BossServerManager.SpawnBoss(null, LocationId, spawnPosition, worldId);
            return default;
        }
    }
}
