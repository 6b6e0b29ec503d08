/*
 * Args for ignoring collisions. Merging ORs the two allow flags, and the tooltip is a fixed
 * "Noclip" line.
 */
using Shared.Text;
using System.Text;
using Shared.Models.Auras;

namespace Shared.Aura.Args;

public class IgnoreCollisionsAuraArgs : AbstractAuraArgs
{
	public bool AllowEntityCollisions;
	public bool AllowTerrainCollisions;
	public bool DisableWhenNotThrown;

	public override bool Merge(AbstractAuraArgs other)
	{
		var otherArgs = AuraArgsHelper.GetArgs<IgnoreCollisionsAuraArgs>(other, nameof(Merge));
		AllowEntityCollisions = AllowEntityCollisions || otherArgs.AllowEntityCollisions;
		AllowTerrainCollisions = AllowTerrainCollisions || otherArgs.AllowTerrainCollisions;
		// Uses the already merged terrain flag. If neither side allows terrain collisions,
		// DisableWhenNotThrown becomes false whatever either side set.
		DisableWhenNotThrown = AllowTerrainCollisions && (DisableWhenNotThrown || otherArgs.DisableWhenNotThrown);

		return base.Merge(other);
	}

	protected override bool GetText(StringBuilder sb, ApplyAuraContext? context)
	{
		sb.AppendLine("Noclip");
		return false;
	}
}
