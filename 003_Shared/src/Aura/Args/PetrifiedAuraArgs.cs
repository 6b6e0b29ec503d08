/*
 * Petrify args. Merging keeps the longer duration and does not take the other priority. The
 * tooltip is the translated name of the petrified status type, or nothing if that type is not
 * found.
 */
using Shared.Data;
using Shared.Text;
using System;
using System.Text;
using Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class PetrifiedAuraArgs : AbstractAuraArgs
{
	public override bool Merge(AbstractAuraArgs other)
	{
		Duration = Math.Max(Duration, other.Duration);
		return true;
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		#pragma warning disable IL2026
		sb.Append(AuraStatusTypeDataBase.GetAuraStatusTypeOrNull("status:petrified")?.DisplayName
			.GetTranslation());
		#pragma warning restore IL2026

		return false;
	}
}
