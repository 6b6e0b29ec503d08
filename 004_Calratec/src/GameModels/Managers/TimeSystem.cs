/*
 * Keeps the local game clock and derives the hour, day and night state from it. Update advances
 * GameState.Time each frame by elapsed time, scaled by the server time scale and a config
 * multiplier; SkipDay and SetHour jump the clock directly. UpdateTimeBasedLight uses the ambience
 * curve to flag and scale light entities. With Debug set, holding H draws a 24-hour colour wheel
 * around the player.
 */
using System;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.ServerSystems;
using Calratec.GameModels.Systems;
using ObteRa.Entities;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Graphics.VisualDebug;
using Calratec.Input;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Entity;
using Shared.Entity.Components;
using LightComponent = Shared.Entity.Components.Component;

namespace Calratec.GameModels.Managers;

public static class TimeSystem
{
    public const float MorningStart = 4.0f;
    public const float MorningEnd = 6.0f;
    public const float EveningStart = 21f;
    public const float EveningEnd = 22.5f;

    public static bool Debug;
    
    public static float Hour
    {
        get
        {
            // Outside the exterior world, an interior with locked time reports its fixed lighting
            // hour instead of the clock.
            if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior &&
                OldInteriorWorldHandler.MainWorld.SharedWorld.LightingProperties.LockTime)
            {
                return OldInteriorWorldHandler.MainWorld.SharedWorld.LightingProperties.Hour;
            }

            return (float)GameState.Time.TimeOfDay.TotalHours;
        }
    }

    /// <summary>
    /// Counts whole days since DateTime.MinValue, so the value keeps rising across months and
    /// years.
    /// </summary>
    public static int Day => (GameState.Time - DateTime.MinValue).Days;

    public static bool IsNight => TimeServerSystem.HourIsNight(Hour);
    
    public static void Update(GameTime gameTime)
    {
        var previousDay = GameState.Time.Day;

        GameState.Time += gameTime.ElapsedGameTime * TimeServerSystem.TimeScale * GameState.Config.DayNightCycleSpeedMultiplier;

        if (GameState.Time.Day != previousDay)
        {
            HandleNewDay();
        }

        if (Debug && InputManager.Down(Keys.H))
        {
            DrawColorTest();
        }
    }

    public static void HandleNewDay()
    { }

    public static void SkipDay()
    {
        GameState.Time = GameState.Time.Date.AddDays(1);
        HandleNewDay();
    }

    public static void SetHour(double hour)
    {
        // Clamps to just under 24 hours so that adding to the date cannot roll into the next day;
        // an input of 30 becomes 23.999.
        if (hour >= 24)
        {
            hour = 23.999f;
        }

        GameState.Time = GameState.Time.Date + TimeSpan.FromHours(hour);
    }

    public static void DrawColorTest()
    {
        var screenSpacePlayer = Globals.Game.Player.Position.ToScreenSpace();

        const float steps = 0.1f;
        const int pointCount = 24;

        // Places one point per tenth of an hour over 24 hours; hour t maps to t/24 of a full turn,
        // shifted back a quarter turn.
        for (var t = 0f; t < pointCount; t += steps)
        {
            var dir = VectorExtension.AngleToVector(t / pointCount * MathHelper.Pi * 2 - MathHelper.PiOver2);

            var color = AmbienceSystem.GetAmbientColor(t).ToColor();

            var radius = 120;

            VisualDebug.Circle(screenSpacePlayer + dir * radius, 2, color);

            // Draws a tick on each half hour; the tolerance absorbs the rounding that builds up
            // from adding 0.1 repeatedly, so t near 1.5 gives t*2 % 1 near 0.
            if (t*2 % 1 < 0.01f || t*2 % 1 > 0.99f)
            {
                VisualDebug.Line(screenSpacePlayer + dir * radius, screenSpacePlayer + dir * (radius + 16), color);
            }
        }

        var currentTimeDir = VectorExtension.AngleToVector((float)GameState.Time.TimeOfDay.TotalHours / pointCount * MathHelper.Pi * 2 - MathHelper.PiOver2);
        VisualDebug.Line(screenSpacePlayer + currentTimeDir * 16, screenSpacePlayer + currentTimeDir * (120 - 16), Color.White);

        VisualDebugText.Draw(screenSpacePlayer, $"Hour: {Hour:F}, Day: {Day}, Night: {IsNight}", Color.White, PixelSpriteFont.Arial, Vector2.One);
    }

    public static void UpdateTimeBasedLight(EntityWrapper entity)
    {
        // Interiors without time-based lights keep the flag set but leave the colour unscaled.
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior && !OldInteriorWorldHandler.MainWorld.SharedWorld.LightingProperties.TimeBasedLights)
        {
            entity.MaskRef.SetFlag(LightComponent.LightHasTimeBasedMask);
            return;
        }

        var timeBasedLightCurve = AmbienceSystem.GetTimeBasedLightCurve();

        // A curve of zero or less clears the flag; otherwise the flag is set and the colour is
        // multiplied by the curve, so 0.5 halves it.
        if (timeBasedLightCurve <= 0)
        {
            entity.MaskRef.RemoveFlag(LightComponent.LightHasTimeBasedMask);
            return;
        }

        entity.MaskRef.SetFlag(LightComponent.LightHasTimeBasedMask);

        entity.LightSourceColor *= timeBasedLightCurve;
    }
}
