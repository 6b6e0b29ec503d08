/*
 * Drives a laser-emitting entity from its controller parameters. EntityInitialize reads those
 * parameters into fields and builds either one LaserBeam or four. Each Update first checks
 * IsActive, then ShouldFire, which steps a pulse cycle on Timer. The sound starts or stops on the
 * edge between firing and not firing. Update then rotates the entity if asked and moves every
 * beam's source and direction before updating it. BeforeRender draws the beams only when Update
 * fired at the same game time. Messages switch the laser on or off and adjust the beams.
 */
using Calratec.Sound;
using ObteRa.Entities.Controllers;
using Steamworks;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Serialization.TypeHandlers;

namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter("start_time", 0.0f)]
[ControllerParameter("parameter", "crystals")]
[ControllerParameter("parameter_value", 1)]

[ControllerParameter("always_active", true)]

[ControllerParameter("pulsing", false)]
[ControllerParameter("pulse_time_on", 0f)]
[ControllerParameter("pulse_time_off", 0f)]
[ControllerParameter("pulse_start_on", false)]

[ControllerParameter("rotating", false)]
[ControllerParameter("seconds_per_rotation", 30f)]

[ControllerParameter("spawn_trail", false)]
[ControllerParameter("laser_length", 320f)]
[ControllerParameter("light_strength", 3)]
[ControllerParameter("laser_damage", 10)]
[ControllerParameter("four_beams",false)]
[ControllerParameter("apply_knockback", true)]

[ControllerParameter("height_offset", 8)] // Source height offset from entity position
[ControllerParameter("forward_offset", 10)] // Source forward offset along current direction

[ControllerParameter(typeof(Vector3), "light_color")]
[ControllerParameter(typeof(Vector3), "laser_color")]
public class LaserController : AbstractController
{
    /// <summary>
    /// When true, IsActive ignores _isActive, so TurnOn and TurnOff messages change nothing
    /// visible.
    /// </summary>
    public bool AlwaysActive = true;
    /// <summary>
    /// Lets Update play or stop the audio only on the edge between firing and not firing.
    /// </summary>
    public bool FiredLastFrame;
    /// <summary>
    /// Holds the total game time of the last firing Update, or 0 otherwise. BeforeRender compares
    /// it exactly with the current time to decide whether to draw beams.
    /// </summary>
    public float FiringTimestamp;
    bool _isActive;

    public float PulseTimeOn = 1.0f;
    public float PulseTimeOff = 1.0f;

    [Unmanaged]
    Calratec.Sound.AudioEvent.AudioEvent? _laserAudioEvent;

    private string _parameter;
    private int? _parameterValue = null;

    /// <summary>
    /// Radians per second, recomputed in EntityInitialize from seconds_per_rotation.
    /// </summary>
    public float RotationSpeed = 0.2f;

    /// <summary>
    /// Filled with one or four beams in EntityInitialize, which clears it first so another
    /// initialize replaces the old beams rather than adding to them.
    /// </summary>
    public readonly List<LaserBeam> Beams = new();

    public bool Pulsing = false;
    public bool PulseOn = false;

    public bool Rotating = false;

    /// <summary>
    /// Both offsets place each beam's source: _heightOffset raises it on z, and _forwardOffset
    /// moves it along the beam's direction.
    /// </summary>
    private float _heightOffset;
    private float _forwardOffset;

    public override void EntityInitialize()
    {
        // Timer starts at start_time, so lasers with different values sit at different points of
        // the pulse cycle that ShouldFire runs on it.
        Timer = Parameters.GetFloat("start_time", 0f);
        _parameter = Parameters.GetString("parameter", "crystals");
        _parameterValue = Parameters.GetInt("parameter_value", 1);
        AlwaysActive = Parameters.GetBool("always_active", true);
        _isActive = AlwaysActive;
        Pulsing = Parameters.GetBool("pulsing");
        PulseTimeOn = Parameters.GetFloat("pulse_time_on", 1f);
        PulseTimeOff = Parameters.GetFloat("pulse_time_off", 1f);
        PulseOn = Parameters.GetBool("pulse_start_on");
        Rotating = Parameters.GetBool("rotating", false);
        // Example: with the default 30 seconds, 2π / 30 ≈ 0.209 radians per second.
        RotationSpeed = (MathF.PI * 2) 
                        / Parameters.GetFloat("seconds_per_rotation", 30f);
        var spawnTrail = Parameters.GetBool("spawn_trail", false);
        var length = Parameters.GetFloat("laser_length", 320f);
        var lightStrength = Parameters.GetFloat("light_strength", 3f);
        var laserDamage = Parameters.GetFloat("laser_damage", 10f);
        _heightOffset = Parameters.GetFloat("height_offset", 8f);
        _forwardOffset = Parameters.GetFloat("forward_offset", 10f);
        var applyKnockback = Parameters.GetBool("apply_knockback", true);
        var fourBeams = Parameters.GetBool("four_beams", false);

        var lightColor = Parameters.GetVector3("light_color", new Vector3(1, 0, 0));
        var laserColor = Parameters.GetVector3("laser_color", new Vector3(50f, 10f, 5f));

        Beams.Clear();
        // The four beams are built the same way except for StopPosition, which uses Direction + 0,
        // +1, +2 and +3. Update later gives beam i the direction Entity.Direction + i, in the same
        // order.
        if (fourBeams)
        {
            Beams.Add(new LaserBeam()
            {
                Source = Entity.Position,
                Direction = Entity.Direction.DirectionToVector3(),
                Length = length,
                LeaveTrail = spawnTrail,
                ShootSparks = true,
                ApplyKnockback = applyKnockback,
                LightStrength = lightStrength,
                LightColor = lightColor,
                BeamColor = laserColor,
                EffectTime = Globals.ParticleRandom.NextFloat(0, 10000),
                StopPosition = Entity.Position + (Entity.Direction + 0f).DirectionToVector3() * 24
            });
            Beams.Add(new LaserBeam()
            {
                Source = Entity.Position,
                Direction = Entity.Direction.DirectionToVector3(),
                Length = length,
                LeaveTrail = spawnTrail,
                ShootSparks = true,
                ApplyKnockback = applyKnockback,
                LightStrength = lightStrength,
                LightColor = lightColor,
                BeamColor = laserColor,
                EffectTime = Globals.ParticleRandom.NextFloat(0, 10000),
                StopPosition = Entity.Position + (Entity.Direction + 1f).DirectionToVector3() * 24,
            });
            Beams.Add(new LaserBeam()
            {
                Source = Entity.Position,
                Direction = Entity.Direction.DirectionToVector3(),
                Length = length,
                LeaveTrail = spawnTrail,
                ShootSparks = true,
                ApplyKnockback = applyKnockback,
                LightStrength = lightStrength,
                LightColor = lightColor,
                BeamColor = laserColor,
                EffectTime = Globals.ParticleRandom.NextFloat(0, 10000),
                StopPosition = Entity.Position + (Entity.Direction + 2f).DirectionToVector3() * 24,
            });
            Beams.Add(new LaserBeam()
            {
                Source = Entity.Position,
                Direction = Entity.Direction.DirectionToVector3(),
                Length = length,
                LeaveTrail = spawnTrail,
                ShootSparks = true,
                ApplyKnockback = applyKnockback,
                LightStrength = lightStrength,
                LightColor = lightColor,
                BeamColor = laserColor,
                EffectTime = Globals.ParticleRandom.NextFloat(0, 10000),
                StopPosition = Entity.Position + (Entity.Direction + 3f).DirectionToVector3() * 24,
            });
        }
        else
        {
            // Each beam gets a random EffectTime between 0 and 10000 from Globals.ParticleRandom,
            // so beams start at different effect times; Update then advances it by Entity.Fdt.
            // StopPosition lies 24 units along the facing.
            Beams.Add(new LaserBeam()
            {
                Source = Entity.Position,
                Direction = Entity.Direction.DirectionToVector3(),
                Length = length,
                LeaveTrail = spawnTrail,
                ShootSparks = true,
                ApplyKnockback = applyKnockback,
                LightStrength = lightStrength,
                LightColor = lightColor,
                BeamColor = laserColor,
                EffectTime = Globals.ParticleRandom.NextFloat(0, 10000),
                StopPosition = Entity.Position + (Entity.Direction).DirectionToVector3() * 24
            });
        }
    }

    /// <summary>
    /// always_active wins over messages; otherwise the last TurnOn or TurnOff decides.
    /// </summary>
    public bool IsActive()
    {
        if (AlwaysActive)
            return true;
        return _isActive;
    }

    public bool ShouldFire()
    {
        if (Pulsing)
        {
            // A pulse phase ends once Timer passes its duration. Subtracting that duration instead
            // of zeroing keeps the leftover: with PulseOn true, PulseTimeOn 1 and Timer 1.05,
            // Timer becomes 0.05 and the pulse switches off. Only one switch happens per call,
            // even if Timer exceeds both durations.
            if (PulseOn && Timer > PulseTimeOn || !PulseOn && Timer > PulseTimeOff)
            {
                Timer -= PulseOn ? PulseTimeOn : PulseTimeOff;
                PulseOn = !PulseOn;
            }
            return PulseOn;
        }
        // Without pulsing, the laser fires on every active frame.
        return true;
    }

    public override void EntityUnload()
    {
        _laserAudioEvent?.Unload();
        _laserAudioEvent = null;
    }

    public override void WorldLoad()
    {
        // Unloads any event left from an earlier WorldLoad before creating the new one, so the old
        // one isn't left loaded.
        _laserAudioEvent?.Unload();
        _laserAudioEvent = AudioEventFactory.CreateAudioEvent(new("event:/environment/ancient_temple/Lazer"), false);
        // Starts the sound at once if the laser is already active; otherwise Update plays it on
        // the first firing frame.
        if (IsActive())
            _laserAudioEvent.Play();
    }

    bool _alignWithEntity = false;

    public override void Update(GameTime gameTime)
    {
        // Turned on or off by the SetAlignWithEntity message.
        if (_alignWithEntity)
        {
            foreach (var beam in Beams)
            {
                beam.Direction = Entity.Direction.DirectionToVector3();
            }
        }

        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
        // Audio position and update run before the active checks, so they happen on every frame.
        _laserAudioEvent?.SetPosition(Entity.Position);
        _laserAudioEvent?.Update(dt);
        // Inactive frames stop the sound if it was firing and reset the firing state. Timer is
        // left untouched, so the pulse cycle resumes where it paused.
        if (!IsActive())
        {
            if (FiredLastFrame)
            {
                _laserAudioEvent?.Stop(true);
            }
            FiredLastFrame = false;
            FiringTimestamp = 0;
            return;
        }

        // Timer advances only while active, and before ShouldFire, so a phase switch includes this
        // frame's time.
        Timer += dt;

        if (!ShouldFire())
        {
            if (FiredLastFrame)
            {
                _laserAudioEvent?.Stop(true);
            }
            FiredLastFrame = false;
            FiringTimestamp = 0;
            return;
        }
        
        // Plays only on the first firing frame, so continuous firing doesn't restart the event.
        if (!FiredLastFrame)
        {
            _laserAudioEvent?.Play();
        }
        FiredLastFrame = true;
        FiringTimestamp = (float) Globals.GameTime.TotalGameTime.TotalSeconds;
        
        if (Rotating)
        {
            // Multiplying by 2 / π turns radians into direction units in which π/2 counts as one,
            // so a full turn of 2π is 4 units. With 30 seconds per rotation, Direction falls by 4
            // / 30 ≈ 0.133 per second.
            Entity.Direction -= dt * RotationSpeed * 2f / MathF.PI;
        }

        var counter = 0;
        foreach (var beam in Beams)
        {
            // Beam i is offset by i direction units from the entity's facing.
            var dir = Entity.Direction + counter;
            counter++;
            beam.Direction = dir.DirectionToVector3();
            // With the default offsets of 8 and 10, the source sits 8 above the entity on z and 10
            // along the beam direction. It is recomputed on every firing frame, so the source
            // follows the entity's movement and rotation.
            beam.Source = Entity.Position + new Vector3(0, 0, _heightOffset) + beam.Direction * _forwardOffset;
            beam.EffectTime += Entity.Fdt;
            beam.Update(Entity);
        }
    }

    public override void BeforeRender()
    {
        // The mesh is turned about Y on every render, whether or not the laser fired.
        Entity.MeshTransformMatrix = Matrix.CreateRotationY(MathF.PI / 2 - Entity.Direction.DirectionToAngle());

        if (IsActive())
        {
            // Exact float match with the time Update stored. On frames where Update returned
            // early, FiringTimestamp is 0, so beams are drawn only after a firing Update at the
            // same game time.
            if (FiringTimestamp == (float)Globals.GameTime.TotalGameTime.TotalSeconds)
            {
                foreach (var beam in Beams)
                {
                    beam.BeforeRender();
                }
            }
            
        }
    }

    public override AbstractController? Clone(EntityWrapper entity)
    {
        // Copies this controller through a GenericTypeHandler built for the LaserController type
        // on each call.
        return (LaserController)new GenericTypeHandler(Globals.Reflection, typeof(LaserController)).Clone(Globals.Reflection, this);
    }

    public override void ReceiveEntityControllerMessage(object roughMessage)
    {
        // Messages of any other type are ignored.
        if (roughMessage is not LaserMessage message)
            return;

        switch (message.Type)
        {
            case LaserMessageType.TurnOn:
                _isActive = true;
                break;
            case LaserMessageType.TurnOff:
                _isActive = false;
                break;
            case LaserMessageType.SetLengthInt:
                foreach (var beam in Beams)
                {
                    beam.Length = message.Float;
                }
                break;
            case LaserMessageType.SetLengthDirectionFloat:
                var direction = message.Float.DirectionToVector3();
                foreach (var beam in Beams)
                {
                    beam.Direction = direction;
                }
                break;
            // Turns on the step at the start of Update that copies the entity's facing into each
            // beam.
            case LaserMessageType.SetAlignWithEntity:
                this._alignWithEntity = message.Bool;
                break;
        }
    }

    public void Asdf()
    {
        List<LaserBeam> Beams = new();
        Beams.Add(new LaserBeam()
        {
            Source = Entity.Position,
            Direction = Entity.Direction.DirectionToVector3(),
            Length = 300
        });

        foreach (var beam in Beams)
        {
            beam.Update(Entity);
        }
    }
}
