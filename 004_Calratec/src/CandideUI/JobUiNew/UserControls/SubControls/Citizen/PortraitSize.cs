/*
 * Five portrait sizes; Big is declared last with value four, after Huge at three.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;

public enum PortraitSize
{
    Small,
    Medium,
    Large,
    Huge,
    Big,
}
