/*
 * Client-side state for one player character: the character model, motion, controller, health,
 * time-offset values and keyed aura states.
 */
using System;
using System.Collections.Generic;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Player;

namespace Calratec.Multiplayer.Models;

public class ClientPlayerCharacter
{
    public required PlayerCharacterModel Character;
    public bool IsLocalPlayer;
    public Vector3 Velocity;
    public Vector3 Acceleration;
    public NetworkPlayerController Controller;
    public bool Dead;
    public float CurrentHealth;

    public Guid? LastKnownWorldId;
    
    public TimeSpan BaseTimeDifference;
    public TimeSpan DiffOfTimeDiff;

    /// <summary>
    /// Resolved on every access from GameState by the model's EntityId; yields the default value
    /// when no such entity is present.
    /// </summary>
    public EntityWrapper Entity => GameState.Entities.GetValueOrDefault(Character.EntityId);

    public List<(string key, AuraBaseState state)> DynamicEntityAuraList;
}
