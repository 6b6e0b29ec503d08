/*
 * Four wall materials, from Wood at zero to Marble at three.
 */
namespace Calratec.Entities.Controllers.Other;

public enum WallMaterial
{
    Wood,
    Stone,
    Concrete,
    Marble
}
