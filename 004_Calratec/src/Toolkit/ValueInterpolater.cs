/*
 * Runs timed value animations: StartEnd and StartDiff queue an item, and Update, called once per
 * frame, advances every item by the elapsed seconds, passes the eased value to its setter, then
 * drops finished items. Values are computed as doubles and converted to T with Convert.ChangeType,
 * so T must be convertible from double.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Calratec.Toolkit;

public static class ValueInterpolater
{
    private static readonly List<IInterpolater> List = new();

    public static void Update(GameTime gt)
    {
        var dt = gt.ElapsedGameTime.TotalSeconds;
        foreach (var f in List)
        {
            f.Interpolate(dt);
        }

        // Get rid of all finished items in list
        List.RemoveAll(item => item.IsDone());
    }

    public static void StartEnd<T>(AutoInterpolater<T> setter, double start, double end, double time,  InterpolateFunctions function = InterpolateFunctions.Linear)
    {
        List.Add(new InterpolaterStruct<T>(setter,start,end,time,function));
    }
    
    public static void StartDiff<T>(AutoInterpolater<T> setter, double start, double diff, double time,  InterpolateFunctions function = InterpolateFunctions.Linear)
    {
        // The end value is start + diff; start 10 with diff 5 animates from 10 to 15.
        List.Add(new InterpolaterStruct<T>(setter, start, start + diff, time, function));
    }
}

/// <summary>
/// Held boxed in the interpolator list, so the Progress and Done changes made by Interpolate
/// persist in the boxed copy.
/// </summary>
public struct InterpolaterStruct<T> : IInterpolater
{
    public readonly AutoInterpolater<T> Setter;

    public readonly double Start;
    public readonly double Diff;
    public double Progress;

    public readonly double Time;
    private readonly InterpolateFunctions _method;
    public bool Done;

    public InterpolaterStruct(AutoInterpolater<T> setter, double start, double end, double time, InterpolateFunctions method = InterpolateFunctions.Linear)
    {
        Setter = setter;
        Start = start;
        Diff = end - start;
        Progress = 0;

        Time = time;

        _method = method;

        Done = false;
    }

    public void Interpolate(double dt)
    {
        Progress += dt;

        var normTime = Progress / Time;
        // Past the duration, the value is clamped to exactly the end and the item is marked done;
        // with Time 2, Progress 2.5 gives normTime 1. A Time of 0 finishes on the first update
        // with positive dt.
        if (normTime > 1)
        {
            normTime = 1;
            Done = true;
        }
        else
        {
            switch (_method)
            {
                case InterpolateFunctions.Linear:
                    break;
                case InterpolateFunctions.Smoother:
                    // Smootherstep, 6t^5 - 15t^4 + 10t^3: it maps 0 to 0, 0.5 to 0.5 and 1 to 1,
                    // with zero slope at both ends.
                    normTime = normTime * normTime * normTime * (normTime * (normTime * 6 - 15) + 10);
                    break;
                default:
                    break;
            }
        }

        // For an integer T, the double is rounded by the conversion rather than truncated.
        Setter.Invoke((T)Convert.ChangeType(Start + normTime * Diff, typeof(T)));
    }

    public bool IsDone()
    {
        return Done;
    }
}
