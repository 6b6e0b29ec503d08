/*
 * Builds two client-side data tables in code: a list of projectile display entries and a list of
 * spac-based VFX animation entries, each keyed by a string Id. Both methods are static, keep no
 * fields, and return a newly built list on every call, so callers get independent lists. The
 * projectile method loads sprite sheets through Content while it runs and reads Content's default
 * textures, so Content must be ready before that method is called. Neither method checks Ids for
 * duplicates or validates asset paths, and entries appear in source order.
 */
using System.Collections.Generic;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Returns one ProjectileDisplayData per projectile look. Each entry sets only the properties
    /// it needs, and anything left out keeps whatever default ProjectileDisplayData gives it. A
    /// missing Color, Offset or Frame is therefore not the same as an explicit value. Some entries
    /// show a fixed Frame; others animate over the frame indices listed in a FrameAnimation.
    /// </summary>
    private static List<ProjectileDisplayData> SetupProjectileDisplayData()
    {
        // The list is filled by sequential Add calls, so index order matches the order written
        // below.
        List<ProjectileDisplayData> data = new();

        // Content.SpriteSheet here takes a path, a frame size of 48 by 32, and two more values
        // that are exactly half of that size (24, 16). The mesh scale works out to 48*0.8=38.4,
        // 32*0.8=25.6 and 32*0.8=25.6 on the three axes. Four later entries repeat this sheet,
        // animation and scale.
        data.Add(new ProjectileDisplayData
        {
            Id = "arrow",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/arrow2", 48, 32, 24, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            MeshTransform = Matrix.CreateScale(new Vector3(48, 32, 32) * 0.8f),
            DoNotRotateMeshTransform = false,
        });
        // Frame 1 picks a single frame instead of animating. DoNotRotateSprite is set on this
        // entry and the next two boulder entries, each of which uses its own sheet and frame size.
        data.Add(new ProjectileDisplayData
        {
            Id = "boulder",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/satyr/brittle_rock", 32, 32, 0, 128),
            Frame = 1,
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateSprite = true,
        });
        // No Frame is set, so the frame shown comes from the ProjectileDisplayData default.
        data.Add(new ProjectileDisplayData
        {
            Id = "big_boulder",
            SpriteSheet = Content.SpriteSheet("media/sprites/biomes/lake/round_rocks_big", 32, 32, 0, 128),
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateSprite = true,
        });
        // Uses a 64 by 48 frame, larger than the 32 by 32 frames of the two boulders above.
        data.Add(new ProjectileDisplayData
        {
            Id = "satyr_boss_boulder",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/satyr/boulder", 64, 48, 0, 128),
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateSprite = true,
        });
        // The last two sheet arguments (6.5, 3.5) are again half the 13 by 7 frame, which needs
        // float values because both sides are odd.
        data.Add(new ProjectileDisplayData
        {
            Id = "dagger",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/dagger1", 13, 7, 6.5f, 3.5f),
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateMeshTransform = false,
        });
        // Identical to arrow except for an Offset of 9 on Y.
        data.Add(new ProjectileDisplayData
        {
            Id = "arrow_skeleton",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/arrow2", 48, 32, 24, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            MeshTransform = Matrix.CreateScale(new Vector3(48, 32, 32) * 0.8f),
            DoNotRotateMeshTransform = false,
            Offset = new Vector3(0, 9, 0),
        });
        // The animation lists frames 1 and 2 only, so frame 0 of this sheet is never shown here.
        data.Add(new ProjectileDisplayData
        {
            Id = "fallen_spear",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/fallen_javelin", 32, 32, 0, 0),
            Animation = new FrameAnimation(new[] { 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            Offset = new Vector3(0, 7, 0),
        });
        // Same animation, time scale, color and Offset as fallen_spear, but on a 48 by 16 sheet.
        data.Add(new ProjectileDisplayData
        {
            Id = "talos_chain_cannon_projectile",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/vfx_talos_cannon", 48, 16, 0, 0),
            Animation = new FrameAnimation(new[] { 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            Offset = new Vector3(0, 7, 0),
        });
        // Arrow look with an Offset of 8 on Y instead of the 9 used by arrow_skeleton. new(0, 8,
        // 0) is target-typed to the property's Vector3.
        data.Add(new ProjectileDisplayData
        {
            Id = "arrow_satyr_ranger",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/arrow2", 48, 32, 24, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            MeshTransform = Matrix.CreateScale(new Vector3(48, 32, 32) * 0.8f),
            DoNotRotateMeshTransform = false,
            Offset = new(0, 8, 0),
        });
        // The sheet call passes only a path and a frame size. blowdart uses frames 0 and 1 of this
        // sheet.
        data.Add(new ProjectileDisplayData
        {
            Id = "blowdart",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/vfx_blowdart", 16, 16),
            Animation = new FrameAnimation(new[] { 0, 1 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateMeshTransform = false,
            Offset = new(0, 8, 0),
        });
        // Reads the same sheet as blowdart, and frames 2 and 3 give the poison variant. Every
        // other value matches blowdart.
        data.Add(new ProjectileDisplayData
        {
            Id = "blowdart_poison",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/vfx_blowdart", 16, 16),
            Animation = new FrameAnimation(new[] { 2, 3 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateMeshTransform = false,
            Offset = new(0, 8, 0),
        });
        // Arrow look with an Offset of 8 on Y plus a TerrainHitSound. Only this entry and
        // orcus_normal_attack:0 set TerrainHitSound.
        data.Add(new ProjectileDisplayData
        {
            Id = "dart_trap",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/arrow2", 48, 32, 24, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            MeshTransform = Matrix.CreateScale(new Vector3(48, 32, 32) * 0.8f),
            DoNotRotateMeshTransform = false,
            Offset = new(0, 8, 0),
            TerrainHitSound = new ProjectileAudioEventArgs
            {
                EventName = "event:/buildings/traps/dart_trap_wall_hit",
                Pitch = 1f,
                Volume = 1f,
            }
        });
        // Shows frame 14 of a 64 by 64 sheet. No Color is set, unlike most entries in this list.
        data.Add(new ProjectileDisplayData
        {
            Id = "ballista_arrow",
            SpriteSheet = Content.SpriteSheet("media/spells/ballista_arrow2", 64, 64, 0, 0),
            Frame = 14,
            Offset = new(0, 8, 0),
        });
        // aoe_fire and aoe_poison load the same bomb_soot sheet and differ only in the EventName
        // of AudioEventArgs. Their look is therefore the same, and only the sound changes.
        data.Add(new ProjectileDisplayData
        {
            Id = "aoe_fire",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/bomb_soot", 32, 32),
            AudioEventArgs = new ProjectileAudioEventArgs
            {
                EventName = "event:/effects/flames",
                Pitch = 1f,
                Volume = 1f,
            }
        });
        // Poison counterpart of aoe_fire; another variant needs only a new Id and EventName.
        data.Add(new ProjectileDisplayData
        {
            Id = "aoe_poison",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/bomb_soot", 32, 32),
            AudioEventArgs = new ProjectileAudioEventArgs
            {
                EventName = "event:/effects/poisoned",
                Pitch = 1f,
                Volume = 1f,
            }
        });
        // Single frame 0 of a 16 by 16 sheet. fireball_new further down is a separate animated
        // entry with its own Id.
        data.Add(new ProjectileDisplayData
        {
            Id = "fireball",
            SpriteSheet = Content.SpriteSheet("media/spells/fireball", 16, 16, 0, 0),
            Frame = 0,
        });
        // The 65 by 9 frame size matches the numbers in the asset file name.
        data.Add(new ProjectileDisplayData
        {
            Id = "poison_bolt",
            SpriteSheet = Content.SpriteSheet("media/spells/Poisonball_65x9", 65, 9, 0, 0),
            Frame = 0,
        });
        // The Y offset of 16 is half of the 32-unit frame height.
        data.Add(new ProjectileDisplayData
        {
            Id = "shockwave",
            SpriteSheet = Content.SpriteSheet("media/combat/shockwave", 16, 32),
            Offset = new(0, 16, 0),
        });
        // hook and hook_hand read the same sheet, and Frame 0 versus Frame 1 is their only
        // difference.
        data.Add(new ProjectileDisplayData
        {
            Id = "hook",
            SpriteSheet = Content.SpriteSheet("media/combat/grappling_hook/hooks", 16, 16),
            Frame = 0,
            Color = new Vector4(1, 1, 1, 1),
        });
        data.Add(new ProjectileDisplayData
        {
            Id = "hook_hand",
            SpriteSheet = Content.SpriteSheet("media/combat/grappling_hook/hooks", 16, 16),
            Frame = 1,
            Color = new Vector4(1, 1, 1, 1),
        });
        // Builds the SpriteSheet directly from Content's default texture, normal map and metal map
        // with 1, 1 as the last two values, instead of loading a path. This gives the Id a sheet
        // without a dedicated asset.
        data.Add(new ProjectileDisplayData
        {
            Id = "no_vfx",
            SpriteSheet = new SpriteSheet(
                Content.DefaultTexture,
                Content.DefaultNormalMap,
                Content.DefaultMetalMap,
                1, 1),
            Color = new Vector4(1, 1, 1, 1),
        });
        // Color sets RGB to 0.5 and keeps alpha at 1. The uniform mesh scale of 32 matches the 32
        // by 32 frame. This is the only projectile entry that sets DoNotRotateMeshTransform to
        // true. It is also one of three entries with a ParticleEmitterId, alongside fireball_new
        // and fire_spell_new.
        data.Add(new ProjectileDisplayData
        {
            Id = "cursed_skull",
            SpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/cursed_skull3/skull", 32, 32),
            Animation = new FrameAnimation(new[] { 0, 1 }, 0.06f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(0.5f, 0.5f, 0.5f, 1f),
            ParticleEmitterId = "shadow_cloud",
            MeshTransform = Matrix.CreateScale(new Vector3(32, 32, 32)),
            DoNotRotateMeshTransform = true,
        });

        // Large 176 by 176 frames with a five-frame FrameAnimation whose second argument is 0.06f,
        // the same value cursed_skull uses.
        data.Add(new ProjectileDisplayData
        {
            Id = "projectile_wingflap",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/minerva/gust_vfx", 176, 176),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4 }, 0.06f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1)
        });

        // A 176 by 88 sheet from a dev folder path, with the same animation settings as
        // projectile_wingflap.
        data.Add(new ProjectileDisplayData
        {
            Id = "projectile_scattershot",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/dev/shrapnel_shot", 176, 88),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4 }, 0.06f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1)
        });

        // flipZMatrix is a translation of -48 along Z. It is applied after the scale below.
        Matrix flipZMatrix = Matrix.CreateTranslation(0, 0, -48);
        // The uniform scale of 128 is the first step of the composed transform.
        Matrix meshTransform = Matrix.CreateScale(128, 128, 128);

        // -1.57 radians is about -90 degrees around Y, close to but not exactly -π/2.
        Matrix yawMatrix = Matrix.CreateRotationY(-1.57f);
        // Matrix.Multiply(a, b) yields a*b, and with the row vectors XNA uses, a is applied first:
        // scale, then translate. Because the translation comes after the scale, the -48 stays in
        // final units. In the reverse order it would be scaled to -48*128 = -6144.
        Matrix.Multiply(ref meshTransform, ref flipZMatrix, out meshTransform);
        // The rotation is applied last. Tracing the point (0,0,1): the scale gives (0,0,128), the
        // translation gives (0,0,80), and the rotation of about -90 degrees around Y gives roughly
        // (-80,0,0).
        Matrix.Multiply(ref meshTransform, ref yawMatrix, out meshTransform);
        // Uses the composed meshTransform with Vertical = false. It animates frames 14 to 20 of
        // ballista_arrow_vfx, while ballista_arrow above shows frame 14 alone from a different
        // sheet path.
        data.Add(new ProjectileDisplayData
        {
            Id = "projectile_shrapnel",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/ballista_arrow_vfx", 64, 64),
            Animation = new FrameAnimation(new[] { 14, 15, 16, 17, 18, 19, 20 }, 0.06f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            Vertical = false,
            MeshTransform = meshTransform,
            DoNotRotateMeshTransform = false,
        });

        // Reuses the same meshTransform value as projectile_shrapnel, so editing the matrix steps
        // above changes both entries. The sheet, its 48 by 128 frame size and its four-frame
        // animation are this entry's own.
        data.Add(new ProjectileDisplayData
        {
            Id = "projectile_lightning_bolt",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/thunder-target", 48, 128),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            Vertical = false,
            MeshTransform = meshTransform,
            DoNotRotateMeshTransform = false,
        });
        // The sheet, frames and AnimationTimeScale of 0.4f match
        // cyclops_eye_projectile_yellow_small below, but this entry sets no Offset.
        data.Add(new ProjectileDisplayData
        {
            Id = "statue_projectile",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopsprojectile_small", 16, 16),
            Animation = new FrameAnimation(new[] { 0, 1 }, 0.1f, true),
            AnimationTimeScale = 0.4f,
            Color = new Vector4(1, 1, 1, 1),
        });
        // Shows frame 2 of the feather sheet as a static image.
        data.Add(new ProjectileDisplayData
        {
            Id = "feather",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/feather", 16, 16, 0, 0),
            Frame = 2,
            Color = new Vector4(1, 1, 1, 1),
            DoNotRotateMeshTransform = false,
        });
        // Every value matches the arrow entry; only the Id differs.
        data.Add(new ProjectileDisplayData
        {
            Id = "arrow_spell",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/arrow2", 48, 32, 24, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2 }, 0.1f, true),
            AnimationTimeScale = 1.0f,
            Color = new Vector4(1, 1, 1, 1),
            MeshTransform = Matrix.CreateScale(new Vector3(48, 32, 32) * 0.8f),
            DoNotRotateMeshTransform = false,
        });
        // No SpriteSheet is set, so this entry carries only sounds. It plays the flames event as
        // AudioEventArgs and a terrain hit event at Volume 0.5, half of every other volume in this
        // list.
        data.Add(new ProjectileDisplayData
        {
            Id = "orcus_normal_attack:0",
            AudioEventArgs = new ProjectileAudioEventArgs
            {
                EventName = "event:/effects/flames",
                Pitch = 1f,
                Volume = 1f,
            },
            TerrainHitSound = new ProjectileAudioEventArgs
            {
                EventName = "event:/spells/cast_spell_cosmo",
                Pitch = 1f,
                Volume = 0.5f,
            }
        });
        // AnimationTimeScale is 2f, five times the 0.4f used on the small cyclops projectiles. The
        // frame size is 48 by 32.
        data.Add(new ProjectileDisplayData
        {
            Id = "cyclops_eye_projectile_yellow_big",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopsprojectile_large", 48, 32),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4 }, 0.1f, true),
            AnimationTimeScale = 2f,
            Color = new Vector4(1, 1, 1, 1)
        });
        // A medium 32 by 16 frame, with the same five frames and time scale as the big variant.
        data.Add(new ProjectileDisplayData
        {
            Id = "cyclops_eye_projectile_yellow_medium",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopsprojectile_med", 32, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4 }, 0.1f, true),
            AnimationTimeScale = 2f,
            Color = new Vector4(1, 1, 1, 1)
        });
        // The Offset (0, 8, 8) sets Z as well as Y, unlike the other entries in this list, which
        // offset Y only.
        data.Add(new ProjectileDisplayData
        {
            Id = "cyclops_eye_projectile_yellow_small",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopsprojectile_small", 16, 16),
            Animation = new FrameAnimation(new[] { 0, 1 }, 0.1f, true),
            AnimationTimeScale = 0.4f,
            Color = new Vector4(1, 1, 1, 1),
            Offset = new(0, 8, 8),
        });
        // Red variant: only the sheet path differs from cyclops_eye_projectile_yellow_small.
        data.Add(new ProjectileDisplayData
        {
            Id = "cyclops_eye_projectile_red_small",
            SpriteSheet = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopsprojectile_small_red", 16, 16),
            Animation = new FrameAnimation(new[] { 0, 1 }, 0.1f, true),
            AnimationTimeScale = 0.4f,
            Color = new Vector4(1, 1, 1, 1),
            Offset = new(0, 8, 8),
        });
        // Pairs the fireball_flame_3 emitter with RotateParticleEmitter set to true, and animates
        // frames 0 to 4 of vfx_fireball.
        data.Add(new ProjectileDisplayData
        {
            Id = "fireball_new",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/vfx_fireball", 32, 16),
            Animation = new FrameAnimation(new[] { 0, 1, 2, 3, 4 }, 0.07f, true),
            AnimationTimeScale = 1.0f,
            ParticleEmitterId = "fireball_flame_3",
            RotateParticleEmitter = true
        });
        // Same sheet, emitter and timing as fireball_new, but frames 10 to 14 select a different
        // five-frame run of that sheet.
        data.Add(new ProjectileDisplayData
        {
            Id = "fire_spell_new",
            SpriteSheet = Content.SpriteSheet("media/particles/vfx/vfx_fireball", 32, 16),
            Animation = new FrameAnimation(new[] { 10, 11, 12, 13, 14 }, 0.07f, true),
            AnimationTimeScale = 1.0f,
            ParticleEmitterId = "fireball_flame_3",
            RotateParticleEmitter = true
        });

        // Returns the filled list. Nothing is cached here, so each call runs every
        // Content.SpriteSheet call again.
        return data;
    }

    /// <summary>
    /// Returns VFX entries, each naming a spac asset (SpacId) and an animation inside it
    /// (AnimationName), plus per-entry rendering args. Several Ids point at one SpacId with
    /// different AnimationName values: four hit looks share vfx_hits, pick and axe share vfx_tools,
    /// and two quest markers share vfx_quest_marker.
    /// </summary>
    private static List<VfxSpacAnimationData> SetupSpacVfx()
    {
        // A collection initializer whose target-typed new() builds each VfxSpacAnimationData in
        // place. shockwave_small and shockwave differ only in Scale, 1 versus 2. cyclops_slam and
        // cyclops_slam_flip differ only by Flip = true, and both use an Offset of 33 on Z.
        return new()
        {
            new()
            {
                // player_attack1 is the only entry with Horizontal3DPlane and AllowAngleOverride
                // set to true. Is3D is true only here and on the two cyclops_slam entries.
                Id = "player_attack1",
                SpacId = "combat/vfx_attack1",
                AnimationName = "variant1",
                SpacRenderingArgs = new()
                {
                    Angle = 0,
                    Scale = 1,
                    Is3D = true,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = true,
                },
            },
            new()
            {
                Id = "shockwave_small",
                AnimationName = "shockwave",
                SpacId = "shockwave",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "shockwave",
                AnimationName = "shockwave",
                SpacId = "shockwave",
                SpacRenderingArgs = new()
                {
                    Scale = 2,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "explosion",
                AnimationName = "new_animation",
                SpacId = "vfx_explosion1",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "dust_poof_big",
                AnimationName = "poof_big",
                SpacId = "vfx_dust",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "vfx:dustcircle",
                AnimationName = "dustcircle",
                SpacId = "vfx_dustcircle",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:thud",
                AnimationName = "thud",
                SpacId = "vfx_hits",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:small",
                AnimationName = "small",
                SpacId = "vfx_hits",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:med",
                AnimationName = "med",
                SpacId = "vfx_hits",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:crit",
                AnimationName = "crit",
                SpacId = "vfx_hits",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:pick",
                AnimationName = "pick",
                SpacId = "vfx_tools",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "hit:axe",
                AnimationName = "axe",
                SpacId = "vfx_tools",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "vfx:stun",
                AnimationName = "stun",
                SpacId = "vfx_stun",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },

            new()
            {
                Id = "vfx:quest_exclamation",
                AnimationName = "exclamation",
                SpacId = "vfx_quest_marker",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "vfx:quest_question",
                AnimationName = "question",
                SpacId = "vfx_quest_marker",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = false,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                },
            },
            new()
            {
                Id = "cyclops_slam",
                AnimationName = "slam",
                SpacId = "boss/cyclops/cyclops_slam",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = true,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                    Offset = new Vector3(0, 0, 33),
                },
            },
            new()
            {
                Id = "cyclops_slam_flip",
                AnimationName = "slam",
                SpacId = "boss/cyclops/cyclops_slam",
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = true,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0,
                    Offset = new Vector3(0, 0, 33),
                    Flip = true,
                },
            },
        };
    }
}
