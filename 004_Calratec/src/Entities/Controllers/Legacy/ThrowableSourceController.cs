/*
 * Spawns a configured doodad at the source's position on a timer, and animates the source opening
 * and closing around each spawn. Update runs one phase per frame, in priority order. While
 * Spawning it plays the open animation. While HoldingLastSpawn it waits until the last spawn is
 * gone or has moved away. Then it plays the close animation, and after that it runs the idle timer
 * that triggers the next spawn. A fixed slot array caps the number of live spawns at max_spawns,
 * and removed entities are purged from it only when every slot is filled.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter("spawn_id", "")]
[ControllerParameter("SpawnTime", 3f)]
[ControllerParameter("start_time", 0f)]
[ControllerParameter("condition", "crystals")]
[ControllerParameter("enabled", true)]
[ControllerParameter("max_spawns", 10)]
public class ThrowableSourceController : AbstractController
{
    public float SpawnTime = 3f;
    /// <summary>
    /// One slot per allowed spawn. A null slot is free. A filled slot may hold an entity that is
    /// already removed until the purge clears it.
    /// </summary>
    EntityWrapper[] _spawned = [];
    /// <summary>
    /// This counter is never reset, so each spawn's name gets a distinct suffix such as _spawned_0,
    /// then _spawned_1.
    /// </summary>
    int _counter;
    public bool Active = true;
    FrameAnimation _openAnimation = new(1, [0, 1, 2, 3]);
    FrameAnimation _closeAnimation = new(1, [3, 2, 1, 0]);

    Guid _spawnEntityId;
    int _maxSpawns;
    /// <summary>
    /// Counts filled slots in _spawned, not entities still present in the world.
    /// </summary>
    int _aliveSpawns;
    string _condition;
    public bool Spawning;
    public bool Closing;

    public bool HoldingLastSpawn;
    public EntityWrapper? LastSpawn;
    public Vector3 LastSpawnStartPosition;

    public override void EntityInitialize()
    {
        _spawnEntityId = Parameters.GetGuid("spawn_id");
        SpawnTime = Parameters.GetFloat("SpawnTime", 3f);
        // Seeds the idle timer. With start_time 2 and SpawnTime 3, the first spawn comes after
        // about one second of idle time.
        Timer = Parameters.GetFloat("start_time");
        _condition = Parameters.GetString("condition", "crystals");
        Active = Parameters.GetBool("enabled", true);
        _maxSpawns = Parameters.GetInt("max_spawns", 1);
        // The array length fixes the cap. With max_spawns 0 the alive count already equals the
        // cap, so no spawn is ever made.
        _spawned = new EntityWrapper[_maxSpawns];
    }

    public override void Update(GameTime gameTime)
    {
        if (Spawning)
        {
            _openAnimation.Update(Entity.Fdt);
            Entity.Frame = _openAnimation.CurrentFrame;

            if (LastSpawn != null)
            {
                // The spawn's mesh grows from zero scale as the animation advances. Its
                // translation is MeshOffset times (progress − 1), which reaches zero when progress
                // reaches 1.
                LastSpawn.MeshTransformMatrix = Matrix.CreateScale(_openAnimation.ChoppyProgress);
                LastSpawn.MeshTransformMatrixRef.Translation = LastSpawn.MeshOffset * (_openAnimation.ChoppyProgress - 1f);
            }

            if (_openAnimation.DoneAndTimed())
            {
                if (LastSpawn != null)
                {
                    LastSpawn.MeshTransformMatrix = Matrix.CreateScale(1f);
                }

                Spawning = false;
                // The idle timer counted past SpawnTime before the spawn fired, so subtracting
                // SpawnTime keeps the overshoot. For example, 3.02 − 3 leaves 0.02 toward the next
                // spawn.
                Timer -= SpawnTime;
            }
        }
        else if (HoldingLastSpawn)
        {
            // The source stays open until the spawn is missing, removed, or more than 16 units
            // from where it was placed. Only then does closing start.
            if (LastSpawn == null || LastSpawn.Removed || Vector3.Distance(LastSpawnStartPosition, LastSpawn.Position) > 16f)
            {
                HoldingLastSpawn = false;
                Closing = true;
                _closeAnimation.Restart();
            }
        }
        else if (Closing)
        {
            _closeAnimation.Update(Entity.Fdt);
            Entity.Frame = _closeAnimation.CurrentFrame;

            if (_closeAnimation.DoneAndTimed())
            {
                Closing = false;
            }
        }
        else
        {
            Timer += Entity.Fdt;

            if (Timer > SpawnTime)
            {
                // Removed entities are purged from slots only once the cap is reached, so a slot
                // freed earlier is not reused until then.
                if (_aliveSpawns == _maxSpawns)
                {
                    for (int i = 0; i < _maxSpawns; i++)
                    {
                        if (_spawned[i]?.Removed != true)
                        {
                            continue;
                        }

                        _spawned[i] = null;
                        _aliveSpawns -= 1;
                    }
                }

                if (_aliveSpawns < _maxSpawns)
                {
                    // Spawning waits while any colliding entity lies within radius 7 of the source
                    // and within 16 units above its base. Entities flagged NoEntityCollision do
                    // not block. While blocked, the timer stays above SpawnTime, so this check
                    // repeats on every idle frame.
                    var entities = Entity.System.GetEntitiesTouchingCircleArea(Entity.Position2, 7f, Entity.PositionZ, Entity.PositionZ + 16f);
                    bool blocked = false;
                    foreach (var entityWrapper in entities)
                    {
                        if (entityWrapper.NoEntityCollision)
                        {
                            continue;
                        }

                        blocked = true;
                        break;
                    }

                    if (!blocked)
                    {
                        var spawnedEntity = Database.Doodad.DoodadDatabaseManager.SpawnDoodad(_spawnEntityId, Entity.System, true);

                        if (spawnedEntity != null)
                        {
                            Spawning = true;
                            spawnedEntity.Direction = Parameters.GetFloat("direction");
                            spawnedEntity.Position = Entity.Position;
                            spawnedEntity.Name += $"_spawned_{_counter}";
                            _counter++;
                            _aliveSpawns++;

                            // The spawn takes the first free slot, which keeps the slots in step
                            // with the alive count incremented above.
                            for (int i = 0; i < _maxSpawns; i++)
                            {
                                if (_spawned[i] != null)
                                {
                                    continue;
                                }

                                _spawned[i] = spawnedEntity;
                                break;
                            }

                            HoldingLastSpawn = true;
                            LastSpawn = spawnedEntity;
                            // Sets EditModeAllowMove, one of the flags
                            // TreeController.TryPutEntityOnStub requires of a stub candidate.
                            LastSpawn.MaskRef.SetFlag(Component.EditModeAllowMove);
                            LastSpawn.MeshTransformMatrix = Matrix.CreateScale(0);
                            // Records the source position, which is also where the spawn was
                            // placed, as the reference point for the 16-unit check.
                            LastSpawnStartPosition = Entity.Position;

                            _openAnimation.Restart();
                        }
                        else
                        {
                            // A failed spawn restarts the full SpawnTime wait.
                            Timer = 0;
                        }
                    }
                }
                else
                {
                    // With every slot still in use, backing off 0.1 s makes the purge run about
                    // ten times a second instead of every frame.
                    Timer -= 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// The clone gets its own empty slot array and a zero alive count so it never shares or removes
    /// the source's spawns; other fields are copied as they stand.
    /// </summary>
    public override AbstractController Clone(EntityWrapper entity)
    {
        var controller = (ThrowableSourceController)MemberwiseClone();
        controller._spawned = new EntityWrapper[_spawned.Length];
        controller._aliveSpawns = 0;

        return controller;
    }
}
