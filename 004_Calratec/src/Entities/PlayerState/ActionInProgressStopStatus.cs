/*
 * Two stop reasons; Damaged is zero, so a default value is Damaged, not the member named Default.
 */
namespace Calratec.Entities.PlayerState;

public enum ActionInProgressStopStatus
{
    Damaged,
    Default
}
