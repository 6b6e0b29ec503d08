/*
 * Passes a LaserBeam to the shared moving-beam base and keeps it exposed as a public readonly
 * field.
 */
using Calratec.Entities.Controllers.Legacy;
using ObteRa.Entities.ControllerSets.Cyclops;

namespace Calratec.Entities.Controllers.Other.Cyclops;

public class MovingLaserBeam(LaserBeam laserBeam) : SharedMovingLaserBeam(laserBeam)
{
    public readonly LaserBeam LaserBeam = laserBeam;
}
