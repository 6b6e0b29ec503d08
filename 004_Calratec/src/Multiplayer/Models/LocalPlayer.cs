/*
 * Links the local player's numeric id with its ClientPlayerCharacter and aura list; EntityId falls
 * back to default(Guid) when no character is set, and Inventory reads through the character's
 * model.
 */
using System;
using System.Collections.Generic;
using Calratec.Scene;
using DorleZa.Shared.Serialization;
using ObteRa.EventBus;
using Shared.Aura;
using Shared.Entity;
using Shared.Models.Player;

namespace Calratec.Multiplayer.Models;

public class LocalPlayer
{
    public int Id;

    /// <summary>
    /// Gets the player's Entity-Id.
    /// </summary>
    public Guid EntityId => Character?.Character.EntityId ?? default;
    public CharacterInventoryModel Inventory => Character.Character.CharacterInventoryModel;
    public ClientPlayerCharacter Character;
    public List<AbstractAura<EntityWrapper>> Auras;
}
