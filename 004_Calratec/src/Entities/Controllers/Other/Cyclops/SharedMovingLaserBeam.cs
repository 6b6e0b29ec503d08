using DorleZa.Shared.Helpers;
using ObteRa.Entities.Modules;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets.Cyclops;

/// <summary>
/// A beam whose aim point (CurrentPosition) moves toward its target at no more than MaxSpeed units
/// a second while ChaseTarget is set; the beam points from its source at the aim point and reaches
/// it. Unless the caller takes over MaxSpeed, the aim speeds up the longer it chases.
/// </summary>
public abstract class SharedMovingLaserBeam(SharedLaserBeam laserBeam)
{
    private const float StartSpeed = 40f;
    private const float Acceleration = 60f;
    private const float TopSpeed = 200f;

    private readonly SharedLaserBeam _laserBeam = laserBeam;

    public Guid? Target;
    public Vector3 StartPosition;
    public Vector3 CurrentPosition;
    public bool ChaseTarget;
    public float MaxSpeed = StartSpeed;
    public bool CustomControlOverMaxSpeed;

    public void Update(EntityWrapper source)
    {
        var dt = source.Fdt;
        if (ChaseTarget && source.System.GetEntityById(Target) is { } target)
        {
            if (!CustomControlOverMaxSpeed) MaxSpeed = Math.Min(MaxSpeed + Acceleration * dt, TopSpeed);
            var aim = new Vector3(target.Position2, target.FloorHeight);
            var toAim = aim - CurrentPosition;
            var step = MaxSpeed * dt;
            CurrentPosition = toAim.Length() <= step ? aim : CurrentPosition + toAim.NormalizeReturnSafe() * step;
        }
        else if (!CustomControlOverMaxSpeed)
        {
            MaxSpeed = StartSpeed;
        }

        var toCurrent = CurrentPosition - _laserBeam.Source;
        _laserBeam.Direction = toCurrent.NormalizeReturnSafe();
        _laserBeam.Length = toCurrent.Length();
        _laserBeam.Update(source);
    }
}
