/*
 * Component pairing current and base EntityStats with a float energy value.
 */
using DorleZa.Shared.Attributes;
using Shared.Models.Stats;

namespace Shared.Entity.Components;

[EntityComponent]
public struct StatsComponent
{
    public EntityStats Stats;
    public EntityStats BaseStats;
    public float Energy;
}
