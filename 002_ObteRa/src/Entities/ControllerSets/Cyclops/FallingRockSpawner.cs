/*
 * Drops batches of falling rock entities at random points inside either a rectangle or a ring, on
 * a repeating timer that can also stop itself after a set duration. The constructor used fixes the
 * area shape. Start arms the timers, and the owner must then call Update each tick with the
 * elapsed time. Each batch goes through SpawnRocks, which asks the entity server manager for one
 * rock per count, each with a fresh id and a downward starting speed on Z.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using DorleZa.Shared.Graphics;

namespace ObteRa.Entities.ControllerSets.Cyclops;

public class FallingRockSpawner
{
    /// <summary>
    /// Set by Start and cleared by Stop or by Update once Duration has run out; while false, Update
    /// does nothing.
    /// </summary>
    public bool IsSpawning;
    private float _durationTimer;
    private float _intervalTimer;

    private readonly SpawnAreaType _spawnAreaType;
    private enum SpawnAreaType
    {
        Rectangle,
        Circle,
    }
    // general args
    public float Duration;
    public float Interval;
    public int CountPerInterval;
    public (float, float) SpawnHeight; // [min, max)
    private readonly Guid _worldId;

    // rectangle args
    public RectangleF SpawnArea;
    
    // radius args
    private readonly float _spawnRadius;
    private readonly float _spawnHollowRadius;
    private readonly Vector2 _spawnCenter;


    public FallingRockSpawner(float duration, float interval, int countPerInterval, RectangleF spawnArea, (float, float) spawnHeight, Guid worldId)
    {
        _spawnAreaType = SpawnAreaType.Rectangle;
        Duration = duration;
        Interval = interval;
        CountPerInterval = countPerInterval;
        SpawnArea = spawnArea;
        SpawnHeight = spawnHeight;
        _worldId = worldId;
    }
    // for circle
    public FallingRockSpawner(float duration, float interval, int countPerInterval, Vector2 spawnCenter, float spawnRadius, float spawnHollowRadius, (float, float) spawnHeight, Guid worldId)
    {
        // The ring is the space between the two radii; the rectangle area keeps its default value
        // here.
        _spawnAreaType = SpawnAreaType.Circle;
        Duration = duration;
        Interval = interval;
        CountPerInterval = countPerInterval;
        SpawnHeight = spawnHeight;
        _worldId = worldId;
        _spawnCenter = spawnCenter;
        _spawnRadius = spawnRadius;
        _spawnHollowRadius = spawnHollowRadius;
    }

    public void Start(bool waitBeforeFirstSpawn = false, bool immediateRocks = false)
    {
        IsSpawning = true;
        _durationTimer = 0;
        // Starting at Interval lets the first Update reach the threshold and spawn at once, while
        // starting at 0 waits a full Interval; with Interval 2 and dt 0.5, the default spawns on
        // the first Update and waiting spawns on the fourth.
        _intervalTimer = waitBeforeFirstSpawn ? 0 : Interval;
        
        if (immediateRocks)
        {
            // An immediate batch starts falling faster than the timed ones, -300 against -80 on Z.
            SpawnRocks(SpawnHeight.Item1, SpawnHeight.Item2, -300);
        }
    }

    public void Stop()
    {
        IsSpawning = false;
    }

    public void Update(float dt)
    {
        if (!IsSpawning)
        {
            return;
        }
        
        // A Duration of zero or less means no time limit, so spawning goes on until Stop; the
        // limit is checked before the interval, so the tick that reaches it spawns nothing.
        if (Duration > 0)
        {
            _durationTimer += dt;
            if (_durationTimer >= Duration)
            {
                Stop();
                return;
            }
        }

        _intervalTimer += dt;
        if (_intervalTimer < Interval)
        {
            return;
        }
        
        // Resetting to 0 instead of subtracting Interval drops leftover time: with Interval 1 and
        // dt 0.3, batches come every 4 ticks (1.2 s).
        _intervalTimer = 0;

        SpawnRocks(SpawnHeight.Item1, SpawnHeight.Item2, -80);
    }

    private void SpawnRocks(float minHeight, float maxHeight, float initialVelocity)
    {
        for (int i = 0; i < CountPerInterval; i++)
        {
            float height = RandomHelper.NextFloat(SharedGlobals.Random, minHeight, maxHeight);
            Vector3 randomSpawnPos;
            switch (_spawnAreaType)
            {
                case SpawnAreaType.Rectangle:
                    randomSpawnPos = new Vector3(RandomHelper.NextInRectangle(SharedGlobals.Random, SpawnArea), height);
                    break;
                case SpawnAreaType.Circle:
                    // The inner-to-outer radius ratio goes to the helper, whose point is scaled by
                    // the outer radius and moved to the center; Z is the random height.
                    randomSpawnPos = new Vector3(_spawnCenter + RandomHelper.NextPointInHollowCircle(SharedGlobals.Random, (_spawnHollowRadius / _spawnRadius)) * _spawnRadius, height);
                    break;
                default:
                    randomSpawnPos = Vector3.Zero;
                    break;
            }
          
            EntityServerManager.SpawnEntity(new SpawnEntityArgs
            {
                WorldId = _worldId,
                BaseId = EntityIds.FallingRock,
                Direction = 0,
                Position = randomSpawnPos,
                EntityType = EntityType.NoCollider,
                Id = Guid.NewGuid(),
                Velocity = new Vector3(0, 0, initialVelocity)
            });
        }
    }
    
    public void Draw()
    {
        switch (_spawnAreaType)
        {
            case SpawnAreaType.Rectangle:
                VisualDebug.Rectangle(SpawnArea.TopLeft, SpawnArea.BottomRight, Color.White, 1, 5); // rect for spawning
                break;
            case SpawnAreaType.Circle:
                VisualDebug.CircleOutline(_spawnCenter, _spawnRadius, 1, Color.White, 5);
                VisualDebug.CircleOutline(_spawnCenter, _spawnHollowRadius, 1, Color.White, 5);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
