/*
 * Keeps a building's has-item flag and progress value and sends each change into the entity's
 * parameters for every client. Initialization forces the flag to true and sends it;
 * Building_SetHasItem and Building_SetProgress are the entry points from outside, each looking up
 * the server-side entity before sending the values as strings.
 */
using DorleZa.Shared.Helpers;
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using System.Collections.Generic;
using System.Globalization;
using ObteRa.ServerManagers;

namespace ObteRa.Entities.ControllerSets.Dolium;

public class ServerDoliumController : AbstractController
{
    public const string ParameterBuildingIdName = "building_id";
    public const string ParameterProgressName = "progress";
    public const string ParameterHasItemName = "has_item";

    private bool _hasItem;
    private float _progress; // serialize this

    public static class States
    {
        public const int Default = 0;
    }
    
    public override void EntityInitialize()
    {
        SetState(States.Default);
        UpdateHasItem();
    }
    
    private void UpdateHasItem()
    {
        // The flag is set to true without a change check, only has_item is sent, and the local
        // Parameters are not written.
        _hasItem = true;
        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(UpdateHasItem)))
        {
            ServerWarningHelper.Warning(
                $"ServerDoliumController - Can't find my entity in the server game state");
            return;
        }
            
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterHasItemName, _hasItem.ToString()},
            },
            SyncStrategy.Everyone());
    }
    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
    }
    public override void Update(GameTime gameTime)
    {
    }

    /// <summary>
    /// Flipping the flag either way resets progress to 0; a call with the current value does
    /// nothing at all.
    /// </summary>
    public void Building_SetHasItem(bool hasItem) // WARNING if you don't make it so you can't double pick this up, you will lose your thing
    {
        if (_hasItem == hasItem)
        {
            // not changing - return
            return;
        }
        
        _hasItem = hasItem;
        _progress = 0;
        
        // serialize this
        Parameters.Set(ParameterHasItemName, _hasItem.ToString());
        // InvariantCulture keeps a period as the decimal point whatever the server's locale, so
        // 0.5 goes out as "0.5" and not "0,5".
        Parameters.Set(ParameterProgressName, _progress.ToString(CultureInfo.InvariantCulture));

        // If the entity is not found, the local fields and Parameters stay changed but nothing is
        // sent to clients.
        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(Building_SetHasItem)))
        {
            ServerWarningHelper.Warning(
                $"ServerDoliumController - Can't find my entity in the server game state");
            return;
        }
            
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterHasItemName, _hasItem.ToString()},
                {ParameterProgressName, _progress.ToString(CultureInfo.InvariantCulture)},
            },
            SyncStrategy.Everyone());
    }

    private void SetState(int state)
    {
        this.State = state;
    }

    /// <summary>
    /// Unlike Building_SetHasItem, this has no unchanged-value check and writes no local
    /// Parameters; it sends both values on every call and takes the given progress as is.
    /// </summary>
    public void Building_SetProgress(float progress)
    {
        _progress = progress;
        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(Building_SetProgress)))
        {
            ServerWarningHelper.Warning(
                $"ServerDoliumController - Can't find my entity in the server game state");
            return;
        }
        
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterHasItemName, _hasItem.ToString()},
                {ParameterProgressName, _progress.ToString(CultureInfo.InvariantCulture)},
            },
            SyncStrategy.Everyone());
    }
}
