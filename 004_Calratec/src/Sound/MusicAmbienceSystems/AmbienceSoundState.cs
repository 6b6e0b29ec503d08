/*
 * Picks the ambience event for the current frame as FadingTrackArgs, with an empty name meaning
 * silence. Inside an interior, the world's own ambience track decides: a none marker, a direct
 * track id, or a biome marker that derives the event from nearby weather or from the building's
 * biome. Outside, the dominant weather's ambience wins over the day or night ambience of the
 * current biome. Nothing here keeps state between calls, and dt is not read.
 */
using System;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems;
using Calratec.GameModels.Systems.Weather;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Models.Worlds;
using ObteRa.Toolkit;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.MusicAmbienceSystems;

public static class AmbienceSoundState
{
    public static void SyncFullGameState()
    {
        
    }

    public static FadingTrackArgs GetTrackArgs(float dt)
    {
        // Interior worlds never fall through to the exterior rules; every path in this block
        // returns.
        if (GameState.CurrentWorld.Type == WorldModel.WorldType.Interior)
        {
            var interiorAudioTrack = InteriorWorldHandler.World.AudioWorld.AmbienceTrack;
            if (interiorAudioTrack != null! && interiorAudioTrack.Id is not null)
            {
                // The literal *none* marker asks for silence.
                if (interiorAudioTrack.Id == "*none*")
                {
                    SyncFullGameState();
                    return FadingTrackArgs.Silent;
                }

                // Any id other than the biome marker is looked up as an ambience track id.
                if (interiorAudioTrack.Id != "*biome ambience*")
                {
                    SyncFullGameState();
                    return GetFadingTrackArgsFromAmbienceId(interiorAudioTrack);
                }
                else
                {
                    var eventIdForCurrentInteriorWorld = GetEventIdForCurrentInteriorWorld();
                    if (eventIdForCurrentInteriorWorld is not null)
                    {
                        SyncFullGameState();
                        return GetFadingTrackArgsFromEventId(interiorAudioTrack, eventIdForCurrentInteriorWorld);
                    }
                }
            }

            // Reached when the track or its id is null, or when the biome marker found no event.
            SyncFullGameState();
            return FadingTrackArgs.Silent;
        }
        
        // Outside, the dominant weather wins only if it has an ambience event; otherwise the biome
        // is tried.
        if (WeatherSystem.CurrentDominantWeatherId != null &&
            ClientWeatherDatabase.Data.TryGetValue(WeatherSystem.CurrentDominantWeatherId,
                out var weather))
        {
            if (weather.AmbienceEvent != null)
            {
                SyncFullGameState();
                return new FadingTrackArgs
                {
                    EventName = weather.AmbienceEvent,
                };
            }
        }

        var currentBiome = AmbienceSystem.CurrentBiome;
        if (currentBiome is not null)
        {
            var eventId = TimeSystem.IsNight
                ? currentBiome.NightAmbienceEventId
                : currentBiome.DayAmbienceEventId;

            if (eventId is not null)
            {
                return new FadingTrackArgs
                {
                    EventName = eventId,
                };
            }
        }

        SyncFullGameState();
        return FadingTrackArgs.Silent;
    }

    /// <summary>
    /// Returns null inside a dungeon or when the current world has no resolvable building.
    /// Otherwise the first weather instance with an ambience event whose position is closer than
    /// 0.9 times its Size.X to the building centre wins; with a Size.X of 100, a distance of 85
    /// counts and 95 does not. Failing that, the building's biome category picks the day or night
    /// biome ambience.
    /// </summary>
    private static string? GetEventIdForCurrentInteriorWorld()
    {
        if (GameState.ActiveDungeon is not null)
        {
            return null;
        }
        
        if (GameState.CurrentWorld.BuildingId is { } buildingId && 
            GameState.TryGetBuilding(buildingId, out var building))
        {
            var buildingCenter = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds);

            string? weatherEventId = null;
            foreach (var weatherInstanceModel in GameState.Weathers.Values)
            {
                if (ClientWeatherDatabase.Data.TryGetValue(weatherInstanceModel.Model.WeatherId, out var weatherData))
                {
                    if (string.IsNullOrEmpty(weatherData.AmbienceEvent) == false)
                    {
                        if (Vector2.Distance(weatherInstanceModel.Model.Position, buildingCenter) <
                            weatherInstanceModel.Model.Size.X * 0.9f)
                        {
                            weatherEventId = weatherData.AmbienceEvent;
                            break;
                        }
                    }
                }
            }

            if (weatherEventId is not null)
            {
                return weatherEventId;
            }

            // Both other and any unknown category fall back to plains.
            var biomeString = building.Model.BiomeCategory switch
            {
                "plains" => "biome:plains",
                "forest" => "biome:forest",
                "desert" => "biome:desert",
                "flat" => "biome:flat",
                "ghost_land" => "biome:ghosttown",
                "interior" => "biome:interior",
                "other" => "biome:plains",
                "swamp" => "biome:swamp",
                "volcanic" => "biome:volcanic",
                _ => "biome:plains"
            };

            // Missing biome data yields null, which the caller turns into silence.
            if (BiomeDataBase.TryGetBiomeData(biomeString, out var biome))
            {
                return TimeSystem.IsNight 
                    ? biome.NightAmbienceEventId 
                    : biome.DayAmbienceEventId;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the event name comes from the track database; parameter and volume come from the
    /// world's own track args.
    /// </summary>
    private static FadingTrackArgs GetFadingTrackArgsFromAmbienceId(DorleZa.Shared.Models.WorldAudioTrack ambienceTrack)
    {
        var ambienceTrackData = AmbienceTracksDataBase.GetAmbienceTrack(ambienceTrack.Id);

        return new FadingTrackArgs
        {
            EventName = ambienceTrackData.EventName,
            Parameter = new FmodParameter(ambienceTrack.Args.Parameter, ambienceTrack.Args.ParameterValue),
            Volume = ambienceTrack.Args.Volume
        };
    }
    
    /// <summary>
    /// Works like the id-based variant, except that the event name is supplied directly.
    /// </summary>
    private static FadingTrackArgs GetFadingTrackArgsFromEventId(DorleZa.Shared.Models.WorldAudioTrack ambienceTrack, string eventId)
    {
        return new FadingTrackArgs
        {
            EventName = eventId,
            Parameter = new FmodParameter(ambienceTrack.Args.Parameter, ambienceTrack.Args.ParameterValue),
            Volume = ambienceTrack.Args.Volume
        };
    }
}
