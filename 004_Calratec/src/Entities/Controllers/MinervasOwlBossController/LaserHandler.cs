/*
 * Runs the ring of eight laser beams for the owl boss, with the public State field acting as a
 * small state machine. WorldLoad creates both audio events, which Update uses without null checks,
 * so it must come first. Initialize reads OwlEntity's position and bounding box, so the owl must
 * be assigned before it runs. StartSparking zeroes the beams, binds the owl and enters Charging.
 * StartFiring lengthens the beams and starts the spark sound without changing State, and
 * StopFiring collapses the beams and returns to Idle. In Firing, each tick pushes every beam's
 * floor hit point outward along its own direction.
 */
using System;
using System.Collections.Generic;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.MinervasOwlBossController;

public class LaserHandler
{
    /// <summary>
    /// Holds one wrapper per beam; Initialize clears it and refills it with eight.
    /// </summary>
    public readonly List<LaserBeamWrapper> LaserBeams = new();

    public readonly List<Guid> LaserTargetIds = [];

    public readonly List<EntityWrapper> LaserTargets = [];

    public readonly List<Vector3> EyePositions =
    [
        new Vector3(0, 5, 54),
        new Vector3(-22, 5, 36),
        new Vector3(22, 5, 36),
        new Vector3(-48, 5, 20),
        new Vector3(-48, 5, 20),
    ];

    public EntityWrapper OwlEntity;
    public int State;

    /// <summary>
    /// The values are not consecutive. Update acts only on Charging and Firing, while BeforeRender
    /// acts only on Sweeping and Firing.
    /// </summary>
    public const int Idle = 0;
    public const int Sweeping = 1;
    public const int Charging = 10;
    public const int Firing = 13;


    [Unmanaged] private AudioEvent _laserWallSparkAudioEvent;
    [Unmanaged] private AudioEvent _laserSourceAudioEvent;

    private Vector3 _velocity;
    private bool _singlePlayerFight;

    public LaserHandler()
    {
        State = Idle;
    }

    public void Initialize()
    {
        // Clearing first means calling Initialize again replaces the beams instead of adding
        // another eight.
        LaserBeams.Clear();
        var offset = new Vector3(0f, 0f, 8f);
        // i is a float from 0 to 7, and i / 2 (0, 0.5, … 3.5) is what gets converted into each
        // beam's horizontal direction.
        for (var i = 0f; i < 4 * 2; i++)
        {
            var direction = ((i / 2f).DirectionToVector2());
            // Each source sits on a circle of radius half the owl's bounding-box width around the
            // owl's position, raised 8 units.
            var newSource = (direction.ToVector3Xy() * OwlEntity.Shape.BoundingBox.Width / 2) +
                            OwlEntity.Position + offset;
            var normalizedDirection = direction;
            normalizedDirection.Normalize();
            // The beam leans steeply down: a unit horizontal direction with Z = -5, normalised.
            // For example, (1, 0, -5) becomes roughly (0.196, 0, -0.981).
            var ray = (new Vector3(normalizedDirection, -5f)).NormalizeReturnSafe();

            // CurrentRotationAxis is the cross product of the horizontal direction and the ray, so
            // it is perpendicular to both. Speed is the time in seconds over which the Firing
            // sweep's easing input goes from 0 to 1.
            LaserBeams.Add(new LaserBeamWrapper
            {
                LaserBeam = new LaserBeam
                {
                    Source = newSource,
                    Direction = ray,
                    Length = 320,
                    LeaveTrail = true,
                    ShootSparks = true,
                    ApplyKnockback = false,
                    LightStrength = 3,
                    LightColor = new Vector3(0f, 0f, 0f),
                    BeamColor = new Vector3(1.5f, 0.1f, 0.05f),
                    EffectTime = Globals.ParticleRandom.NextFloat(0f, 10000f)
                },
                CurrentRotationAxis = Vector3.Cross(direction.ToVector3Xy(), ray),
                Speed = 2f,
                Direction = direction,
            });
        }
    }

    public void Unload()
    {
        // The null-conditional calls let Unload run even when WorldLoad never created the events.
        _laserWallSparkAudioEvent?.Unload();
        _laserWallSparkAudioEvent = null;
        _laserSourceAudioEvent?.Unload();
        _laserSourceAudioEvent = null;
    }

    public void WorldLoad()
    {
        // Any earlier event is unloaded before it is replaced, so repeated WorldLoad calls do not
        // leave old events loaded.
        _laserSourceAudioEvent?.Unload();
        _laserSourceAudioEvent =
            AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/environment/ancient_temple/lazer"));

        _laserWallSparkAudioEvent?.Unload();
        _laserWallSparkAudioEvent =
            AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/environment/ancient_temple/lazer_wall_sparks"));
    }

    public void Update(GameTime gameTime)
    {
        var deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

        _laserSourceAudioEvent.SetPosition(OwlEntity.Position);
        _laserSourceAudioEvent.Update(deltaTime);

        _laserWallSparkAudioEvent.Update(deltaTime);
        // Each beam overwrites the position in turn, so the spark sound ends up at the last beam's
        // stop position when the next tick updates it.
        foreach (var beam in LaserBeams)
            _laserWallSparkAudioEvent.SetPosition(beam.LaserBeam.StopPosition);

        // Idle and Sweeping do nothing here; in Charging the beams are only refreshed and their
        // effect time advanced.
        switch (State)
        {
            case Charging:
                foreach (var i in LaserBeams)
                {
                    i.LaserBeam.Update(OwlEntity);
                    i.LaserBeam.EffectTime += OwlEntity.Fdt;
                }

                break;
            case Firing:

                var i2 = 0f;
                for (var index = 0; index < LaserBeams.Count; index++)
                {
                    var beam = LaserBeams[index];
                    // Time grows by the elapsed seconds and drives the sweep; EffectTime is
                    // advanced separately with the owl's Fdt.
                    beam.Time += deltaTime;

                    beam.LaserBeam.Update(OwlEntity);
                    beam.LaserBeam.EffectTime += OwlEntity.Fdt;

                    var radius = 256;

                    // The offset is the beam's horizontal direction, scaled by QuartIn(Time /
                    // Speed) and a radius of 256. With Speed 2, the easing input reaches 1 after
                    // two seconds of firing.
                    var inter = beam.Direction.ToVector3Xy() *
                                InterpolationHelper.QuartIn(beam.Time / beam.Speed) * radius;
                    // The floor point is the source plus the offset with Z forced to 0. The beam
                    // is then re-aimed at it, and its length becomes the distance to it.
                    var hitFloorPosition = beam.LaserBeam.Source;
                    hitFloorPosition += inter;
                    hitFloorPosition.Z = 0f;

                    var dist = Vector3.Distance(beam.LaserBeam.Source, hitFloorPosition);
                    beam.LaserBeam.Direction =
                        (hitFloorPosition - beam.LaserBeam.Source).NormalizeReturnSafe();
                    beam.LaserBeam.Length = dist;

                    // Length is capped at 512. Floor effects spawn only when the cap was not hit
                    // and the world height at the hit point is within 2 units of Z = 0.
                    if (beam.LaserBeam.Length > 256*2)
                        beam.LaserBeam.Length = 256*2;
                    else if (Math.Abs(OwlEntity.System.WorldHandler.HeightAtPoint(
                                 hitFloorPosition.ToVector2(), hitFloorPosition.Z) - hitFloorPosition.Z) < 2)
                    {
                        // Smoke and a trail effect are spawned at the floor point, passing this
                        // tick's delta time and 60 to EffectHelper.SpawnParticles.
                        EffectHelper.SpawnParticles(deltaTime, 60,
                            () => LaserBeam.SpawnWallSmokeEffect(hitFloorPosition, Vector2.Zero));

                        EffectHelper.SpawnParticles(deltaTime, 60, () =>
                            LaserBeam.SpawnLaserTrailEffect(hitFloorPosition,
                                new Vector3(0, 1, 0), new Vector3(0, 0, 1),
                                new Vector3(1, 0, 0)));
                    }

                    i2++;
                }

                break;
        }
    }

    public void BeforeRender()
    {
        // Beams in Charging are updated but not prepared for rendering; only Sweeping and Firing
        // reach BeforeRender.
        if (State != Sweeping && State != Firing)
            return;
        
        foreach (var beam in LaserBeams) beam.LaserBeam.BeforeRender();
    }

    public void StartSparking(EntityWrapper entity)
    {
        // Every beam collapses to zero length, with its stop point at its source, before charging
        // begins.
        foreach (var beam in LaserBeams)
        {
            beam.LaserBeam.Length = 0;
            beam.LaserBeam.StopPosition = beam.LaserBeam.Source;
            beam.LaserBeam.ShootSparks = true;
        }

        OwlEntity = entity;
        State = Charging;
        _laserSourceAudioEvent.Play();
    }

    public void StartFiring()
    {
        // Only the lengths and the spark sound change here; State stays as it was, so Firing must
        // be set on State directly.
        foreach (var beam in LaserBeams)
            beam.LaserBeam.Length = 256*2;
        _laserWallSparkAudioEvent.Play();
    }

    public void StopFiring()
    {
        // Sparks are switched off and the beams collapsed before State returns to Idle and both
        // sounds stop.
        foreach (var beam in LaserBeams)
        {
            beam.LaserBeam.ShootSparks = false;
            beam.LaserBeam.Length = 0;
        }

        State = Idle;
        _laserWallSparkAudioEvent.Stop(true);
        _laserSourceAudioEvent.Stop(true);
    }

    /// <summary>
    /// Per-beam sweep data: Direction is the horizontal direction from Initialize, and Time
    /// accumulates only while State is Firing.
    /// </summary>
    public class LaserBeamWrapper
    {
        public LaserBeam LaserBeam;
        public Vector3 CurrentRotationAxis;
        public float Speed;
        public float Time;
        public Vector2 Direction;
    }
}
