/*
 * Bundles a widescreen flag with maximum and recommended UI scales and recommended and minimum
 * camera scales.
 */
namespace Calratec.CandideUI.Helpers;

public struct DisplayData
{
    public bool IsWidescreen;
    public int UiScaleMax;
    public int UiScaleRecommended;
    public int CameraScaleRecommended;
    public int CameraScaleMinimum;
}
