/*
 * Keeps a client clock that follows the server's timestamps and uses it to correct where networked
 * entities are placed. NewGroupOfData runs for each server timestamp: it records how far the
 * client clock is from that timestamp and pulls the clock back when it stays ahead. Update
 * advances the clock every frame. AddData and PredictData keep one EntityDeadReckoning per entity
 * id, and each new sample is compared with the stored one to decide how many physics steps to push
 * the entity forward.
 */
using System.Collections.Generic;
using Calratec.GameModels.Controllers;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Entity;
using XnaVector3 = Microsoft.Xna.Framework.Vector3;
using XnaQuaternion = Microsoft.Xna.Framework.Quaternion;
using ClientPositionData = System.ValueTuple<Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework.Quaternion>;

namespace Calratec.GameModels.Systems;

public static class DeadReckoningSystem
{
    public static readonly Dictionary<Guid, EntityDeadReckoning> Values = new();
    /// <summary>
    /// Ring buffer of ClientTime minus server time, with one entry per NewGroupOfData call;
    /// HistoryIndex points at the oldest entry, which is overwritten next.
    /// </summary>
    public static readonly TimeSpan[] TimeDiffHistory = new TimeSpan[HistorySize];
    /// <summary>
    /// Sorted copy that is rebuilt on each NewGroupOfData call so the ring keeps its order;
    /// CreateImgui reads its first and last entries as the minimum and maximum.
    /// </summary>
    public static readonly TimeSpan[] TimeDiffHistoryCalculationHelper = new TimeSpan[HistorySize];
    
    public static TimeSpan ClientTime;
    public static TimeSpan LatestServerTime;
    public static int HistoryIndex = 0;
    public const int HistorySize = 120;
    public static TimeSpan JitterAverage;
    public static TimeSpan JitterMedian;
    public static float TimeSwapTimer = 0f;
    
    public static void NewGroupOfData(TimeSpan serverTime)
    {
        // When the client clock has fallen behind the newest server time, or both are still zero
        // after a reset, the clock jumps to the incoming server time.
        if (LatestServerTime >= ClientTime)
        {
            ClientTime = serverTime;
        }

        TimeSpan durationSinceLastUpdate = serverTime - LatestServerTime;
        LatestServerTime = serverTime;
        TimeDiffHistory[HistoryIndex] = ClientTime - serverTime;
        HistoryIndex = (HistoryIndex + 1) % TimeDiffHistory.Length;
        TimeSpan average = TimeSpan.Zero;
        foreach (TimeSpan timeSpan in TimeDiffHistory)
        {
            average += timeSpan;
        }
        // The sum is divided by all 120 slots, so until the buffer fills, zero slots left by a
        // reset pull the average toward zero.
        JitterAverage = average / TimeDiffHistory.Length;
        
        Array.Copy(TimeDiffHistory, TimeDiffHistoryCalculationHelper, TimeDiffHistory.Length);
        Array.Sort(TimeDiffHistoryCalculationHelper);
        
        JitterMedian = TimeDiffHistoryCalculationHelper[TimeDiffHistoryCalculationHelper.Length / 2];
        
        // Entry 6 of 120 in ascending order, so about 95% of the samples are at least this large.
        TimeSpan fivePercentThreshold = TimeDiffHistoryCalculationHelper[TimeDiffHistoryCalculationHelper.Length / 20];

        // If even this low sample is positive, the client is ahead nearly all the time; after a
        // second of server time the clock is pulled back by that amount. For example, a 30 ms
        // threshold moves ClientTime 30 ms earlier.
        if (fivePercentThreshold > TimeSpan.Zero)
        {
            TimeSwapTimer += (float)durationSinceLastUpdate.TotalSeconds;
            if (TimeSwapTimer >= 1f)
            {
                TimeSwapTimer = 0f;
                ClientTime -= fivePercentThreshold;
            }
        }
        else
        {
            TimeSwapTimer = 0f;
        }
    }

    /// <summary>
    /// Stores a sample marked Initial, stamped with the latest server and client times, and does
    /// not move the entity; the next AddData for this id takes the Initial path of Apply.
    /// </summary>
    public static void PredictData(Guid id, Vector3 position, Vector3 velocity, Vector3 acceleration, float accelerationScale, EntityWrapper entity)
    {
        EntityDeadReckoning value = new EntityDeadReckoning
        {
            Position = position,
            Velocity = velocity,
            Acceleration = acceleration,
            AccelerationScale = accelerationScale,
            ServerTime = LatestServerTime,
            ClientTime = ClientTime,
            Initial = true
        };

        Values[id] = value;
    }

    public static void AddData(Guid id, Vector3 position, Vector3 velocity, Vector3 acceleration, float accelerationScale, EntityWrapper entity, TimeSpan timestamp)
    {
        EntityDeadReckoning value = new EntityDeadReckoning
        {
            Position = position,
            Velocity = velocity,
            Acceleration = acceleration,
            AccelerationScale = accelerationScale,
            ServerTime = timestamp,
            ClientTime = ClientTime
        };

        if (!Values.TryGetValue(id, out EntityDeadReckoning previousData))
        {
            Apply(entity, value);
        }
        else
        {
            Apply(entity, previousData, ref value);
        }

        Values[id] = value;
    }
    
    public static void Apply(EntityWrapper entity, EntityDeadReckoning data)
    {
        entity.Position = data.Position;
        entity.Velocity = data.Velocity;
        entity.Acceleration = data.Acceleration;
        entity.AccelerationScale = data.AccelerationScale;
    }

    public static void Apply(EntityWrapper entity, EntityDeadReckoning previousData, ref EntityDeadReckoning newData)
    {
        TimeSpan serverTimeDiff = newData.ServerTime - previousData.ServerTime;
        TimeSpan actualTimeDiff = newData.ClientTime - previousData.ClientTime;
        // This is positive when a sample arrived sooner than the server spacing. For example,
        // samples 100 ms apart on the server that arrive 80 ms apart give +20 ms and lower the
        // carried TimeOffset by 20 ms.
        TimeSpan timeError = serverTimeDiff - actualTimeDiff;

        newData.TimeOffset = previousData.TimeOffset;
        newData.TimeOffset -= timeError;
        
        var delta = (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
        
        if (previousData.Initial)
        {
            Vector2 previousXYPosition = entity.Position.ToVector2();
            Apply(entity, newData);

            var offsetLoop = 0;
            // Steps physics from the new state until the XY distance from the old position is
            // within 90% of one frame's travel at the current speed, with at most 10 steps.
            while (Vector2.Distance(previousXYPosition, entity.Position.ToVector2()) > entity.Velocity.ToVector2().Length() * delta * 0.9f && offsetLoop < 10)
            {
                entity.System.SinglePhysicsStep(entity.Eid, delta);
                offsetLoop++;
            }
            
            // Hitting the cap falls back to a one-frame offset; otherwise the offset is one frame
            // for each step taken.
            if (offsetLoop >= 10)
            {
                offsetLoop = 1;
            }

            newData.TimeOffset = Globals.GameTime.ElapsedGameTime * offsetLoop;
            return;
        }
        
        var correctionTimeOffset = newData.TimeOffset;
        // Samples that have on balance arrived early leave a negative offset, which gives no extra
        // steps.
        if (correctionTimeOffset < TimeSpan.Zero)
        {
            correctionTimeOffset = TimeSpan.Zero;
        }

        if (actualTimeDiff < serverTimeDiff)
        {
            Apply(entity, newData);
        }
        else if (actualTimeDiff == serverTimeDiff)
        {
            Apply(entity, newData);
        }
        else
        {
            Apply(entity, newData);
        }
        
        
        // Converts the offset to whole frames, truncated after adding 0.25. At 16.7 ms per frame,
        // 50 ms gives 3 steps and 45 ms gives 2.
        var loops = (int)((correctionTimeOffset / Globals.GameTime.ElapsedGameTime) + 0.25);

        // More than 10 frames of catch-up is not simulated, and the entity stays at the raw
        // sample.
        if (loops > 10)
        {
            return;
        }
        
        for (int i = 0; i < loops; i++)
        {
            entity.System.SinglePhysicsStep(entity.Eid, delta);
        }
    }

    public static void Update(GameTime gameTime)
    {
        ClientTime += gameTime.ElapsedGameTime;

        EntityController.UpdateEntityInfos();
    }

    public static void Remove(Guid id)
    {
        Values.Remove(id);
    }

    public static void ClearEntityData()
    {
        Values.Clear();
    }

    /// <summary>
    /// Resets the clock and history for a new session; Values, the sorted copy and the jitter
    /// figures keep their contents until the next NewGroupOfData.
    /// </summary>
    public static void ClearForNewConnection()
    {
        LatestServerTime = default;
        ClientTime = default;
        
        Array.Clear(TimeDiffHistory);
        HistoryIndex = 0;
        TimeSwapTimer = 0f;
    }

    public static void CreateImgui()
    {
        if (ImGui.Button("Reset"))
        {
            ClearForNewConnection();
        }
        
        ImGui.SeparatorText("Dead Reckoning");
        
        ImGui.Text($"Latest Client Time: {ClientTime}");
        ImGui.Text($"Latest Server Time: {LatestServerTime}");
        
        ImGui.SeparatorText("Jitter");
        
        ImGui.Text($"Max: {TimeDiffHistoryCalculationHelper[^1]}");
        ImGui.Text($"Average: {JitterAverage}");
        ImGui.Text($"Median: {JitterMedian}");
        ImGui.Text($"Min: {TimeDiffHistoryCalculationHelper[0]}");

        float[] timeSpans = new float[TimeDiffHistory.Length];
        for (int i = 0; i < TimeDiffHistory.Length; i++)
        {
            TimeSpan timeSpan = TimeDiffHistory[i];

            // Rotates the ring so the oldest entry lands at index 0, and expresses each entry in
            // frames of the current frame time.
            timeSpans[MathExtension.Mod(i - HistoryIndex, TimeDiffHistory.Length)] = (float)(timeSpan / Globals.GameTime.ElapsedGameTime);
        }
        
        ImGui.PlotLines("", ref timeSpans[0], TimeDiffHistory.Length, 0, "History", -5, 20, new System.Numerics.Vector2(800, 100));
        
        for (int i = 0; i < TimeDiffHistoryCalculationHelper.Length; i++)
        {
            TimeSpan timeSpan = TimeDiffHistoryCalculationHelper[i];
            timeSpans[i] = (float)(timeSpan / Globals.GameTime.ElapsedGameTime);
        }
        
        ImGui.PlotLines("", ref timeSpans[0], TimeDiffHistoryCalculationHelper.Length, 0, "Sorted", -5, 20, new System.Numerics.Vector2(800, 100));
    }
}
