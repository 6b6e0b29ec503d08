/*
 * Builds two kinds of client setup data as static helpers of the partial ClientDataSetup class.
 * The first is a table that pairs each string spell type Id with a newly built spell object. The
 * second is a set of five blood sprite animations appended to a list the caller passes in.
 * SetupSpellTypes hands back a fresh list on every call, so the caller owns the result.
 * SetupBloodVfxSpritesAnimations instead changes its argument in place and returns nothing.
 */
using Calratec.GameModels.Models.Spells;
using Calratec.GameModels.Models.Spells.Offensive;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Returns 22 entries, one per spell kind, each made with a parameterless constructor. Every
    /// call therefore yields new spell objects that are not shared with earlier results. Nothing
    /// here checks Ids for duplicates, so any new entry needs a distinct string by hand.
    /// </summary>
    private static List<SpellTypeData> SetupSpellTypes()
    {
        // Every Id has the "spelltype:" prefix followed by a snake_case name, and the list keeps
        // the order written below. The words of an Id and its class name need not line up: the Id
        // ending in progression_unlock_spell maps to UnlockProgressionSpell.
        return new List<SpellTypeData>
        {
            new() { Id = "spelltype:cone_attack", Spell = new ConeAttackSpell() },
            new() { Id = "spelltype:line_attack", Spell = new LineAttackSpell() },
            new() { Id = "spelltype:single_projectile_attack", Spell = new SingleProjectileAttackSpell() },
            new() { Id = "spelltype:multiple_projectile_attack", Spell = new MultipleProjectileAttackSpell() },
            new() { Id = "spelltype:area_of_effect", Spell = new AreaOfEffectSpell() },
            new() { Id = "spelltype:linear_shockwave", Spell = new LinearShockwaveSpell() },
            new() { Id = "spelltype:explosion", Spell = new ExplosionSpell() },
            new() { Id = "spelltype:place_tile", Spell = new PlaceTileSpell() },
            new() { Id = "spelltype:place_crop", Spell = new PlaceCropSpell() },
            new() { Id = "spelltype:place_construction", Spell = new PlaceConstructionSpell() },
            new() { Id = "spelltype:heal", Spell = new HealSpell() },
            new() { Id = "spelltype:mass_heal", Spell = new MassHealSpell() },
            new() { Id = "spelltype:instant_single_target", Spell = new InstantSingleTargetSpell() },
            new() { Id = "spelltype:summon_creature", Spell = new SummonCreatureSpell() },
            new() { Id = "spelltype:progression_unlock_spell", Spell = new UnlockProgressionSpell() },
            new() { Id = "spelltype:line_grapple_hook", Spell = new LineGrappleHookSpell() },
            new() { Id = "spelltype:hook", Spell = new HookSpell() },
            new() { Id = "spelltype:scripted", Spell = new ScriptedSpell() },
            new() { Id = "spelltype:action_in_progress", Spell = new ActionInProgressSpell() },
            new() { Id = "spelltype:reset_boss", Spell = new ResetBossSpell() },
            new() { Id = "spelltype:start_raid", Spell = new StartRaidSpell() },
            new() { Id = "spelltype:weather", Spell = new WeatherSpell() },
        };
    }
    
    /// <summary>
    /// Appends rather than replaces: items already in spritesAnimations stay, and calling this
    /// twice adds each of the five Ids twice. A null list throws on the first Add. Each animation
    /// has exactly one sprite sheet and a list of single-sprite frames that step through that
    /// sheet's cells in order.
    /// </summary>
    private static void SetupBloodVfxSpritesAnimations(List<VfxSpritesAnimationModel> spritesAnimations)
    {
        // blood_explosion loads the bloodexplosion sheet with the pair 48, 48 and has eight frames
        // showing cells 0 to 7. Each frame lasts 3, so one playthrough sums to 8 × 3 = 24 in
        // whatever unit Duration uses.
        spritesAnimations.Add(new VfxSpritesAnimationModel {
            Id = "blood_explosion",
            SpriteSheets = [Content.SpriteSheet("media/particles/vfx/bloodexplosion", 48, 48)],
            Frames = [
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // SpriteSheetIndex 0 points at the only entry in SpriteSheets, and Frame picks
                    // the cell within that sheet. The other fields are neutral: no rotation, no
                    // flip, zero offset and full opacity. The sprite is drawn flat, with Is3D and
                    // IsHorizontalPlane both false.
                    Angle = 0, Flip = false, Frame = 0, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // Only Frame changes from one frame object to the next. Frames play in list
                    // order, so keeping these values ascending plays the sheet front to back, and
                    // reordering the entries reorders playback.
                    Angle = 0, Flip = false, Frame = 1, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 2, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 3, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 4, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 5, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 6, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // This is the last frame of blood_explosion. Adding a second sheet to
                    // SpriteSheets would mean pointing sprites at it with SpriteSheetIndex 1,
                    // since index 0 stays the bloodexplosion sheet.
                    Angle = 0, Flip = false, Frame = 7, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
            ],
        });
        // blood_slash uses the larger 64, 64 pair for its sheet and seven frames over cells 0 to
        // 6, for a total of 7 × 3 = 21.
        spritesAnimations.Add(new VfxSpritesAnimationModel {
            Id = "blood_slash",
            SpriteSheets = [Content.SpriteSheet("media/particles/vfx/bloodslash", 64, 64)],
            Frames = [
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // Uses the same neutral sprite settings as blood_explosion. A different look
                    // per frame would come from changing fields such as Angle, Offset or Opacity
                    // on the individual sprite.
                    Angle = 0, Flip = false, Frame = 0, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 1, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 2, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 3, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 4, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 5, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 6, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
            ],
        });
        // blood_splatter goes back to the 48, 48 pair, with five frames over cells 0 to 4 and a
        // total of 5 × 3 = 15.
        spritesAnimations.Add(new VfxSpritesAnimationModel {
            Id = "blood_splatter",
            SpriteSheets = [Content.SpriteSheet("media/particles/vfx/bloodsplatter", 48, 48)],
            Frames = [
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 0, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 1, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 2, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 3, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // The final splatter frame uses cell 4. No frame count is stored apart from
                    // the Frames list, so its length alone sets how many cells are shown.
                    Angle = 0, Flip = false, Frame = 4, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
            ],
        });
        // blood_spray uses the smallest pair, 32, 32, with seven frames over cells 0 to 6. Its
        // total of 21 matches the length of blood_slash.
        spritesAnimations.Add(new VfxSpritesAnimationModel {
            Id = "blood_spray",
            SpriteSheets = [Content.SpriteSheet("media/particles/vfx/bloodspray", 32, 32)],
            Frames = [
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 0, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 1, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 2, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 3, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // Changing one Duration lengthens only that frame. For example, setting this
                    // one to 6 would make the blood_spray total 24 instead of 21.
                    Angle = 0, Flip = false, Frame = 4, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 5, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 6, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
            ],
        });
        // blood_spurt uses the 32, 32 pair with five frames over cells 0 to 4, for a total of 15,
        // the same as blood_splatter. It is the last of the five Adds, so it lands at the end of
        // the caller's list.
        spritesAnimations.Add(new VfxSpritesAnimationModel {
            Id = "blood_spurt",
            SpriteSheets = [Content.SpriteSheet("media/particles/vfx/bloodspurt", 32, 32)],
            Frames = [
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 0, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 1, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 2, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    Angle = 0, Flip = false, Frame = 3, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
                new VfxSpritesAnimationFrame { Duration = 3, Sprites = [new VfxSpritesAnimationSprite {
                    // Extending this animation means adding another frame object with Frame 5 and
                    // its own Duration after this one, because playback length comes only from the
                    // frames listed here.
                    Angle = 0, Flip = false, Frame = 4, Is3D = false, IsHorizontalPlane = false, Offset = Vector3.Zero, Opacity = 1, SpriteSheetIndex = 0,
                }] },
            ],
        });
    }
}
