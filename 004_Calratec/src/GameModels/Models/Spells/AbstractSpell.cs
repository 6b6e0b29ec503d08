/*
 * Serves as the base for client spells: subclasses supply the cast check and the cast itself.
 * DoCast and CastWithoutCanCastCheck run the shared sequence, which plays the cast sounds first
 * and then casts. DoCast returns the CanCast result. On Ok the caller has had a sound and a cast;
 * on any other result there is neither.
 */
using System.Text;
using ObteRa.Models.Spells;
using Shared.Models;
using Shared.Helpers;
using Shared.Combat.Spells;
using Calratec.Sound;
using Shared.Combat.Spells.Casting;
using Calratec.Combat;

namespace Calratec.GameModels.Models.Spells;

public abstract class AbstractSpell
{
    public abstract CanCastSpellResult CanCast(SpellCastingContext context);

    protected abstract void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs);

    public virtual void GetToolTipText(StringBuilder sb, object spellArgs)
    { }

    public CanCastSpellResult DoCast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var result = CanCast(context);

        if (result != CanCastSpellResult.Ok)
            return result;

        PlayCastSound(context);

        Cast(projectileSystem, context, castSpellArgs);

        return result;
    }

    /// <summary>
    /// Skips CanCast entirely, so the sounds and Cast run whatever state the context is in.
    /// </summary>
    public void CastWithoutCanCastCheck(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        PlayCastSound(context);

        Cast(projectileSystem, context, castSpellArgs);
    }

    private static void PlayCastSound(SpellCastingContext context)
    {
        // Chooses where a sound plays: in 3D at context.Position when that is set, otherwise from
        // the casting entity, otherwise as a plain one-shot. Empty or blank names are ignored.
        void Play(string sound)
        {
            if (string.IsNullOrEmpty(sound))
                return;

            if (string.IsNullOrWhiteSpace(sound))
                return;

            if (context.Position != null)
            {
                SoundPlayer.Play3DEventOneShot(sound, context.Position.Value, 1, 1);
            }
            else if (context.CastingEntity != null)
            {
                context.CastingEntity.EmitSoundOneShot(sound, 1);
            }
            else
            {
                SoundPlayer.PlayEventOneShot(sound, 1);
            }
        }

        // Plays both the single effect and every entry of the list, so a spell may set either one
        // or both.
        if (context.Spell.CastSoundEffect != null)
            Play(context.Spell.CastSoundEffect);

        if(context.Spell.CastSoundEffects != null)
        {
            foreach (var sound in context.Spell.CastSoundEffects)
                Play(sound);
        }
    }
}
