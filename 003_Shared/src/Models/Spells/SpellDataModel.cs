/*
 * Describes one spell: its type, duration, display name, projectile and attack arguments, VFX and
 * display ids, what it can hit, chained spells and cast sounds. SetDataFromModel overwrites each
 * of these fields from another model, rebuilding some parts and sharing references for others.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Shared.Text;

namespace Shared.Models.Spells;

public class SpellDataModel
{
    public required string Id;
    public string SpellTypeId = string.Empty;
    public float SpellDuration;
    public StringId? DisplayName;
    public ProjectileBaseArgs ProjectileBaseArgs;
    public AttackSpellArgs AttackSpellArgs;
    public string ProjectileSpacVfxId;
    public string ProjectileDisplayId;
    public required object SpellTypeArgs;
    public required ProjectileHitFlags CanHit;
    public (SpellEvent SpellEvent, string ChainSpell, Aura.Args.Target Target)[] ChainSpells;
    public string CastSoundEffect;
    public string[] CastSoundEffects;

    public void SetDataFromModel(SpellDataModel otherModel)
    {
        Id = otherModel.Id;
        SpellTypeId = otherModel.SpellTypeId;
        SpellDuration = otherModel.SpellDuration;
        DisplayName = otherModel.DisplayName;
        ProjectileBaseArgs = otherModel.ProjectileBaseArgs;
        // A new AttackSpellArgs is built field by field, so edits to this model's attack settings
        // leave the source's object alone; the damage arrays go through a DamageTypesArray
        // constructor that takes the source array. A null source stays null. A field added to
        // AttackSpellArgs must also be listed here, or the copy gets its default value.
        AttackSpellArgs = otherModel.AttackSpellArgs != null ? new AttackSpellArgs
        {
            DamageMultiplier = otherModel.AttackSpellArgs.DamageMultiplier,
            StunPower = otherModel.AttackSpellArgs.StunPower,
            AttackType = otherModel.AttackSpellArgs.AttackType,
            BaseKnockback = otherModel.AttackSpellArgs.BaseKnockback,
            BaseMaxDamage = new(otherModel.AttackSpellArgs.BaseMaxDamage),
            BaseMinDamage = new(otherModel.AttackSpellArgs.BaseMinDamage),
            SkipEntityStats = otherModel.AttackSpellArgs.SkipEntityStats,
            CanCrit = otherModel.AttackSpellArgs.CanCrit,
            CanKnockback = otherModel.AttackSpellArgs.CanKnockback,
            DamageVfx = otherModel.AttackSpellArgs.DamageVfx,
            DamageVfxModifier = otherModel.AttackSpellArgs.DamageVfxModifier,
            MaxTargets = otherModel.AttackSpellArgs.MaxTargets,
            SkillTypeBonusDamage = otherModel.AttackSpellArgs.SkillTypeBonusDamage,
            AttackTypeBonusScale = otherModel.AttackSpellArgs.AttackTypeBonusScale,
            ArmorPiercing = otherModel.AttackSpellArgs.ArmorPiercing
        } : null;
        ProjectileSpacVfxId = otherModel.ProjectileSpacVfxId;
        ProjectileDisplayId = otherModel.ProjectileDisplayId;
        // SpellTypeArgs is an object reference, so both models share the same args instance.
        SpellTypeArgs = otherModel.SpellTypeArgs;
        CanHit = otherModel.CanHit;
        // ToArray gives this model its own array of chain-spell tuples, so replacing entries here
        // leaves the source's array unchanged; a null source stays null.
        ChainSpells = otherModel.ChainSpells?.ToArray();
        CastSoundEffect = otherModel.CastSoundEffect;
        // Unlike ChainSpells, this array reference is shared with the source model.
        CastSoundEffects = otherModel.CastSoundEffects;
    }
}
