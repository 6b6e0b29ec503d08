/*
 * Args that set a named character flag with two values. Merging keeps the longer duration without
 * taking priority. When Description is set, the tooltip formats it with FlagValue1 and FlagValue2
 * as {0} and {1}.
 */
using Shared.Models;
using Shared.Data;
using System;
using System.Text;
using DorleZa.Shared.Helpers;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Aura.Args;

public class SetCharacterFlagAuraArgs : AbstractAuraArgs
{
	public string Flag = null!;
	public float FlagValue1;
	public float FlagValue2;
	public Text.StringId? Description;

	public override bool Merge(AbstractAuraArgs other)
	{
		Duration = Math.Max(Duration, other.Duration);
		return true;
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		if (Description.HasValue)
		{
			sb.Append(string.Format(Description.Value.GetTranslation(), FlagValue1, FlagValue2));
		}
		else
		{
			return false;
		}

		return false;
	}
}
