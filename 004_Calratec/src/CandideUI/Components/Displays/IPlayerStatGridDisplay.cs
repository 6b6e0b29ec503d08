/*
 * Contract for anything that accepts an EntityStats value through its one method, SetStats.
 */
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public interface IPlayerStatGridDisplay
{
    void SetStats(EntityStats stats);
}
