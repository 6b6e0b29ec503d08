/*
 * Describes one kind of raid: its spawn table, size and scaling multipliers, and caps on the
 * losses it may inflict. The required members are set when the object is created.
 */
using System;
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.DataModels;

public class RaidData
{
    public required string Id;
    
    public required StringId NameKey;
    
    public required StringId NameIndefiniteFormKey;
    
    /// <summary>
    /// Starts as an empty dictionary, so readers get an empty map rather than null unless the field
    /// is reassigned.
    /// </summary>
    public Dictionary<Guid, float> EntityProgressWeights = new();

    public required string SpawnTableId;

    public required int Tier;

    public required float RaidSize;

    public required float RaidSizeVariance;

    public required float Weight;

    public bool IsNightRaidOnly;

    public required float PlayerScaling;

    public required float SpawnChanceMultiplier;
    
    public required float TimeBetweenSpawnsMultiplier;
    
    public required float EliteChance;
    
    public required float SpawnCapMultiplier;

    public required float LoyaltyGain;

    public required float MaxLoyaltyLoss;

    public required float MaxCitizenKillRatio;

    public required float MaxCitizenInjuryChance;

    public required float MaxResourcesLostRatio;

    public required int LoseItemsMoneyAmount;

    public required string[] PossibleInjuries;

    /// <summary>
    /// These two members are optional: BonusDropTableChance defaults to zero and DropTableId
    /// defaults to null when not set.
    /// </summary>
    public float BonusDropTableChance;
    
    public string? DropTableId;
}
