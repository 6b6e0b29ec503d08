/*
 * Player sub-modes; None is declared last at value four, so a default value is Construction.
 */
namespace Calratec.PlayerMode;

public enum SubMode
{
    Construction,
    Logistics,
    Screenshot,
    
    Furniture,
    
    None
}
