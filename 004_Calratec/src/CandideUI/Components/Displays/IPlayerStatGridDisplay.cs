
namespace Calratec.CandideUI.Components.Displays;

public interface IPlayerStatGridDisplay
{
    void SetStats(EntityStats stats);
}
