/*
 * Base for aura argument objects. GetDescriptionText has the subclass write its text through
 * GetText, then adds a duration line when Duration is positive. Merge takes the other args'
 * priority and reports success.
 */
using System;
using System.Text;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Aura.Args;

public abstract class AbstractAuraArgs
{
	/// <summary>
	/// Zero or below, like this -1, adds no duration line to the description.
	/// </summary>
	public float Duration = -1;

	public int Priority;

	public bool PlayVfx = true;

	public Guid? OwnerEntityId;

	protected abstract bool GetText(StringBuilder sb, ApplyAuraContext? context);

	public virtual bool Merge(AbstractAuraArgs other)
	{
		if (Priority != other.Priority)
		{
			Priority = other.Priority;
		}

		return true;
	}

	public virtual bool CanMerge(AbstractAuraArgs other)
	{
		return true;
	}

	public virtual void GetDescriptionText(StringBuilder sb, ApplyAuraContext? context)
	{
		var anyText = GetText(sb, context);

		if (Duration > 0)
		{
			if (!anyText)
				sb.AppendLine();
			sb.Append(string.Format(StringDefinitions.GetString("Aura_Duration"), Shared.Text.TimeTextHelper.SecondsToDescriptionText(Duration)));
		}
	}
}
