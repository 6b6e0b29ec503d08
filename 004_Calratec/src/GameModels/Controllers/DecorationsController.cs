/*
 * Holds decoration instances in GameState.Decorations, keyed by id, and relays removal and upgrade
 * notices to subscribers. A full sync rebuilds the table from the response, and a spawn with an id
 * that is already known is rejected with a warning. A synced removal first removes the entity
 * invisibly and drops the table entry, then raises DecorationRemoved with a null sender. Upgrades
 * only raise DecorationUpgraded.
 */
using Calratec.Data;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.MessageModels.Decorations;
using ObteRa.Models.Decorations;
using ObteRa.ServerServices;
using Shared.Entity;
using System;

namespace Calratec.GameModels.Controllers;

public static class DecorationsController
{
    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        GameState.Decorations.Clear();

        foreach (var decoration in msg.Decorations.Values)
        {
            GameState.Decorations.Add(decoration.Id, new Decoration(decoration));
        }
    }

    public static void DecorationSpawned(DecorationInstanceModel instanceModel)
    {
        if (GameState.Decorations.ContainsKey(instanceModel.Id))
        {
            WarningHelper.Warning($"{nameof(DecorationsController)} Decoration spawned with ID: {instanceModel.Id} but a decoration with that id already exists.");
            return;
        }
        GameState.Decorations[instanceModel.Id] = new Decoration(instanceModel);
    }

    /// <summary>
    /// Silent means no event is raised here, and the entity is removed with the Invisible remove
    /// type.
    /// </summary>
    public static void RemoveDecorationSilent(Guid decorationId)
    {
        EntityManager.SyncRemoveEntity(decorationId, new EntityRemoveInfo{RemoveType = EntityRemoveType.Invisible});
        GameState.Decorations.Remove(decorationId);
    }

    public static event EventHandler<DecorationUpgradedArgs> DecorationUpgraded;

    public static event EventHandler<DecorationRemovedArgs> DecorationRemoved;

    public static void SyncDecorationRemoved(DecorationRemovedArgs args)
    {
        RemoveDecorationSilent(args.DecorationId);
        DecorationRemoved?.Invoke(null, args);
    }

    public static void UpgradeDecoration(DecorationUpgradedArgs upgradeArgs)
    {
        DecorationUpgraded?.Invoke(null, upgradeArgs);
    }
}
