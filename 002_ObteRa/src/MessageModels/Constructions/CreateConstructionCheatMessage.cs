/*
 * Creates a construction by id at a world position, optionally inside a town.
 */
using Microsoft.Xna.Framework;
using System;

namespace ObteRa.MessageModels.Constructions;

public class CreateConstructionCheatMessage
{
    public required string ConstructionId;
    public required Vector2 WorldPosition;
    public required Guid? TownId;
}
