/*
 * Requests to spawn entities by base id, with position, velocity, direction, world and string
 * parameters. Requests can be batched per world, and a separate message carries the spawned server
 * entity models.
 */
using System.Collections.Generic;
using ObteRa.Entities;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Entities;

public class RequestSpawnEntityMessage
{
    public Guid EntityBaseId;
    public Vector3 Position;
    public Vector3 Velocity;
    public float Direction;
    public Guid WorldId;
    public Dictionary<string, string> Parameters;
}

public class RequestSpawnEntitiesMessage
{
    public required RequestSpawnEntityMessage[] Messages;
    /// <summary>
    /// World id for the whole batch. Each entry in Messages also carries its own WorldId.
    /// </summary>
    public required Guid WorldId;
}

public class SpawnEntitiesMessage
{
    public required ServerEntityModel[] Entities;
}
