/*
 * Args with only the base settings and no text of their own.
 */
using Shared.Text;
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class SimpleAuraArgs : AbstractAuraArgs
{
	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		return false;
	}
}
