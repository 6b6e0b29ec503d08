/*
 * Builds fixed client-side data tables in code: filter lists for three jobs, named groups of music
 * event paths, single music tracks, and ground-level blood particle definitions. Each method
 * except SetupBloodParticles creates a new list on every call and returns it to the caller.
 * SetupBloodParticles instead appends to a list the caller owns. None of the methods reads or
 * writes fields, so they share no state and can be called in any order.
 */
using System.Collections.Generic;
using Calratec.CalratecUI.Helpers;
using Microsoft.Xna.Framework;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Helpers;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Returns one JobDisplayData per job id, each pairing the id string with an array of
    /// WorkRecipeFilter values. Every array starts with WorkRecipeFilterHelper.AllPassFilter, so
    /// all three jobs share the same first entry.
    /// </summary>
    private static List<JobDisplayData> SetupJobDisplayData()
    {
        // A new list is built on each call, so a caller that edits the result never affects a
        // later call.
        List<JobDisplayData> jobDisplays = new List<JobDisplayData>();
        // Declared size 5 matches the five listed filters. A mismatch between the size in brackets
        // and the initializer count fails to compile, so change both together.
        jobDisplays.Add(new JobDisplayData
        {
            JobId = "job:blacksmith",
            Filters = new WorkRecipeFilter[5] { WorkRecipeFilterHelper.AllPassFilter, ItemWorkRecipeFilterHelper.WeaponItemFilter, ItemWorkRecipeFilterHelper.ArmorItemFilter, ItemWorkRecipeFilterHelper.ToolItemFilter, ItemWorkRecipeFilterHelper.NonEquipableFilter }
        });
        // Mixes EntityWorkRecipeFilterHelper.ResourceProductionFilter with item filters. This is
        // the only job here that uses a filter outside the two Item and WorkRecipe helper classes.
        jobDisplays.Add(new JobDisplayData
        {
            JobId = "job:lumberjack",
            Filters = new WorkRecipeFilter[3] { WorkRecipeFilterHelper.AllPassFilter, EntityWorkRecipeFilterHelper.ResourceProductionFilter, ItemWorkRecipeFilterHelper.NonEquipableFilter }
        });
        // Uses the blacksmith's set without ItemWorkRecipeFilterHelper.ToolItemFilter, which is
        // why the size is 4 rather than 5.
        jobDisplays.Add(new JobDisplayData
        {
            JobId = "job:leatherworker",
            Filters = new WorkRecipeFilter[4] { WorkRecipeFilterHelper.AllPassFilter, ItemWorkRecipeFilterHelper.WeaponItemFilter, ItemWorkRecipeFilterHelper.ArmorItemFilter, ItemWorkRecipeFilterHelper.NonEquipableFilter }
        });
        return jobDisplays;
    }

    /// <summary>
    /// Builds the list of music groups, each an id with one or more event path strings. Ids follow
    /// a "music_group:" prefix, and boss groups add a further ":" segment.
    /// </summary>
    static List<MusicGroupData> SetupMusicGroupData()
    {
        List<MusicGroupData> musicGroups = new List<MusicGroupData>();

        // The day group holds three paths, making it one of only two groups here with more than
        // one event.
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:day",
            EventNames = new string[]
            {
                    "event:/music/day/village",
            "event:/music/day/melancholic_3",
            "event:/music/day/peaceful_exploration",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:hopeful",
            EventNames = new string[] {
            "event:/music/dawn/dawn",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:night",
            EventNames = new string[] {
            "event:/music/night/village_night",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:night_rain",
            EventNames = new string[] {
            "event:/music/night_rain/night_rain",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:boss:default",
            EventNames = new string[] {
            "event:/music/bossfight/Bossfight - Additive",
            }
        });
        // Only this group sets BossMusicPriority. Every other group, including
        // music_group:boss:default, keeps the property's default value.
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:boss:pyzifax",
            EventNames = new string[] {
            "event:/music/pyzifax/pyzifax_additive",
            },
            BossMusicPriority = 1,
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:dungeon",
            EventNames = new string[] {
            "event:/music/dungeon/Dungeon",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:desert",
            EventNames = new string[] {
            "event:/music/desert_biome/desert_biome",
            }
        });
        // Event paths are plain strings and keep their spaces and capitals exactly as written, so
        // renaming one here changes the string passed on unchanged.
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:volcanic",
            EventNames = new string[] {
            "event:/music/volcano/Volcano Biome",
            }
        });
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:ghost_biome",
            EventNames = new string[]
            {
            "event:/music/ghost_town/ghost_biome"
            }
        });
        // Swamp lists the same three event paths as the day group, in the same order. Editing one
        // group's list does not update the other.
        musicGroups.Add(new MusicGroupData()
        {
            Id = "music_group:swamp",
            EventNames = new string[] 
            {
            "event:/music/day/village",
            "event:/music/day/melancholic_3",
            "event:/music/day/peaceful_exploration",
            }
        });

        return musicGroups;
    }

    /// <summary>
    /// Returns individual tracks keyed by short ids rather than the "music_group:" ids. The
    /// "dungeon" entry points at the same event path as the music_group:dungeon group.
    /// </summary>
    static List<MusicTrackData> SetupMusicTrackData()
    {
        return new List<MusicTrackData>()
        {
            //cancel out with silence
            new MusicTrackData()
            {
                // The asterisks keep this id from clashing with any plain-word track id. Its
                // EventName is string.Empty rather than null.
                Id = "*none*",
                EventName = string.Empty
            },
            new MusicTrackData()
            {
                Id = "dungeon",
                EventName = "event:/music/dungeon/Dungeon"
            },
            new MusicTrackData()
            {
                Id = "dungeon_volcanic_additive",
                EventName = "event:/music/volcano/Volcano Dungeon - Additive"
            },
        };
    }

    /// <summary>
    /// Appends five particle definitions to the caller's list and returns nothing, so the caller
    /// must keep and use the list it passed in. Each call adds another five, so calling it twice
    /// duplicates every id. All five share the same mask (Animated and Fade), MaxLifeLength 300,
    /// non-vertical drawing, SortOffset -16, offset (0, 0.1, 0), white Color, and a 0.5 fade-out.
    /// They differ only in id, sprite sheet, cell size and animation timing.
    /// </summary>
    private static void SetupBloodParticles(List<Particle> particles)
    {
        // Uses 48 by 48 cells with a Vector2.Zero fourth argument. Its frame list has nine entries
        // with index 0 listed twice, giving 9 × 0.05 = 0.45 in total step time, against 8 × 0.05 =
        // 0.4 for the slash and splatter entries.
        particles.Add(new Particle
        {
            Id = "blood_explosion:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodexplosion_ground", 48, 48, Vector2.Zero)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6, 7], 0.05f),
                TimeScale = 1.0f
            }
        });

        // The only definition that uses 64 by 64 cells, and the only one that calls
        // Content.SpriteSheet without the fourth Vector2.Zero argument.
        particles.Add(new Particle
        {
            Id = "blood_slash:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodslash_ground", 64, 64)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6], 0.05f),
                TimeScale = 1.0f
            }
        });

        // Same settings as the explosion entry except its frame list stops at 6, giving eight
        // entries instead of nine.
        particles.Add(new Particle
        {
            Id = "blood_splatter:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodsplatter_ground", 48, 48, Vector2.Zero)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6], 0.05f),
                TimeScale = 1.0f
            }
        });

        // The spray, spurt and pool entries use a 1 / 30.0f step instead of 0.05f. Over eight
        // entries that totals about 0.267 rather than 0.4, and all three use 32 by 32 cells.
        particles.Add(new Particle
        {
            Id = "blood_spray:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodspray_ground", 32, 32, Vector2.Zero)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6], 1 / 30.0f),
                TimeScale = 1.0f
            }
        });

        particles.Add(new Particle
        {
            Id = "blood_spurt:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodspurt_ground", 32, 32, Vector2.Zero)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6], 1 / 30.0f),
                TimeScale = 1.0f
            }
        });

        // The id carries the ":ground" suffix, but the sprite path is
        // "media/particles/vfx/bloodpool" without "_ground". Keep this in mind when renaming
        // assets.
        particles.Add(new Particle
        {
            Id = "blood_pool:ground",
            Mask = ParticleMasks.Animated | ParticleMasks.Fade,
            General = new General
            {
                MaxLifeLength = 300.0f,
                TimeScale = 1.0f
            },
            Drawable = new Drawable
            {
                Vertical = false,
                SortOffset = -16.0f,
                Offset = new Vector3(0.0f, 0.1f, 0.0f),
                Color = Vector4.One,
                Frame = 0,
                Sprite = Content.SpriteSheet($"media/particles/vfx/bloodpool", 32, 32, Vector2.Zero)
            },
            Fade = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            },
            Animation = new ParticleAnimation
            {
                FrameAnimation = new FrameAnimation([0, 0, 1, 2, 3, 4, 5, 6], 1 / 30.0f),
                TimeScale = 1.0f
            }
        });
    }
}
