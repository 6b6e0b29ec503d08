/*
 * Data to create a citizen slot tied to a building, with a new slot id, spawn point and job.
 */
using Microsoft.Xna.Framework;
using Shared.Models.Buildings;
using System;

namespace ObteRa.MessageModels.Citizens;

public class CreateCitizenSlotMessage
{
    public required Guid NewCitizenSlotId;
    /// <summary>
    /// This is nullable while JobId is a plain string, and both are required, so a sender must
    /// assign null outright here.
    /// </summary>
    public required Guid? NewJobId;
    public required Guid BuildingId;
    public required Vector3 SpawnPosition;
    public required SpawnLocation SpawnLocation;
    public required string JobId;
}
