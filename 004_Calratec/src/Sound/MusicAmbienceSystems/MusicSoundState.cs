/*
 * Chooses the music event for each frame in a fixed priority order: a hold timer, an override
 * event, a nearby boss fight, a started raid on the current town, the interior's own track, an
 * active dungeon, and then biome music outside. Static fields carry state across frames: the
 * chosen biome group event and its remaining time, the hold timer and the dawn request flag. Most
 * higher-priority branches clear the biome choice, so returning outside makes a fresh pick.
 * SyncFullGameState resets all of these.
 */
using System.Linq;
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Models.Boss;
using Shared.Data;
using Shared.Models.Raids;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.MusicAmbienceSystems;

public static class MusicSoundState
{
    /// <summary>
    /// When non-empty, this plays over everything except an active hold timer.
    /// </summary>
    public static string? OverridingEvent;
    private static string? _currentMusicGroupChosenEvent;
    private static float _currentMusicGroupChosenTimer;
    /// <summary>
    /// Consumed by the first daytime exterior frame in a plains or forest biome, which then starts
    /// the dawn piece.
    /// </summary>
    public static bool ShouldPlayHopefulStartOfDay;
    /// <summary>
    /// Seconds left during which the previous track keeps playing unchanged; set by
    /// KeepPlayingCurrentSoundFor.
    /// </summary>
    private static float _keepPlayingCurrentMusicTimer;
    
    public static FadingTrackArgs GetTrackArgs(float dt)
    {
        // The check comes before the decrement, so a 0.5 second hold with a dt of 0.2 holds three
        // frames (0.3, 0.1, -0.1) and the fourth frame proceeds.
        if (_keepPlayingCurrentMusicTimer > 0f)
        {
            _keepPlayingCurrentMusicTimer -= dt;
            return new FadingTrackArgs { KeepPlayingPrevious = true };
        }
        
        if (string.IsNullOrEmpty(OverridingEvent) == false)
        {
            return new FadingTrackArgs
            {
                EventName = OverridingEvent
            };
        }

        var bossFight = GetRelevantBossFight();
        // A boss without a music event name falls through to the raid and later rules.
        if (bossFight != null)
        {
            var boss = BossDataBase.GetBossOrNull(bossFight.BossId);
            
            if (string.IsNullOrEmpty(boss?.BossMusicEventName) == false)
            {
                ClearBiomeMusic();
                var bossTrackArgs = new FadingTrackArgs
                {
                    EventName = boss.BossMusicEventName
                };
                if (bossFight.ForceBossMusicParameter is not null)
                {
                    // The forced value is cast to int and sent as the Transition parameter.
                    bossTrackArgs.Parameter = new FmodParameter("Transition", (int)bossFight.ForceBossMusicParameter);
                }

                return bossTrackArgs;
            }
        }

        if (IsNearRaid())
        {
            ClearBiomeMusic();
            return new FadingTrackArgs
            {
                EventName = "event:/music/raid/raid"
            };
        }

        var interiorAudioWorld = GetAudioWorld();
        if (interiorAudioWorld != null)
        {
            if (string.IsNullOrEmpty(interiorAudioWorld.MusicTrack?.Id) == false)
            {
                // The literal *none* marker means silence; any other id is looked up as a music
                // track.
                if (interiorAudioWorld.MusicTrack.Id == "*none*")
                {
                    ClearBiomeMusic();
                    return FadingTrackArgs.Silent;
                }

                ClearBiomeMusic();
                return GetFadingTrackArgsFromMusicId(interiorAudioWorld.MusicTrack);
            }
        }

        if (GameState.ActiveDungeon is not null)
        {
            ClearBiomeMusic();
            return new FadingTrackArgs { EventName = "event:/music/dungeon/Dungeon" };
        }

        var currentBiome = AmbienceSystem.CurrentBiome;
        // Biome music is chosen only in exterior mode.
        if (currentBiome is not null && WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            MusicGroupData? musicGroupData;
            string musicEventFallback;

            var playStartOfDay = TimeSystem.IsNight == false &&
                                 currentBiome.BiomeCategory is "plains" or "forest";

            if (playStartOfDay)
            {
                // The dawn piece starts when requested and then holds for a timer drawn from
                // ParticleRandom.Next(200, 360).
                if (ShouldPlayHopefulStartOfDay || _currentMusicGroupChosenEvent == "event:/music/dawn/dawn")
                {
                    if (ShouldPlayHopefulStartOfDay)
                    {
                        ShouldPlayHopefulStartOfDay = false;
                        _currentMusicGroupChosenTimer = Globals.ParticleRandom.Next(200, 360);
                        _currentMusicGroupChosenEvent = "event:/music/dawn/dawn";
                        return new FadingTrackArgs
                        {
                            EventName = "event:/music/dawn/dawn"
                        };
                    }
                    
                    // Once that timer runs out, or once night falls, dawn is dropped below unless
                    // the current music group lists it.
                    _currentMusicGroupChosenTimer -= dt;
                    if (_currentMusicGroupChosenTimer > 0)
                    {
                        return new FadingTrackArgs
                        {
                            EventName = "event:/music/dawn/dawn"
                        };
                    }
                }
            }
            
            if (TimeSystem.IsNight)
            {
                musicGroupData = MusicGroupDataBase.GetMusicGroupDataOrNull(currentBiome.NightMusicGroup); 
                musicEventFallback = "event:/music/night/village_night";
            }
            else
            {
                musicGroupData = MusicGroupDataBase.GetMusicGroupDataOrNull(currentBiome.DayMusicGroup);
                musicEventFallback = "event:/music/day/village";
            }

            // With no group or an empty one, the fixed village fallback plays and the remembered
            // choice is cleared.
            if (musicGroupData is null || musicGroupData.EventNames.Length == 0)
            {
                _currentMusicGroupChosenEvent = null;
                return new FadingTrackArgs
                {
                    EventName = musicEventFallback
                };
            }
            
            if (_currentMusicGroupChosenEvent is not null)
            {
                // The dawn path above may already have decremented the timer this frame.
                _currentMusicGroupChosenTimer -= dt;
                
                // The chosen event survives only while it belongs to the current group and time
                // remains, so a biome or day/night change to a group without it repicks at once.
                if (musicGroupData.EventNames.Contains(_currentMusicGroupChosenEvent)
                    && _currentMusicGroupChosenTimer > 0)
                {
                    return new FadingTrackArgs
                    {
                        EventName = _currentMusicGroupChosenEvent
                    };
                }
            }

            // The random pick can repeat the previous event; each pick holds for
            // ParticleRandom.Next(500, 600).
            _currentMusicGroupChosenEvent = musicGroupData.EventNames[Globals.ParticleRandom.Next(musicGroupData.EventNames.Length)];
            _currentMusicGroupChosenTimer = Globals.ParticleRandom.Next(500, 600);
            return new FadingTrackArgs
            {
                EventName = _currentMusicGroupChosenEvent
            };
        }

        if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
        {
            // Near the end of the interior that was playing, the biome returns null for a frame.
            // Just a safeguard to prevent stopping music.
            return new FadingTrackArgs { KeepPlayingPrevious = true };
        }

        // When no other case applies, the music goes silent.
        ClearBiomeMusic();
        return FadingTrackArgs.Silent;
    }

    /// <summary>
    /// With no chosen event, the next biome frame makes a fresh random pick.
    /// </summary>
    public static void ClearBiomeMusic()
    {
        _currentMusicGroupChosenEvent = null;
        _currentMusicGroupChosenTimer = 0;
    }
    
    public static void SyncFullGameState()
    {
        ClearBiomeMusic();
        OverridingEvent = null;
        ShouldPlayHopefulStartOfDay = false;
        _keepPlayingCurrentMusicTimer = 0f;
    }

    /// <summary>
    /// Null outside interior mode, so the interior track rule is skipped there.
    /// </summary>
    private static AudioWorld? GetAudioWorld()
    {
        if (WorldHandler.Mode != WorldHandler.WorldMode.Interior)
        {
            return null;
        }

        return InteriorWorldHandler.World.AudioWorld;
    }
    
    /// <summary>
    /// False inside a dungeon. True for any started raid whose target town exists when, inside, the
    /// current building belongs to that town or, outside, the town closest to the camera centre is
    /// that town.
    /// </summary>
    private static bool IsNearRaid()
    {
        if (GameState.ActiveDungeon is not null)
        {
            return false;
        }
        
        foreach (var raid in GameState.Raids.Values)
        {
            if (raid.State == RaidInstanceModel.RaidState.Started &&
                GameState.TryGetTown(raid.TargetTownId, out var town))
            {
                if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
                {
                    if (GameState.CurrentWorld.BuildingId != null &&
                        GameState.TryGetBuilding(GameState.CurrentWorld.BuildingId, out var building))
                    {
                        if (building.Model.TownId == town.Model.Id)
                        {
                            return true;
                        }
                    }
                }

                if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
                {
                    var currentTown = TownsManager.GetClosestTown(Globals.Game.Camera.CurrentPositionCenter);
                    if (currentTown is not null && currentTown.Model.Id == town.Model.Id)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first active fight in the current world; outside it must be within 800 of the
    /// camera centre, while inside the distance is ignored.
    /// </summary>
    private static BossFightModel? GetRelevantBossFight()
    {
        foreach (var bossFight in GameState.ActiveBossFights.Values)
        {
            if (bossFight.WorldId == GameState.CurrentWorld.Id)
            {
                if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
                {
                    var distance = Vector2.Distance(
                        Globals.Game.Camera.CurrentPositionCenter,
                        bossFight.CurrentBossLocation);

                    if (distance < 800f)
                    {
                        return bossFight;    
                    }
                }
                else
                {
                    return bossFight;
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// The event name comes from the music track database; parameter and volume come from the
    /// world's track args.
    /// </summary>
    private static FadingTrackArgs GetFadingTrackArgsFromMusicId(DorleZa.Shared.Models.WorldAudioTrack audioTrack)
    {
        var musicTrackData = MusicTracksDataBase.GetMusicTrack(audioTrack.Id);

        return new FadingTrackArgs
        {
            EventName = musicTrackData.EventName,
            Parameter = new FmodParameter(audioTrack.Args.Parameter, audioTrack.Args.ParameterValue),
            Volume = audioTrack.Args.Volume
        };
    }
    
    private static FadingTrackArgs GetFadingTrackArgsFromEventId(DorleZa.Shared.Models.WorldAudioTrack audioTrack, string eventId)
    {
        return new FadingTrackArgs
        {
            EventName = eventId,
            Parameter = new FmodParameter(audioTrack.Args.Parameter, audioTrack.Args.ParameterValue),
            Volume = audioTrack.Args.Volume
        };
    }
    
    /// <summary>
    /// Replaces any running hold instead of adding to it.
    /// </summary>
    public static void KeepPlayingCurrentSoundFor(float seconds)
    {
        _keepPlayingCurrentMusicTimer = seconds;
    }
}
