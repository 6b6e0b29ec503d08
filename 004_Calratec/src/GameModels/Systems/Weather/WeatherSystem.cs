/*
 * Runs client-side weather each frame. UpdateWeather moves and ages each weather instance and
 * drops expired ones. UpdateWeatherCheck runs on a short tick: it measures how much of the camera
 * view each weather covers, rebuilds the active ambience-handler and controller collections from
 * that, and picks one dominant weather whose ambience event overrides the ambience.
 * UpdateWeatherHandlers, BeforeRender and the Draw methods use those collections, and the Get
 * methods blend the active handlers' light, colour, wind and wetness with the normal-weather
 * handler through AmbienceSystem.GetAmbienceMix. All of this state is static and shared, and Reset
 * clears it along with the ambience override.
 */
using Calratec.Ambience;
using System.Collections.Generic;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Weather;
using ObteRa.Models.Worlds;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Calratec.Database;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Weather;
using ImGuiNET;

namespace Calratec.GameModels.Systems.Weather;

public static class WeatherSystem
{
    /// <summary>
    /// Collects dt between checks. It is reduced by one tick instead of being zeroed, so leftover
    /// time carries over into the next check.
    /// </summary>
    private static float _weatherCheckTimer;
    /// <summary>
    /// 33 / 1000 = 0.033, about thirty checks for each unit of dt-time.
    /// </summary>
    private const float WeatherCheckTickTime = 33f / 1000f;
    /// <summary>
    /// Keyed by weather id. It is cleared and refilled on every outdoor check, and
    /// UpdateWeatherHandlers drops entries whose fade has gone inactive.
    /// </summary>
    private static readonly Dictionary<string, IBiomeAmbience> ActiveWeatherAmbianceHandlers = new();
    /// <summary>
    /// The visible weathers that have a presentation controller. It is rebuilt on each check and
    /// read by UpdateActiveWeatherControllers and BeforeRender.
    /// </summary>
    private static readonly List<ClientWeatherInstanceModel> ActiveWeatherControllers = new();
    /// <summary>
    /// The id whose ambience event currently overrides the ambience; null means none. It is written
    /// only by OnPlayerEnteredWeather and Reset.
    /// </summary>
    public static string CurrentDominantWeatherId;
    /// <summary>
    /// Strikes collected for the current frame. DrawOverScreen merges them into one full-screen
    /// flash and then empties the list, so a strike must be added again on every frame it should
    /// show.
    /// </summary>
    public static readonly List<LightningStrike> LightningStrikeList = [];
    public static bool Debug = false;
    /// <summary>
    /// A scratch dictionary reused on every check so no new one is allocated. Its values start as
    /// raw overlap areas and are then overwritten in place with normalized strengths.
    /// </summary>
    private static readonly Dictionary<string, float> ReUseCheckDictionary = [];

    public static void UpdateWeather(float dt)
    {
        // While paused, weathers neither move nor age, so none of them expire locally.
        if (GameState.Config.PauseWeatherSystem) return;

        foreach (var w in GameState.Weathers.Values)
        {
            var model = w.Model;
            // The position moves by velocity times frame time; for example, velocity (10, 0) with
            // dt 0.5 moves the weather 5 units along X. Timer counts age up to LifeLength.
            model.Position += model.Velocity * dt;
            model.Timer += dt;
            if (model.Timer >= model.LifeLength)
            {
                WeatherController.RemoveWeather(w.Model.Id, false); // No need to send message, server will send.
            }
        }
    }

    public static void UpdateWeatherCheck(float dt, bool makeNextCheckImmediately)
    {
        _weatherCheckTimer += dt;
        // A check runs once a full tick has built up, or whenever the caller forces one. A forced
        // check still subtracts a whole tick, so the timer can go below zero and the next regular
        // check comes later; for example, 0.01 becomes -0.023.
        if (_weatherCheckTimer < WeatherCheckTickTime && makeNextCheckImmediately == false) return;
        _weatherCheckTimer -= WeatherCheckTickTime;
        
        // Stays null unless the outdoor branch picks a weather. In any other world, a dominant
        // weather left over from before is therefore cleared at the end.
        string primaryWeatherId = null;
        #region Search for Primary Weather Ambience
        if (GameState.CurrentWorld.Id == GameState.OutsideWorldId)
        {
            var cameraHitbox = Globals.Game.Camera.HitBox;
            // The camera area is the denominator that turns summed overlap values into fractions
            // of the view.
            var cameraHitBoxArea = cameraHitbox.Area;
               
            var left = cameraHitbox.X;
            var right = cameraHitbox.Right;
            var top = cameraHitbox.Y;
            var bottom = cameraHitbox.Bottom;
            var cameraCenter = cameraHitbox.Center;

            // Reset Weather Controllers
            ActiveWeatherControllers.Clear();
            
            // Calculate Weather Strengths
            {
                var ambienceWeatherStrengths = ReUseCheckDictionary;
                ambienceWeatherStrengths.Clear();

                float totalStrength = 0f;
                foreach (var clientWeather in GameState.Weathers.Values)
                {
                    var weather = clientWeather.Model;
                    // A zero-size rectangle at the weather centre, grown by the radius Size.X. It
                    // gives a cheap bounding test that rejects weathers clearly outside the view
                    // before the exact overlap is computed.
                    var weatherHitBox = new RectangleF(weather.Position, Vector2.Zero);
                    weatherHitBox.Inflate(weather.Size.X, weather.Size.X);
                    
                    if (cameraHitbox.Intersects(weatherHitBox) == false) continue;

                    // The helper gets the camera edges and a circle with centre Position and
                    // radius Size.X. Its result is later divided by the camera area, so it serves
                    // as the covered area in world units.
                    float weatherStrength = CandideMathHelper.GetCircleRectangleIntersectingArea(left, right, top, bottom, weather.Position.X, weather.Position.Y, weather.Size.X);
                    
                    // The strength is scaled by smoothed ramps on Timer: one rising between 0 and
                    // 10, and one falling between LifeLength - 10 and LifeLength. For example,
                    // with LifeLength 60, only the ranges 0–10 and 50–60 fade the weather.
                    weatherStrength *= CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(weather.Timer, 0f, 10f));
                    weatherStrength *= CandideMathHelper.Smooth(CandideMathHelper.From1To0Between(weather.Timer, weather.LifeLength - 10f, weather.LifeLength));

                    if (weatherStrength <= 0.1f) continue;
                    
                    // A distance factor. The bounds are passed far edge first, 1.2 radii and then
                    // 0.65 radii, so the factor grows as the camera centre moves closer to the
                    // weather.
                    var areaMultiplier = CandideMathHelper.From0To1Between(Vector2.Distance(cameraCenter, weather.Position), weather.Size.X * 1.2f,
                        weather.Size.X * 0.65f);
                    weatherStrength *= areaMultiplier;
                    
                    if (weatherStrength <= 0.1f) continue;

                    // Only weathers with an ambience handler add to totalStrength and to the tally
                    // for their id. Several instances of one id add up; for example, overlaps of
                    // 300 and 200 give 500.
                    if (clientWeather.HasAmbienceHandler)
                    {
                        totalStrength += weatherStrength;

                        // Only tally up strengths for ambience handlers. Those get unloaded.
                        var weatherId = weather.WeatherId;
                        if (ambienceWeatherStrengths.TryGetValue(weatherId, out var currentStrength) == false)
                        {
                            ambienceWeatherStrengths[weatherId] = weatherStrength;
                        }
                        else
                        {
                            ambienceWeatherStrengths[weatherId] = currentStrength + weatherStrength;
                        }
                    }
                    
                    // Load up controller logic for presentation!
                    if (clientWeather.Controller != null)
                    {
                        // The controller strength is a fraction of the camera area. It is taken
                        // before the area may be raised to totalStrength below, so controllers are
                        // never renormalized.
                        clientWeather.Strength = weatherStrength / cameraHitBoxArea;
                        ActiveWeatherControllers.Add(clientWeather);
                    }
                }

                // This causes weather to be hella sensitive. So please, don't use the same biomes for everything.
                if (totalStrength > cameraHitBoxArea)
                {
                    cameraHitBoxArea = totalStrength;
                }

                // Update Weather Handlers
                ActiveWeatherAmbianceHandlers.Clear();
                // Each tally is normalized in place, then the id's ambience handler from the
                // database is registered and given its strength through its fade handler. Ids not
                // in the database, or without a handler, keep their normalized value, which can
                // still win dominance below, but they get no handler.
                foreach (var (key, strength) in ambienceWeatherStrengths)
                {
                    var weatherStrength = strength / cameraHitBoxArea;
                    ambienceWeatherStrengths[key] = weatherStrength;
                    if (ClientWeatherDatabase.Data.TryGetValue(key, out var weatherData) == false) continue;
                    var ambience = weatherData.AmbienceHandler;
                    if (ambience == null) continue;
                    
                    ActiveWeatherAmbianceHandlers.Add(key, ambience);
                    ambience.FadeHandler.SetStrength(weatherStrength);
                }

                // Set Primary Weather Ambience
                var primaryWeatherStrength = 0f;
                // The current dominant weather keeps its normalized strength only if that is at
                // least 0.26. Below that it counts as 0, which makes it easy to replace or lets it
                // lapse.
                if (CurrentDominantWeatherId != null)
                {
                    ambienceWeatherStrengths.TryGetValue(CurrentDominantWeatherId, out primaryWeatherStrength);
                    if (primaryWeatherStrength < .26f) primaryWeatherStrength = 0f;
                }
                    
                float strongestStrength = 0f;
                string strongestId = null;
                // Finds the strongest id other than the current dominant one. Only a strictly
                // greater value replaces the best so far, so on a tie the first id found stays.
                foreach (var (key, strength) in ambienceWeatherStrengths)
                {
                    if (key == CurrentDominantWeatherId || strength <= strongestStrength) continue;
                    strongestStrength = strength;
                    strongestId = key;
                }
    
                // A challenger takes over if it is more than 2.5 times the dominant strength, or
                // above 0.61 on its own. For example, a dominant at 0.3 against a challenger at
                // 0.7: 0.7 is below 0.75 but above 0.61, so it switches. With no current dominant,
                // only the 0.61 rule applies.
                if ((CurrentDominantWeatherId != null && strongestStrength > primaryWeatherStrength * 2.5f) || strongestStrength > .61f)
                {
                    primaryWeatherId = strongestId;
                }

                // Otherwise the current weather stays dominant if it kept a non-zero strength. If
                // neither rule holds, the id stays null and the dominant weather is cleared.
                if (primaryWeatherId == null && primaryWeatherStrength > 0f)
                {
                    primaryWeatherId = CurrentDominantWeatherId;
                }
            }
        }
        else if (GameState.CurrentWorld.Type == WorldModel.WorldType.Dungeon)
        {
                // In a dungeon, all handlers and controllers are dropped at once instead of being
                // left to fade.
                primaryWeatherId = null;
                ActiveWeatherAmbianceHandlers.Clear();
                ActiveWeatherControllers.Clear();
        }

        // The override is applied only when the dominant id changes, not on every tick.
        if (CurrentDominantWeatherId != primaryWeatherId)
        {
            OnPlayerEnteredWeather(primaryWeatherId);
        }
        #endregion
    }

    public static void UpdateActiveWeatherControllers(float dt)
    {
        foreach (var weather in ActiveWeatherControllers)
        {
            weather.Controller?.Update(weather, dt);
        }
    }

    public static void BeforeRender()
    {
        foreach (var weather in ActiveWeatherControllers)
        {
            weather.Controller?.BeforeRender(weather);
        }
    }

    /// <summary>
    /// Stores the new dominant id and sets the ambience override to that weather's database
    /// ambience event. A null id, or one missing from the database, clears the override instead.
    /// </summary>
    private static void OnPlayerEnteredWeather(string weatherId)
    {
        CurrentDominantWeatherId = weatherId;

        if (weatherId == null || ClientWeatherDatabase.Data.TryGetValue(weatherId, out var data) == false)
        {
            AmbienceSystem.SetWeatherAmbienceOverride(null, false);
            return;
        }

        AmbienceSystem.SetWeatherAmbienceOverride(data.AmbienceEvent, false);
    }

    /// <summary>
    /// Empties the shared collections and the dominant id, and clears the override. Here the second
    /// argument is true, where OnPlayerEnteredWeather passes false.
    /// </summary>
    public static void Reset()
    {
        ActiveWeatherAmbianceHandlers.Clear();
        ActiveWeatherControllers.Clear();
        LightningStrikeList.Clear();
        CurrentDominantWeatherId = null;
        AmbienceSystem.SetWeatherAmbienceOverride(null, true);
    }
    
    /// <summary>
    /// Advances each handler's fade. A handler whose fade has reached Inactive is removed before
    /// its OnUpdate runs, and the next check adds it back if its weather is still in view.
    /// Controllers are updated after that.
    /// </summary>
    public static void UpdateWeatherHandlers(float dt)
    {
        foreach (var (key, value) in ActiveWeatherAmbianceHandlers)
        {
            value.FadeHandler.Update(dt);
            
            if (value.FadeHandler.State == FadeHandler.FadeState.Inactive)
            {
                ActiveWeatherAmbianceHandlers.Remove(key);
                continue;
            }
            
            value.OnUpdate(dt);
        }

        UpdateActiveWeatherControllers(dt);
    }
    
    public static void DrawOverTiles(SpriteBatch batch, in Matrix cameraScaleMatrix)
    {
        // Weather is drawn only in exterior mode; the handlers stay active otherwise.
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior) return;
        
        foreach (var handler in ActiveWeatherAmbianceHandlers.Values)
        {
            handler.DrawOverTiles(batch, cameraScaleMatrix);
        }
    }
    
    public static void DrawOverScreen(SpriteBatch batch)
    {
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior) return;
        
        foreach (var handler in ActiveWeatherAmbianceHandlers.Values)
        {
            handler.DrawOverScreen(batch);
        }

        // Each unfinished strike adds Alpha^5, and the fifth root of the sum becomes the overlay
        // alpha. One strike at 0.8 gives 0.8. Two at 0.8 give (2 × 0.328)^0.2 ≈ 0.92. Extra
        // strikes brighten less than linearly, and the brightest strike dominates.
        if (LightningStrikeList.Count > 0)
        {
            var lightningStrength = 0f;
            foreach (var strike in LightningStrikeList)
            {
                if(strike.IsDone) continue;
                lightningStrength += MathF.Pow(strike.Alpha, 5f);
            }

            if (lightningStrength > 0f)
            {
                var rate = MathF.Pow(lightningStrength, .2f);
                if (rate.IsWonky() == false)
                {
                    // Stretches a 1×1 source texel of the flash texture over the whole viewport,
                    // tinted white at the computed alpha.
                    batch.Draw(LightningStrike.LightningFlashTexture, 
                        new Rectangle(0, 0, Globals.GraphicsDevice.Viewport.Width, Globals.GraphicsDevice.Viewport.Height),
                        new Rectangle(0, 0, 1, 1), new Color(Color.White, rate));   
                }
            }
        }

        LightningStrikeList.Clear();
    }
    
    public static void DrawOverWorld(SpriteBatch batch)
    {
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior) return;
        
        foreach (var handler in ActiveWeatherAmbianceHandlers.Values)
        {
            handler.DrawOverWorld(batch);
        }
    }
    
    /// <summary>
    /// Blends the active handlers' ambient colours by strength in Oklab: each colour goes from sRGB
    /// to linear to Oklab, is summed with its weight and divided by the total weight, then is
    /// converted back. This averages in a perceptual space instead of raw sRGB. The normal-weather
    /// handler is passed as the fallback source.
    /// </summary>
    public static Vector3 GetAmbientcolor(float hour)
    {
        return AmbienceSystem.GetAmbienceMix(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetAmbientColor(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetAmbientColor(hour2),
            (mixValue, value, strength) =>
            {
                mixValue += OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value)) * strength;
                return (mixValue, strength);
            },
            (mixValue, weighting) =>
            {
                mixValue /= weighting;
                mixValue = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue));
                return mixValue;
            }
        );
    }

    /// <summary>
    /// Scalar curves weight each handler by QuintInOut of its strength, so weak handlers count for
    /// little and strong ones count almost fully. The eased weight is returned, so the final divide
    /// uses the eased total.
    /// </summary>
    public static float GetWeatherBasedTimeBasedLightCurve(float hour)
    {
        return AmbienceSystem.GetAmbienceMix(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetTimeBasedLightCurve(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetTimeBasedLightCurve(hour2),
            (mixValue, value, strength) =>
            {
                var s = InterpolationHelper.QuintInOut(strength);
                mixValue += value * s;
                return (mixValue, s);
            },
            (mixValue, weighting) =>
            {
                mixValue /= weighting;
                return mixValue;
            }
        );
    }

    /// <summary>
    /// Wind is blended with the same eased weighting as the light curve.
    /// </summary>
    public static float GetWeatherBasedWind(float hour)
    {
        return AmbienceSystem.GetAmbienceMix(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetWind(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetWind(hour2),
            (mixValue, value, strength) =>
            {
                var s = InterpolationHelper.QuintInOut(strength);
                mixValue += value * s;
                return (mixValue, s);
            },
            (mixValue, weighting) =>
            {
                mixValue /= weighting;
                return mixValue;
            }
        );
    }
    
    /// <summary>
    /// Wetness is blended with the same eased weighting as the light curve.
    /// </summary>
    public static float GetWeatherBasedWetness(float hour)
    {
        return AmbienceSystem.GetAmbienceMix(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetWetness(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetWetness(hour2),
            (mixValue, value, strength) =>
            {
                var s = InterpolationHelper.QuintInOut(strength);
                mixValue += value * s;
                return (mixValue, s);
            },
            (mixValue, weighting) =>
            {
                mixValue /= weighting;
                return mixValue;
            }
        );
    }
    
    /// <summary>
    /// The colour is blended in Oklab with raw strengths. Directions are summed by weight and
    /// renormalized. If the sum can't be normalized, for example when two opposite directions
    /// cancel to zero, the normal handler's direction for this hour is used.
    /// </summary>
    public static (Vector3 sunColor, Vector3 sunDir) GetWeatherSunColorAndDirection(float hour)
    {
        return AmbienceSystem.GetAmbienceMix<(Vector3 sunColor, Vector3 sunDir)>(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetSunColorAndDirection(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetSunColorAndDirection(hour2),
            (mixValue, value, strength) =>
            {
                mixValue.sunColor += OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value.sunColor)) * strength;
                mixValue.sunDir += value.sunDir * strength;
                return (mixValue, strength);
            },
            (mixValue, weighting) =>
            {
                mixValue.sunColor /= weighting;
                mixValue.sunColor = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue.sunColor));

                if (mixValue.sunDir.TryNormalize(out mixValue.sunDir) == false)
                {
                    mixValue.sunDir = NormalWeatherAmbienceHandler.Instance.GetSunColorAndDirection(hour).Item2;
                }
                
                return mixValue;
            }
        );
    }
    
    /// <summary>
    /// Works like the sun blend. A moon direction that can't be normalized falls back to the normal
    /// handler's moon direction.
    /// </summary>
    public static (Vector3 moonColor, Vector3 moonDir) GetWeatherMoonColorAndDirection(float hour)
    {
        return AmbienceSystem.GetAmbienceMix<(Vector3 moonColor, Vector3 moonDir)>(
            ActiveWeatherAmbianceHandlers,
            hour,
            (ambience, f) => ambience.GetMoonColorAndDirection(f),
            hour2 => NormalWeatherAmbienceHandler.Instance.GetMoonColorAndDirection(hour2),
            (mixValue, value, strength) =>
            {
                mixValue.moonColor += OkColorHelper.linear_srgb_to_oklab(OkColorHelper.srgb_to_linear_srgb(value.moonColor)) * strength;
                mixValue.moonDir += value.moonDir * strength;
                return (mixValue, strength);
            },
            (mixValue, weighting) =>
            {
                mixValue.moonColor /= weighting;
                mixValue.moonColor = OkColorHelper.linear_srgb_to_srgb(OkColorHelper.oklab_to_linear_srgb(mixValue.moonColor));

                if (mixValue.moonDir.TryNormalize(out mixValue.moonDir) == false)
                {
                    mixValue.moonDir = NormalWeatherAmbienceHandler.Instance.GetMoonColorAndDirection(hour).Item2;
                }
                
                return mixValue;
            }
        );
    }

    /// <summary>
    /// Debug panel. The hour slider runs from -12 to 36 and wraps into 0–24: -3 becomes 21 % 24 =
    /// 21, and 30 becomes 54 % 24 = 6. The new time keeps the current date, is sent through
    /// TimeService and is also set locally.
    /// </summary>
    public static void CreateImgui()
    {
        const string fmt = "%.2f";
        float hour = TimeSystem.Hour;
        ImGui.SliderFloat("Hour", ref hour, -12f, 36f, fmt);
        if (System.Math.Abs(hour - TimeSystem.Hour) > 0.0001f)
        {
            var fixedHour = (hour + 24f) % 24f;
            var newTime = GameState.Time.Date + TimeSpan.FromHours(fixedHour);
            TimeService.SendTime(new TimeMessage
            {
                Time = newTime,
            });
            GameState.Time = newTime;
        }

        // Each config change writes to the shared GameState.Config and then sends the whole config
        // through GameStateService.
        float timeSpeed = GameState.Config.DayNightCycleSpeedMultiplier;
        ImGui.SliderFloat("Time Speed", ref timeSpeed, 0f, 2f);
        if (System.Math.Abs(timeSpeed - GameState.Config.DayNightCycleSpeedMultiplier) > 0.0001f)
        {
            GameState.Config.DayNightCycleSpeedMultiplier = timeSpeed;
            GameStateService.Send_UpdateGameConfig(GameState.Config);
        }
        
        bool pauseWeatherSystem = GameState.Config.PauseWeatherSystem;
        ImGui.Checkbox("Pause Weather", ref pauseWeatherSystem);
        if (pauseWeatherSystem != GameState.Config.PauseWeatherSystem)
        {
            GameState.Config.PauseWeatherSystem = pauseWeatherSystem;
            GameStateService.Send_UpdateGameConfig(GameState.Config);
        }
        
        bool pauseWholeWorld = GameState.Config.PauseWorld;
        ImGui.Checkbox("Pause Whole World", ref pauseWholeWorld);
        if (pauseWholeWorld != GameState.Config.PauseWorld)
        {
            GameState.Config.PauseWorld = pauseWholeWorld;
            GameStateService.Send_UpdateGameConfig(GameState.Config);
        }
        
        ImGui.Checkbox("Debug Weather", ref Debug);
        if (Debug)
        {
            ImGui.Text("Current Dominant Weather: " + CurrentDominantWeatherId);
            ImGui.Text("Current Weather Strengths:");
            foreach (var (key, value) in ActiveWeatherAmbianceHandlers)
            {
                ImGui.Text($"{key}: {value.FadeHandler.Strength}");
            }
        }
        
        
        ImGui.CollapsingHeader("Set Weather");
        
        foreach (var weatherId in ClientWeatherDatabase.Data.Keys)
        {
            // The Set buttons spawn the chosen weather at the player with ClearOtherWeather true.
            // The Add buttons below do the same but keep existing weather.
            if (ImGui.Button($"{weatherId}"))
            {
                WeatherService.SendCheatWeather(new CheatWeatherMessage
                {
                    Position = Globals.Game.Player.Position2,
                    WeatherId = weatherId,
                    Velocity = Vector2.Zero,
                    ClearOtherWeather = true
                });
            }
        }
        
        ImGui.CollapsingHeader("Add Weather");
        
        foreach (var weatherId in ClientWeatherDatabase.Data.Keys)
        {
            if (ImGui.Button($"Add {weatherId}"))
            {
                WeatherService.SendCheatWeather(new CheatWeatherMessage
                {
                    Position = Globals.Game.Player.Position2,
                    WeatherId = weatherId,
                    Velocity = Vector2.Zero,
                    ClearOtherWeather = false
                });
            }
        }
    }
}
