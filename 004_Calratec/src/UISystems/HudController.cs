/*
 * Two HUD controller choices; None is zero and so the default.
 */
namespace Calratec.UISystems;

public enum HUDController
{
    None,
    ConstructionFurnitureModeManager,
}
