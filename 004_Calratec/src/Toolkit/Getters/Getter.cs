/*
 * Polls for a model on a timer: Getter<T>.Update accumulates elapsed seconds and calls Run once
 * the total exceeds GetInterval. Each subclass first looks for the model in GameState and
 * otherwise asks a network service for it, pushing the model, or null on failure, to the
 * IResponseHandler through OnUpdate. TryGetRecent only reads the copy held in GameState.
 * InternalResourceStorageGetter resolves a building's storage or output storage, shares a static
 * set of in-flight requests across instances and follows storage change events.
 * WildCitizenInstanceModelGetter fetches one wild citizen and, on Dispose, removes it only if it
 * added it itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Citizens.WildCitizens;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Models;
using ObteRa.Models.Citizen;
using Microsoft.Xna.Framework;
using GameState = Calratec.GameModels.GameState;

namespace Calratec.Toolkit.Getters;

public abstract class Getter<T>
{
    protected readonly IResponseHandler<T> ResponseHandler;
    protected float GetTimer;
    protected readonly float GetInterval;

    public abstract bool TryGetRecent([MaybeNullWhen(false)] out T model);
    public abstract void Dispose();

    protected abstract void Run();
    
    protected Getter(IResponseHandler<T> responseHandler, float getInterval)
    {
        ResponseHandler = responseHandler;
        GetInterval = getInterval;
        
        // Starting at GetInterval makes the first Update with non-zero elapsed time run
        // immediately.
        GetTimer = GetInterval;
    }

    public void Update(GameTime gameTime)
    {
        GetTimer += (float) gameTime.ElapsedGameTime.TotalSeconds;
        if (GetTimer > GetInterval)
        {
            // Resets to zero rather than subtracting, so time past the interval is dropped; with a
            // 1 s interval at 60 fps, Run fires about every 61 frames.
            GetTimer = 0f;
            Run();
        }
    }
}

public class InternalResourceStorageGetter : Getter<InternalResourceStorage>
{
    /// <summary>
    /// Storage ids with a request in flight, shared by every instance so two getters never request
    /// the same storage at once; entries are removed in both response callbacks.
    /// </summary>
    public static readonly HashSet<Guid> SentGetRequests = new();

    private readonly Guid _buildingId;
    private readonly IOStorageType _type;
    
    /// <summary>
    /// Non-null only while a request is pending; ClearResponseHandler removes and nulls it.
    /// </summary>
    private Multiplayer.Network.GetResponseHandler? _getResponseHandler;

    /// <summary>
    /// Set once the storage is present in GameState, and cleared when it disappears so the next Run
    /// resolves it again.
    /// </summary>
    public Guid? ResourceStorageId;

    public InternalResourceStorageGetter(IResponseHandler<InternalResourceStorage> responseHandler,
        Guid buildingId, IOStorageType type, float getInterval) : base(responseHandler, getInterval)
    {
        _buildingId = buildingId;
        _type = type;
        
        // Dispose removes this handler, so Dispose must be called when the getter is no longer
        // used.
        InternalResourceStorageController.StorageChanged += InternalResourceStorageControllerOnStorageChanged;
    }

    public override void Dispose()
    {
        if (ResourceStorageId != null)
        {
            InternalResourceStorageManager.StopListeningOnServerInternalResourceStorage(ResourceStorageId.Value);
        }

        InternalResourceStorageController.StorageChanged -= InternalResourceStorageControllerOnStorageChanged;

        if (_getResponseHandler != null)
        {
            // A still-pending request is reported to its own error callback as failed before it is
            // removed.
            _getResponseHandler.OnError?.Invoke((byte)MessageError.UnspecifiedException);
            ClearResponseHandler();
        }

        ResponseHandler.HasData = false;
    }

    public override bool TryGetRecent([MaybeNullWhen(false)] out InternalResourceStorage storage)
    {
        // Reads only GameState; a handler that claims HasData while nothing is found there gets a
        // warning.
        if (ResourceStorageId.HasValue &&
            GameState.ActiveInternalResourceStorages.TryGetValue(ResourceStorageId.Value, out storage))
        {
            return true;
        }

        if (ResponseHandler.HasData)
        {
            WarningHelper.Warning($"{nameof(InternalResourceStorageGetter)}: ResponseHandler of type {ResponseHandler.GetType()} thinks they have data but we clearly don't. Fix this at the calling member.");
        }
        
        storage = null;
        return false;
    }

    protected override void Run()
    {
        // If the getter runs but the response handler has not been cleared, then the game has not yet received a response for the previous request or the last request failed.
        if (_getResponseHandler != null)
        {
            _getResponseHandler.OnError?.Invoke((byte)MessageError.UnspecifiedException);
            ClearResponseHandler();
        }

        if (ResourceStorageId != null)
        {
            // Once tracked and still present, nothing needs fetching, because the StorageChanged
            // handler delivers updates.
            if (GameState.ActiveInternalResourceStorages.TryGetValue(ResourceStorageId.Value, out _))
            {
                return;
            }
            else
            {
                ResourceStorageId = null;
            }
        }
        
        if (!GameState.TryGetBuilding(_buildingId, out var building))
        {
            WarningHelper.Warning($"{nameof(InternalResourceStorageGetter)}: Can't find building in game state");
            ResponseHandler.OnUpdate(null);
            return;
        }

        Guid resourceStorageId;
        // _type selects the building's storage or output id; any other value throws.
        switch (_type)
        {
            case IOStorageType.Storage:
                if (building.Model.ResourceStorageId == null)
                {
                    WarningHelper.Warning($"{nameof(InternalResourceStorageGetter)}: The given building does not have an internal resource storage ID");
                    ResponseHandler.OnUpdate(null);
                    return;
                }

                resourceStorageId = building.Model.ResourceStorageId.Value;
                break;
            case IOStorageType.Output:
                if (building.Model.OutputResourceStorageId == null)
                {
                    WarningHelper.Warning($"{nameof(InternalResourceStorageGetter)}: The given building does not have an output resource storage ID");
                    ResponseHandler.OnUpdate(null);
                    return;
                }

                resourceStorageId = building.Model.OutputResourceStorageId.Value;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Already in GameState, for example fetched by another getter: adopt it, register as a
        // listener and push it at once without a request.
        if (GameState.ActiveInternalResourceStorages.TryGetValue(resourceStorageId, out var storage))
        {
            ResourceStorageId = resourceStorageId;
            InternalResourceStorageController.IncrementListenerAmount(ResourceStorageId.Value);
            ResponseHandler.OnUpdate(storage);
            return;
        }

        if (!SentGetRequests.Add(resourceStorageId))
        {
            // Another getter already asked for this storage, so the timer is set to retry about
            // 0.25 s later instead of after a full interval; with an interval of 2 s the timer
            // becomes 1.75.
            GetTimer = GetInterval - 0.25f;
            return;
        }

        _getResponseHandler = BuildingsService.GetAndListenOnInternalResourceStorageForBuilding(new GetInternalResourceStorageForBuildingMessage()
        {
            BuildingId = _buildingId,
            Type = _type
        }, response =>
        {
            // The response is registered in GameState first and then read back, so the handler
            // receives the same instance TryGetRecent will return.
            InternalResourceStorageController.RegisterOrUpdateActiveStorage(response.Model, response.BuildingId);
            
            SentGetRequests.Remove(resourceStorageId);
            if (!GameState.ActiveInternalResourceStorages.TryGetValue(response.Model.Id, out var newStorage))
            {
                WarningHelper.Warning($"{nameof(InternalResourceStorageGetter)}: We received the response but there was an error in updating the game state.");
                ResponseHandler.OnUpdate(null);
                return;
            }

            ResourceStorageId = response.Model.Id;
            ResponseHandler.OnUpdate(newStorage);
            ClearResponseHandler();
        }, b =>
        {
            // On failure, the id is released so a later Run can request it again, and the handler
            // gets null.
            SentGetRequests.Remove(resourceStorageId);
            ResponseHandler.OnUpdate(null);
            ClearResponseHandler();
        }, GetInterval);
    }
    
    private void ClearResponseHandler()
    {
        _getResponseHandler?.Remove();
        _getResponseHandler = null;
    }
    
    private void InternalResourceStorageControllerOnStorageChanged(GameStateActiveInternalResourceStorageChangedArgs args)
    {
        if (ResourceStorageId == null)
        {
            return;
        }

        if (args.Id != ResourceStorageId.Value)
        {
            return;
        }
        
        // A null storage means it was removed; clearing the id makes the next Run resolve it
        // again, and null is still forwarded.
        if (args.Storage == null)
        {
            ResourceStorageId = null;
        }

        ResponseHandler.OnUpdate(args.Storage);
    }
}

public class WildCitizenInstanceModelGetter : Getter<WildCitizenInstanceModel>
{
    private readonly Guid _targetWildCitizenId;
    private Guid? _wildCitizenId;
    /// <summary>
    /// True only when this getter added the citizen from a response; Dispose removes the citizen
    /// only in that case, never one found already nearby.
    /// </summary>
    private bool _addedWildCitizen;
    
    private Multiplayer.Network.GetResponseHandler? _getResponseHandler;
    
    public WildCitizenInstanceModelGetter(IResponseHandler<WildCitizenInstanceModel> responseHandler, Guid targetWildCitizenId, float getInterval) : base(responseHandler, getInterval)
    {
        _targetWildCitizenId = targetWildCitizenId;
    }

    public override void Dispose()
    {
        if (_wildCitizenId != null && _addedWildCitizen)
        {
            WildCitizensController.SynchRemoveWildCitizen(new RemoveWildCitizenMessage()
            {
                WildCitizenId = _wildCitizenId.Value
            });
        }
        _getResponseHandler?.Remove();
    }

    public override bool TryGetRecent([MaybeNullWhen(false)] out WildCitizenInstanceModel citizen)
    {
        if (_wildCitizenId.HasValue &&
            GameState.NearbyWildCitizens.TryGetValue(_wildCitizenId.Value, out citizen))
        {
            return true;
        }

        if (ResponseHandler.HasData)
        {
            WarningHelper.Warning($"{nameof(WildCitizenInstanceModelGetter)}: ResponseHandler of type {ResponseHandler.GetType()} thinks they have data but we clearly don't. Fix this at the calling member.");
        }
        
        citizen = null;
        return false;
    }

    protected override void Run()
    {
        // Each Run discards any pending request before deciding whether a new one is needed.
        _getResponseHandler?.Remove();
        
        if (_wildCitizenId != null)
        {
            if (GameState.NearbyWildCitizens.TryGetValue(_wildCitizenId.Value, out _))
            {
                return;
            }
            else
            {
                _wildCitizenId = null;
            }
        }

        // The citizen is already nearby, so it is adopted without taking ownership of it.
        if (GameState.NearbyWildCitizens.TryGetValue(_targetWildCitizenId, out var citizen))
        {
            _wildCitizenId = citizen.CitizenId;
            _addedWildCitizen = false;
            ResponseHandler.OnUpdate(citizen);
            return;
        }

        _getResponseHandler = WildCitizensService.GetWildCitizen(new GetWildCitizenRequest()
        {
            WildCitizenId = _targetWildCitizenId
        }, response =>
        {
            // The citizen is added to GameState and then read back, so the handler receives the
            // instance TryGetRecent will return.
            WildCitizensController.AddWildCitizen(response.WildCitizen);
            if (!GameState.NearbyWildCitizens.TryGetValue(response.WildCitizen.CitizenId, out var newWildCitizen))
            {
                WarningHelper.Warning($"{nameof(WildCitizenInstanceModelGetter)}: We received the response but there was an error in updating the game state.");
                ResponseHandler.OnUpdate(null);
                return;
            }

            _wildCitizenId = response.WildCitizen.CitizenId;
            _addedWildCitizen = true;
            ResponseHandler.OnUpdate(newWildCitizen);
        }, b =>
        {
            ResponseHandler.OnUpdate(null);
        }, GetInterval);
    }
}
