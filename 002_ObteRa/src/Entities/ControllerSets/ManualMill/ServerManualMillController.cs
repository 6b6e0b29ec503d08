/*
 * Runs a hand-turned mill. Pushing entities send messages with a direction, the directions are
 * summed, and each Update turns a spinner by that sum and, while an item is loaded, adds the
 * turned amount to Progress. Item flag, progress, push direction, rotation and progress scale are
 * written to the entity's parameters and sent to every client as one snapshot when the item flag,
 * the summed push or the progress is set. The static Shared helpers depend only on their
 * arguments. EntityInitialize must run before any push message, since it creates the pusher table.
 */
using DorleZa.Shared.Helpers;
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using ObteRa.ServerManagers;

namespace ObteRa.Entities.ControllerSets.ManualMill;

public class ServerManualMillController : AbstractController
{
    public const string ParameterBuildingIdName = "building_id";
    public const string ParameterProgressName = "progress";
    public const string ParameterHasItemName = "has_item";
    public const string ParameterSpinnerRotationName = "spinner_rotation";
    public const string ParameterPushDirection = "push_direction";
    public const string ParameterProgressScale = "progress_scale";
    /// <summary>
    /// Maps each pusher's id to the direction it last sent; an entry is never kept with 0.
    /// </summary>
    private Dictionary<Guid, int>
        _pushingEntities;
    private float _spinnerRotation;    // only should be updated when someone is pushing
    /// <summary>
    /// Holds the sum of all pusher directions, so two entities pushing the same way give 2 and
    /// opposite pushes cancel to 0.
    /// </summary>
    private int _pushDirection;      //-1, 0, 1], the direction of push (can be either or 0 for no push)
    private bool _hasItem; // should only be true when the mill has an item in it (serialize that)

    public float Progress; //[0, 1] progress on the current building (serialize that)
    public float ProgressScale; // push slower or faster, add & subtract from this (serialize that)
    /// <summary>
    /// Grows by dt while pushing with an item, and shrinks 15 times as fast when nobody pushes; it
    /// feeds SharedSpeedBoost.
    /// </summary>
    private float _speedUpTimer; // speed up at the beginning of a push, but not constantly
    public static class States
    {
        public const int Default = 0;
    }
    /// <summary>
    /// False before EntityInitialize creates the table, because a null count does not compare as
    /// greater than 0.
    /// </summary>
    public bool IsBeingUpdated => _pushingEntities?.Count > 0;
    public override void EntityInitialize()
    {
        _pushingEntities = new Dictionary<Guid, int>();
        ProgressScale = 1;  // default speed
        SetState(States.Default);
        UpdateHasItem();
    }

    private void UpdateHasItem()
    {
        // Because _hasItem starts false, this flips it to true, resets Progress and sends the full
        // snapshot; the lines below then send has_item once more.
        Building_SetHasItem(true);
        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(UpdateHasItem)))
        {
            ServerWarningHelper.Warning(
                $"ServerManualMillController - Can't find my entity in the server game state");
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
        // doesn't matter if it has an item or not

        // check the push direction, then do the movement things
        var dt = Entity.Fdt;

        if (_pushDirection != 0)
        {
            var previousRotation = _spinnerRotation;
            // With direction 1, dt 0.1 and a boost of 1, delta is 0.6; with an item it becomes
            // 0.12, adding 0.012 times ProgressScale to Progress, so about 84 such ticks take
            // Progress from 0 to 1.
            float delta = _pushDirection * 6 * dt * SharedSpeedBoost(_speedUpTimer);
            if (_hasItem)
            {
                delta /= 5; // slower when it has an item
            }
            _spinnerRotation += delta;

            if (_hasItem)
            {
                // Progress goes to the local parameters only; rotation and progress reach clients
                // in the next snapshot from UpdateIsBeingPushed, Building_SetHasItem or
                // Building_SetProgress.
                Progress += SharedCalculateProgress(previousRotation, _spinnerRotation) * ProgressScale;
                Parameters.Set(ParameterProgressName, Progress.ToString(CultureInfo.InvariantCulture));
                // The boost timer builds only while an item is being milled; spinning an empty
                // mill leaves it unchanged.
                _speedUpTimer += dt;
            }
        }
        else
        {
            _speedUpTimer = SharedSpeedBoostDecay(_speedUpTimer, dt);
        }
    }

    public void Building_SetHasItem(bool hasItem)
    {
        if (_hasItem == hasItem)
        {
            return;
        }
        
        _hasItem = hasItem;
        // The speed-up timer is not reset here, so an ongoing push keeps its boost.
        Progress = 0; // make sure we aren't making something, cause the item left
        
        // serialize this
        Parameters.Set(ParameterHasItemName, _hasItem);
        Parameters.Set(ParameterProgressName, Progress);
        Parameters.Set(ParameterPushDirection, _pushDirection);
        Parameters.Set(ParameterSpinnerRotationName, _spinnerRotation);
        Parameters.Set(ParameterProgressScale, ProgressScale);

        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(Building_SetHasItem)))
        {
            ServerWarningHelper.Warning(
                $"ServerManualMillController - Can't find my entity in the server game state");
            return;
        }
            
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterSpinnerRotationName, _spinnerRotation.ToString(CultureInfo.InvariantCulture)},
                {ParameterPushDirection, _pushDirection.ToString()},
                {ParameterHasItemName, _hasItem.ToString()},
                {ParameterProgressName, Progress.ToString(CultureInfo.InvariantCulture)},
                {ParameterProgressScale, ProgressScale.ToString(CultureInfo.InvariantCulture)},
            },
            SyncStrategy.Everyone());
    }

    public static float SharedCalculateProgress(float previousRotation, float newRotation)
    {
        // Takes the absolute change, so pushing either way advances progress equally; a 0.12 turn
        // gives 0.012.
        return MathF.Abs(previousRotation - newRotation) / 10;
    }

    public static float SharedSpeedBoost(float speedUpTimer)
    {
        // Rounding to one decimal place makes the boost change in steps of 0.1 rather than
        // smoothly.
        return MathF.Round(CandideMathHelper.InterpolateBetween(CandideMathHelper.From0To1Between(speedUpTimer, 0, 10), 0.5f, 1.5f), 1);
    }

    public static float SharedSpeedBoostDecay(float speedUpTimer, float dt)
    {
        // A timer of 3 with dt 0.1 drops to 1.5 and reaches 0 one tick later; it never goes below
        // 0.
        return MathF.Max(0f, speedUpTimer - dt * 15f);
    }

    private void UpdateIsBeingPushed(int pushDirection)
    {
        // An unchanged sum returns early, so no snapshot is sent when a pusher change leaves the
        // total the same.
        if (_pushDirection == pushDirection)
        {
            return;
        }
        
        _pushDirection = pushDirection;
        
        // serialize this
        Parameters.Set(ParameterHasItemName, _hasItem.ToString());
        Parameters.Set(ParameterProgressName, Progress.ToString(CultureInfo.InvariantCulture));
        Parameters.Set(ParameterPushDirection, _pushDirection.ToString());
        Parameters.Set(ParameterSpinnerRotationName, _spinnerRotation.ToString(CultureInfo.InvariantCulture));
        Parameters.Set(ParameterProgressScale, ProgressScale);

        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(UpdateIsBeingPushed)))
        {
            ServerWarningHelper.Warning(
                $"ServerManualMillController - Can't find my entity in the server game state");
            return;
        }
        
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterSpinnerRotationName, _spinnerRotation.ToString(CultureInfo.InvariantCulture)},
                {ParameterPushDirection, _pushDirection.ToString()},
                {ParameterHasItemName, _hasItem.ToString()},
                {ParameterProgressName, Progress.ToString(CultureInfo.InvariantCulture)},
                {ParameterProgressScale, ProgressScale.ToString(CultureInfo.InvariantCulture)},
            },
            SyncStrategy.Everyone());
    }

    private void SetState(int state)
    {
        this.State = state;
    }

    private void PushingEntitiesUpdated()
    {
        // For example, pushers at 1, 1 and -1 give a direction of 1.
        int direction = 0;
        foreach (var pusher in _pushingEntities)
        {
            direction += pusher.Value;
        }
        UpdateIsBeingPushed(direction);
    }
    public override void ReceiveEntityControllerMessage(object message)
    {
        if (message is ManualMillPlayerPushMessage pushMessage)
        {
            // A known pusher is removed by direction 0 or updated when its direction changes; an
            // unknown one is added only with a nonzero direction, so a stop from an entity that
            // was not pushing is ignored.
            if (_pushingEntities.ContainsKey(pushMessage.EntityId))
            {
                if (pushMessage.PushDirection == 0) // 0 direction means remove
                {
                    _pushingEntities.Remove(pushMessage.EntityId);
                    PushingEntitiesUpdated();
                    return;
                }
                
                // (PushDirection is guaranteed not 0 here)
                
                // if the entity is already a pusher, look at what the direction is and see if it's changed
                if (_pushingEntities[pushMessage.EntityId] != pushMessage.PushDirection)
                {
                    _pushingEntities[pushMessage.EntityId] = pushMessage.PushDirection;
                    PushingEntitiesUpdated();
                }
            }
            else if(pushMessage.PushDirection != 0)
            {
                _pushingEntities[pushMessage.EntityId] = pushMessage.PushDirection;
                PushingEntitiesUpdated();
            }
        }
    }

    public void Building_SetProgress(float progress)
    {
        // No local Parameters are written and no unchanged-value check is made; the full snapshot
        // goes out on every call.
        Progress = progress;
        if (!ServerGameState.TryGetServerEntity(Entity.Id, out var serverEntity, nameof(Building_SetProgress)))
        {
            ServerWarningHelper.Warning(
                $"ServerManualMillController - Can't find my entity in the server game state");
            return;
        }
        
        EntityServerManager.UpdateEntityParameters(serverEntity,
            new Dictionary<string, string>
            {
                {ParameterSpinnerRotationName, _spinnerRotation.ToString(CultureInfo.InvariantCulture)},
                {ParameterPushDirection, _pushDirection.ToString()},
                {ParameterHasItemName, _hasItem.ToString()},
                {ParameterProgressName, Progress.ToString(CultureInfo.InvariantCulture)},
                {ParameterProgressScale, ProgressScale.ToString(CultureInfo.InvariantCulture)},
            },
            SyncStrategy.Everyone());
    }
}
