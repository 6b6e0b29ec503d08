/*
 * Describes a decoration: the entity it spawns, an effect radius, optional citizen stat bonuses
 * and a building appeal value.
 */
using System;
using System.Collections.Generic;
using Shared.Models.Buildings;
using Shared.Models.Stats;

namespace Shared.Data.Decorations;

public class DecorationData
{
    public required string Id;

    public Guid SpawnedEntityGuid;
    
    public float Radius;
    
    public Dictionary<string, StatModificationData>? CitizenStatBonuses;
    
    public float BuildingAppeal;
}
