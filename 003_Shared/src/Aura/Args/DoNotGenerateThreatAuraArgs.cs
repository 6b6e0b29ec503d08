/*
 * Args with no settings of their own; the tooltip is a single localized unthreatening line.
 */
using Shared.Text;
using System.Text;
using Shared.Models.Auras;


namespace Shared.Aura.Args;

public class DoNotGenerateThreatAuraArgs : AbstractAuraArgs
{
	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		sb.Append(StringDefinitions.GetString("Aura_Unthreatening"));
		return false;
	}
}
