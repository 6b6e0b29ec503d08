/*
 * Runs the boss's laser beam as a small state machine on top of a LaserBeam. Attack starts a
 * charge (10) that leads to a timed sweep (1) and then a one-frame finish (3) that reports to the
 * boss. StartSparking (13), StartFiring and StopFiring let a caller hold the beam and end it by
 * hand. Each Update keeps the beam source on the entity plus LaserOffset and moves the two audio
 * events with the source and the beam's end. WorldLoad must create those audio events before
 * Attack, StartSparking or Update run, because those call them without null checks; Unload
 * releases them.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Calratec.Sound.AudioEvent;
using Shared.Entity;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Sound;

namespace Calratec.Entities.Controllers.RobotBossController
{
    public class RobotBossLaserHandler
    {
        public readonly LaserBeam Laser;
        /// <summary>
        /// Seconds spent in the charge or sweep phase, advanced by the entity's frame delta.
        /// </summary>
        public float Timer;

        public float SweepTime = 4;
        public float ChargeTime = 2;

        public EntityWrapper Entity;

        /// <summary>
        /// Where the beam starts relative to the entity: 24 along Y and 8 in Z.
        /// </summary>
        public Vector3 LaserOffset = new Vector3(0, 24, 8);

        [UnmanagedAttribute]
        public RobotBossController BossController;

        /// <summary>
        /// 0 idle, 10 charging, 1 sweeping, 3 finishing, 13 held by StartSparking.
        /// </summary>
        public int State;
        
        [UnmanagedAttribute]
        private AudioEvent _laserWallSparkAudioEvent;

        [UnmanagedAttribute]
        private AudioEvent _laserSourceAudioEvent;
        
        public RobotBossLaserHandler()
        {
            // Length 20 * 16 = 320 is the full beam length; charging shrinks it to 0 and firing
            // restores it.
            Laser = new LaserBeam
            {
                Source = Vector3.Zero,
                Direction = Vector3.UnitY,
                Length = 20 * 16,
                LeaveTrail = false,
                ShootSparks = true,
                LightStrength = 3,
                LightColor = new Vector3(1, 0, 0),
                BeamColor = new Vector3(1.5f, 0.1f, 0.05f),
                EffectTime = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 10000),
            };
            State = 0;
        }

        /// <summary>
        /// Unloads both audio events and drops them, so WorldLoad must run again before the handler
        /// is used.
        /// </summary>
        public void Unload()
        {
            _laserWallSparkAudioEvent?.Unload();
            _laserWallSparkAudioEvent = null;
            _laserSourceAudioEvent?.Unload();
            _laserSourceAudioEvent = null;
        }

        public void WorldLoad()
        {
            // Any earlier event is unloaded first, so repeated world loads replace the events
            // instead of piling them up.
            _laserSourceAudioEvent?.Unload();
            _laserSourceAudioEvent = AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/environment/ancient_temple/lazer", false), false, false);
            _laserWallSparkAudioEvent?.Unload();
            _laserWallSparkAudioEvent = AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/environment/ancient_temple/lazer_wall_sparks", false), false, false);
        }

        public void Attack(EntityWrapper entity)
        {
            Entity = entity;
            Entity.Direction = 1;
            Laser.ShootSparks = true;
            Laser.Direction = Vector3.UnitY;
            State = 10;
            Timer = 0;
            _laserSourceAudioEvent.Play();
        }

        public void Update(GameTime gameTime)
        {
            // Nothing runs until Attack or StartSparking has given the handler an entity.
            if (Entity == null)
                return;
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Laser.Source = Entity.Position + LaserOffset;
            // Audio is advanced by the real frame time, while the phase timers use Entity.Fdt.
            _laserSourceAudioEvent.SetPosition(Laser.Source);
            _laserSourceAudioEvent.Update(delta);
            _laserWallSparkAudioEvent.SetPosition(Laser.StopPosition);
            _laserWallSparkAudioEvent.Update(delta);
            switch (State)
            {
                case 10:
                    Timer += Entity.Fdt;
                    // While charging, the beam has zero length and points along +Y. After
                    // ChargeTime (2 s) it returns to 320, the wall-spark sound starts and the
                    // sweep begins with Timer reset.
                    Laser.Length = 0;
                    Laser.Direction = Vector3.UnitY;
                    Laser.Update(Entity);
                    if (Timer >= ChargeTime)
                    {
                        _laserWallSparkAudioEvent.Play();
                        Timer = 0;
                        State = 1;
                        Laser.Length = 20 * 16;
                    }

                    break;
                case 1:
                    Timer += Entity.Fdt;
                    // The direction comes from a Catmull-Rom curve over the control values 1, 1.5,
                    // 0.5 and 1, sampled at Timer / SweepTime, which runs from 0 to 1 over the 4 s
                    // sweep; DirectionToVector3 turns the result into the beam direction.
                    Laser.Direction =
                        VectorExtension.DirectionToVector3(InterpolationHelper.CatmullRom3(1f, 1.5f, 0.5f, 1, Timer / SweepTime));
                    Laser.Update(Entity);
                    _laserWallSparkAudioEvent.SetPosition(Laser.StopPosition);
                    if (Timer >= SweepTime)
                    {
                        State = 3;
                        _laserSourceAudioEvent.Stop(true);
                        _laserWallSparkAudioEvent.Stop(true);
                    }
                    break;
                case 3:
                    // The beam gets one last update, then the handler goes idle and tells the boss
                    // the attack is over; from here BeforeRender stops drawing, since it draws
                    // only states 1 and 13.
                    Laser.Update(Entity);
                    State = 0;
                    BossController?.FinishAttack();
                    break;
                case 13:
                    // Held state: the beam follows the entity until StopFiring, and its length
                    // stays 0 until StartFiring sets it to 320.
                    Laser.Source = Entity.Position + LaserOffset;
                    Laser.Update(Entity);
                    break;
            }
        }

        public void BeforeRender()
        {
            if (State == 1 || State == 13)
            {
                Laser.BeforeRender();
            }
        }

        public void StartSparking(EntityWrapper entity)
        {
            Entity = entity;
            Laser.Length = 0;
            Laser.Direction = Vector3.UnitY;
            // Setting the stop point to the source puts the beam's end on its start, so no stale
            // end position is used before the first Update.
            Laser.StopPosition = Laser.Source;
            Laser.ShootSparks = true;
            State = 13;
            _laserSourceAudioEvent.Play();
        }

        public void StartFiring()
        {
            Laser.Length = 20 * 16;
            _laserWallSparkAudioEvent.Play();
        }

        public void StopFiring()
        {
            Laser.ShootSparks = false;
            Laser.Length = 0;
            // Going back to state 0 hides the beam and stops both sounds; it does not call
            // FinishAttack.
            State = 0;
            _laserWallSparkAudioEvent.Stop(true);
            _laserSourceAudioEvent.Stop(true);
        }
    }
}
