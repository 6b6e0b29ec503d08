using System;
using Microsoft.Xna.Framework;
using Shared;

namespace Shared.Models.Weather;

/// <summary>
/// Mutable state for one active weather instance. Id tells apart instances that share the same
/// WeatherId.
/// </summary>
public class WeatherInstanceModel
{
    public Guid Id;
    public string WeatherId;
    public float Timer;
    public float LifeLength; // -1 for infinite
    public bool DoNotAutoRemove;
    public Vector2 Position; // center in pixel
    public Vector2 Velocity; // in pixel. Multiply by delta
    public Vector2 Size;
    public float Angle; // in positive degrees
}
