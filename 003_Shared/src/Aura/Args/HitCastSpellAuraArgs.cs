/*
 * Args for an aura that casts another aura, named by AuraId, on hit or when damaged, with chance,
 * target and cooldown settings. Merging combines args only for the same AuraId and Target: it
 * raises Chance and merges or adopts OverrideAuraArgs. The tooltip wraps the cast aura's
 * description in an on-hit or when-damaged sentence.
 */
using Shared.Data;
using System.Text;
using DorleZa.Shared.Helpers;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Aura.Args;

public class HitCastSpellAuraArgs : AbstractAuraArgs
{
	public string AuraId = null!;//always set
	public AbstractAuraArgs? OverrideAuraArgs;
	public float Chance;
	public Target Target;
	public float InternalCooldown;
	public bool OnlyCrits;
	public bool WhenDamagedTooltip;
	public HitCastRequirements HitCastRequirement;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<HitCastSpellAuraArgs>(other, nameof(Merge));
		if (AuraId == otherArgs.AuraId)
		{
			// A matching aura with a different Target is refused with a warning; a different
			// AuraId goes straight to copying priority.
			if (Target != otherArgs.Target)
			{
				WarningHelper.Warning("Tried to merge two HitCastSpellAuraArgs but their Target was different.");
				return false;
			}

			if (otherArgs.Chance > Chance)
			{
				Chance = otherArgs.Chance;
			}

			if (OverrideAuraArgs != null && otherArgs.OverrideAuraArgs != null)
			{
				OverrideAuraArgs.Merge(otherArgs.OverrideAuraArgs);
			}
			else if (otherArgs.OverrideAuraArgs != null)
			{
				OverrideAuraArgs = otherArgs.OverrideAuraArgs;
			}
		}

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		AuraDataBase.GetAuraOrMissing(AuraId!).GetTextDescription(sb, context);
		

		// Everything in the builder becomes the inner description, including text appended before
		// this call. The builder is then rebuilt around that text.
		var text = sb.ToString();
		sb.Clear();

		if (WhenDamagedTooltip)
		{
			sb.Append(Chance < 1
				? string.Format(StringDefinitions.GetString("Aura_OnHitSpellCastChanceDamaged"), text, Chance)
				: string.Format(StringDefinitions.GetString("Aura_OnHitSpellCastDamaged"), text));
		}
		else
		{
			sb.Append(Chance < 1
				? string.Format(StringDefinitions.GetString("Aura_OnHitSpellCastChance"), text, Chance)
				: string.Format(StringDefinitions.GetString("Aura_OnHitSpellCast"), text));
		}

		return false;
	}
}
