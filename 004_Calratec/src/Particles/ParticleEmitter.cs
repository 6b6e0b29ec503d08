/*
 * Spawns particles into the shared ParticleSystem component arrays on a timer. ApplyEmitterData
 * stores the spawn settings, fills missing random spans with neutral defaults and sums the
 * particle weights. Update advances a timer and calls Trigger, which for each of AmountSpawned
 * particles picks a particle kind with SpawnParticle and then randomises its position, rotation,
 * velocity, acceleration, time scales and, when needed, temperature in SetParticleProperties.
 * SetOverrideParticle can swap the sprite and frames of a single-kind emitter for debris data.
 * Globals.ParticleRandom supplies the randomness, and Finished stops updates once the lifetime
 * runs out.
 */
using System.Diagnostics.CodeAnalysis;
using Calratec.Data;
using Calratec.Graphics;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Shared.Entity;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Graphics;

namespace Calratec.Particles
{
    public class ParticleEmitter
    {
        /// <summary>
        /// Set by Update once TotalTimeActive reaches a non-negative EmitterLifetime; after that
        /// Update returns at once, and nothing here clears it.
        /// </summary>
        public bool Finished;

        /// <summary>
        /// Particle kinds to choose from; each entry's weight is its relative chance and is summed
        /// into _totWeight.
        /// </summary>
        WeightedParticle[] _weightedParticles;

        public Vector3 Position = Vector3.Zero;
        public Vector3 Offset = Vector3.Zero;
        
        /// <summary>
        /// The time between spawns in seconds. 0 or negative means it spawns on every update
        /// </summary>
        public float TimeBetweenSpawns;

        /// <summary>
        /// Number of particles each Trigger creates; zero or less creates none.
        /// </summary>
        public int AmountSpawned;

        /// <summary>
        /// The seconds the emitter lasts. Negative means it lasts forever
        /// </summary>
        public float EmitterLifetime;

        /// <summary>
        /// The seconds elapsed since the emitter has been spawned
        /// </summary>
        public float TotalTimeActive;

        public ISpawnArea SpawnArea;

        public RotationSpan RotationSpan;
        public VelocitySpan VelocitySpan;
        public AccelerationSpan AccelerationSpan;
        public TimeScaleSpan TimeScaleSpan;
        public AnimationTimeScaleSpan AnimationTimeScaleSpan;
        public TemperatureDecayTimeSpan TemperatureDecayTimeSpan;

        /// <summary>
        /// Sum of all weights, recomputed on every ApplyEmitterData and used as the upper bound of
        /// the weighted draw in SpawnParticle.
        /// </summary>
        int _totWeight;

        /// <summary>
        /// Seconds accumulated toward the next spawn; Update keeps only the remainder after each
        /// spawn.
        /// </summary>
        float _timer;

        /// <summary>
        /// True when any weighted particle's mask has the Temperature flag; SetParticleProperties
        /// touches temperature components only then.
        /// </summary>
        bool _hasTemperatureComponent;

        /// <summary>
        /// Debris sprite data set by SetOverrideParticle and applied only when the emitter has
        /// exactly one weighted particle.
        /// </summary>
        DebrisParticleData _overrideParticleData;
        /// <summary>
        /// Frame indices shifted onto the debris sprite's range; null until SetOverrideParticle
        /// sees an animated first particle.
        /// </summary>
        int[] _overrideFrameAnimation;

        public ParticleEmitter(ParticleEmitterData data)
        {
            ApplyEmitterData(data);

            // Intervals of 2 s or more start at a random point between 0 and the interval, so such
            // emitters don't all fire together; shorter ones start full, so the first Update
            // spawns at once.
            if(TimeBetweenSpawns >= 2f)
            {
                _timer = RandomHelper.NextFloat(Globals.ParticleRandom, 0f, TimeBetweenSpawns);
            }
            else
            {
                _timer = TimeBetweenSpawns;
            }
        }

        /// <summary>
        /// This constructor leaves the timer at 0, so the first spawn waits a full interval;
        /// spawnFrequency is passed on as the time between spawns.
        /// </summary>
        public ParticleEmitter(WeightedParticle[] weightedParticles, float spawnFrequency, float emitterLifetime, Vector3 offset, ISpawnArea spawnArea, RotationSpan? rotationSpan = null, VelocitySpan? velocitySpan = null, AccelerationSpan? accelerationSpan = null, AnimationTimeScaleSpan? animationTimeScaleSpan = null, TemperatureDecayTimeSpan? temperatureDecayTimeSpan = null, TimeScaleSpan? timeScaleSpan = null, int amountSpawned = 1)
        {
            ApplyEmitterData(weightedParticles, spawnFrequency, emitterLifetime, offset, spawnArea, rotationSpan, velocitySpan, accelerationSpan, animationTimeScaleSpan, temperatureDecayTimeSpan, timeScaleSpan, amountSpawned);
        }

        [MemberNotNull(nameof(_weightedParticles))]
        [MemberNotNull(nameof(SpawnArea))]
        public void ApplyEmitterData(ParticleEmitterData data)
        {
            ApplyEmitterData(data.WeightedParticles, data.EmitterProperties.SpawnFrequency, data.EmitterProperties.EmitterLifetime, data.EmitterProperties.Offset, data.EmitterProperties.SpawnArea, data.EmitterProperties.RotationSpan, data.EmitterProperties.VelocitySpan, data.EmitterProperties.AccelerationSpan, data.EmitterProperties.AnimationTimeScaleSpan, data.EmitterProperties.TemperatureDecayTimeSpan, data.EmitterProperties.TimeScaleSpan, data.EmitterProperties.AmountSpawned);
        }

        /// <summary>
        /// MemberNotNull lets constructors that call this satisfy nullable checks for
        /// _weightedParticles and SpawnArea. Null spans fall back to neutral values: no rotation,
        /// velocity or acceleration, time scales of 1 and a 1 s temperature decay, so
        /// SetParticleProperties can sample every span.
        /// </summary>
        [MemberNotNull(nameof(_weightedParticles))]
        [MemberNotNull(nameof(SpawnArea))]
        public void ApplyEmitterData(WeightedParticle[] weightedParticles, float timeBetweenSpawns, float emitterLifetime, Vector3 offset, ISpawnArea spawnArea, RotationSpan? rotationSpan = null, VelocitySpan? velocitySpan= null, AccelerationSpan? accelerationSpan = null, AnimationTimeScaleSpan? animationTimeScaleSpan = null, TemperatureDecayTimeSpan? temperatureDecayTimeSpan = null, TimeScaleSpan? timeScaleSpan = null, int amountSpawned = 1)
        {
            TimeBetweenSpawns = timeBetweenSpawns;
            EmitterLifetime = emitterLifetime;
            Offset = offset;
            SpawnArea = spawnArea;
            AmountSpawned = amountSpawned;
            RotationSpan = rotationSpan ?? new RotationSpan
            {
                RadsMinAngle = 0,
                RadsMaxAngle = 0,
            };

            _weightedParticles = weightedParticles;
            // The total is reset before summing so re-applying data to an existing emitter does
            // not add onto the old total.
            _totWeight = 0;

            foreach (var weightedParticle in weightedParticles)
            {
                _totWeight += weightedParticle.Weight;

                if (weightedParticle.ParticleData.Mask.HasFlag(ParticleMasks.Temperature))
                {
                    _hasTemperatureComponent = true;
                }
            }

            AccelerationSpan = accelerationSpan ?? new AccelerationSpan
            {
                MinAcceleration = 0f,
                MaxAcceleration = 0f,
            };

            AnimationTimeScaleSpan = animationTimeScaleSpan ?? new AnimationTimeScaleSpan
            {
                MinAnimationTimeScale = 1f,
                MaxAnimationTimeScale = 1f,
            };

            TimeScaleSpan = timeScaleSpan ?? new TimeScaleSpan
            {
                MinTimeScale = 1f,
                MaxTimeScale = 1f,
            };

            VelocitySpan = velocitySpan ?? new VelocitySpan
            {
                Direction = Vector3.Zero,
                MinVelocity = 0f,
                MaxVelocity = 0f,
            };

            TemperatureDecayTimeSpan = temperatureDecayTimeSpan ?? new TemperatureDecayTimeSpan
            {
                MinSeconds = 1f,
                MaxSeconds = 1f,
            };
        }

        public void SetOverrideParticle(DebrisParticleData debrisParticleData)
        {
            // With no particle kinds there is nothing to override, and the override data is not
            // stored.
            if (_weightedParticles.Length == 0)
            {
                return;
            }
            
            _overrideParticleData = debrisParticleData;

            // Only the first weighted particle is examined, matching SpawnParticle, which applies
            // the override only for a one-kind emitter.
            var particleData = _weightedParticles[0].ParticleData;

            if (particleData.Mask.HasFlags(ParticleMasks.Animated))
            {

                var frameAnimation = particleData.Animation.FrameAnimation.Frames;
                var frames = new int[frameAnimation.Length];

                // Every frame is shifted by the same amount so the first maps to the debris
                // MinIndex and the spacing is kept; frames 10, 11, 12 with MinIndex 40 give a
                // shift of 30 and frames 40, 41, 42.
                var shift = debrisParticleData.Frames.MinIndex - frameAnimation[0];
                for (int i = 0; i < frameAnimation.Length; i++)
                {
                    frames[i] = frameAnimation[i]+shift;
                }

                _overrideFrameAnimation = frames;

            }
        }

        /// <summary>
        /// Returns the new particle's id, or -1 when no particle was created.
        /// </summary>
        public int SpawnParticle()
        {
            int id = -1;

            if (_weightedParticles.Length == 1)
            {
                id = ParticleSystem.NewParticleFromData(_weightedParticles[0].ParticleData);

                var overrideData = _overrideParticleData;
                if (overrideData != null)
                {
                    // The ref writes straight into the system's drawable entry, so the new
                    // particle's sprite, frame, offset and vertical flag change in place.
                    ref var drawable = ref ParticleSystem.Drawable[id];

                    
                    drawable.Sprite = overrideData.SpriteSheet;
                    drawable.Frame = overrideData.Frames.Next(Globals.ParticleRandom);
                    drawable.Offset = overrideData.Offset.ToXzy();
                    drawable.Vertical = overrideData.Vertical;

                    if (_overrideFrameAnimation != null)
                    {
                        // The replacement animation keeps the original frame duration, looping,
                        // time counter and current index, changing only which frames are shown.
                        var frameAnimationOld = ParticleSystem.Animation[id].FrameAnimation;
                        var frameAnimation = new FrameAnimation(_overrideFrameAnimation, frameAnimationOld.FrameDuration, frameAnimationOld.Loop)
                        {
                            TimeCounter = frameAnimationOld.TimeCounter,
                            CurrentIndex = frameAnimationOld.CurrentIndex
                        };

                        ParticleSystem.Animation[id].FrameAnimation = frameAnimation;
                    }

                    

                }
            }
            else
            {
                var totalWeightValue = 0;
                // Random.Next excludes its upper bound, so value falls in 1 to _totWeight, and the
                // running total picks the first kind that reaches it; with weights 3 and 1, values
                // 1 to 3 pick the first and 4 the second. An empty array or all-zero weights match
                // nothing and leave id at -1.
                var value = Globals.ParticleRandom.Next(1, _totWeight + 1);

                foreach (var particle in _weightedParticles)
                {
                    totalWeightValue += particle.Weight;

                    if (totalWeightValue >= value)
                    {
                        id = ParticleSystem.NewParticleFromData(particle.ParticleData);
                        break;
                    }
                }
            }

            return id;
        }

        public void SetParticleProperties(int id)
        {
            // A failed spawn's -1 is skipped, so Trigger can pass SpawnParticle's result straight
            // in.
            if (id < 0)
            {
                return;
            }

            ParticleSystem.General[id].TimeScale = TimeScaleSpan.GetRandomTimeScale(Globals.ParticleRandom);
            ParticleSystem.Animation[id].TimeScale = AnimationTimeScaleSpan.GetRandomAnimationTimeScale(Globals.ParticleRandom);

            if(_hasTemperatureComponent)
            {
                // Decay time is drawn first, then a random offset is added to the start
                // temperature and the current temperature is reset to it, so each particle starts
                // at its own shifted temperature.
                ParticleSystem.Temperature[id].SetDecayTime( TemperatureDecayTimeSpan.GetRandomTemperatureDecayTime(Globals.ParticleRandom));
                ParticleSystem.Temperature[id].StartTemperature += TemperatureDecayTimeSpan.GetRandomTemperatureStartOffset(Globals.ParticleRandom);
                ParticleSystem.Temperature[id].Temperature = ParticleSystem.Temperature[id].StartTemperature;
            }

            // Spawn position is the emitter Position plus Offset plus a random point from
            // SpawnArea; these assignments replace the components NewParticleFromData set.
            ParticleSystem.Position[id] = new Position
            {
                Angle = RotationSpan.GetRandomAngle(Globals.ParticleRandom),
                Vector = Position + Offset + SpawnArea.GetRandomPosition(Globals.ParticleRandom)
            };

            ParticleSystem.Velocity[id] = new Velocity
            {
                Vector = VelocitySpan.GetRandomVelocity(Globals.ParticleRandom),
            };

            ParticleSystem.Acceleration[id] = new AccelerationComponent()
            {
                Acceleration = AccelerationSpan.GetRandomAcceleration(Globals.ParticleRandom),
            };
        }

        public void Unload()
        {
        }

        public void Update(float dt)
        {
            if (Finished)
            {
                return;
            }

            _timer += dt;
            TotalTimeActive += dt;

            // With a positive interval at most one Trigger runs per Update, and the modulo keeps
            // the leftover time: interval 0.5, timer 0.4 and dt 0.7 give 1.1, one trigger and 0.1
            // left. Zero or negative intervals trigger on every Update.
            if (TimeBetweenSpawns > 0)
            {
                if (_timer >= TimeBetweenSpawns)
                {
                    _timer %= TimeBetweenSpawns;
                    Trigger();
                }
            }
            else
            {
                Trigger();
            }

            // A negative lifetime never finishes. The lifetime check follows spawning, so the
            // update that reaches the lifetime still spawns.
            if (EmitterLifetime < 0)
            {
                return;
            }

            if (TotalTimeActive >= EmitterLifetime)
            {
                Finished = true;
            }
        }

        public void Trigger()
        {
            for (int i = 0; i < AmountSpawned; i++)
            {
                SetParticleProperties(SpawnParticle());
            }
        }

        /// <summary>
        /// The value is a starting point: the next Update adds dt before comparing it with
        /// TimeBetweenSpawns.
        /// </summary>
        public void SetTimer(float time)
        {
            _timer = time;
        }
    }
    /// <summary>
    /// Weight is a relative chance: only its share of the emitter's total matters, and a
    /// zero-weight entry is never picked.
    /// </summary>
    public struct WeightedParticle
    {
        public readonly ParticleData ParticleData;
        public readonly int Weight;

        public WeightedParticle(ParticleData particleData, int weight)
        {
            ParticleData = particleData;
            Weight = weight;
        }
    }
}
