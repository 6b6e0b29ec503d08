/*
 * Runs a spell as a timed action on the local player's controller, then casts a second spell,
 * OnFinishedSpellCastId, when the action's controller callback fires. Cast starts the action, the
 * callback calls OnFinished, and OnFinished passes the follow-up cast to SpellManager. The tooltip
 * is taken from the follow-up spell's type.
 */
using System;
using System.Text;
using Calratec.ActionInProgress;
using Calratec.Combat;
using Calratec.Database;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using Shared.ActionInProgress;
using Shared.Analytics;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Spells;
using Shared.Text;

namespace Calratec.GameModels.Models.Spells;

public class ActionInProgressSpell : AbstractSpell
{
	public override void GetToolTipText(StringBuilder sb, object spellArgs)
	{
		if (spellArgs is not ActionInProgressSpellArgs args)
		{
			return;
		}

		// The tooltip describes the follow-up spell rather than the waiting step. It uses the
		// override arguments when they are set, which are the same arguments OnFinished passes on.
		var spell = SpellDataBase.GetSpellOrMissing(args.OnFinishedSpellCastId);

		if (SpellTypesDataBase.SpellTypeDataMap.TryGetValue(spell.SpellTypeId, out AbstractSpell spellType))
		{
			spellType.GetToolTipText(sb, args.OverrideSpellTypeArgs ?? spell.SpellTypeArgs);
		}
		else
		{
			sb.AppendLine("MISSING SPELL TYPE DATA");
		}
	}

	/// <summary>
	/// Only checks the argument type and that a caster exists.
	/// </summary>
	public override CanCastSpellResult CanCast(SpellCastingContext context)
	{
		if(context.SpellTypeArgs is not ActionInProgressSpellArgs)
		{
			return CanCastSpellResult.Fail;
		}

		if(context.CastingEntity == null)
		{
			return CanCastSpellResult.Fail;
		}

		return CanCastSpellResult.Success;
	}

	protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
	{
		var entity = context.CastingEntity;

		var spellTypeArgs = context.SpellTypeArgs;

		if(spellTypeArgs is not ActionInProgressSpellArgs args)
		{
			return;
		}

		// Remote casters get no action here. The action runs only on the local player's
		// controller, which must also have the Controller component flag and a non-null
		// Controller.
		if(!PlayerHelper.IsLocalPlayer(entity))
		{
			return;
		}

		if (!entity.Mask.HasFlags(Component.Controller))
		{
			return;
		}

		if (entity.Controller == null)
		{
			return;
		}

		try
		{
			var hitAreas = Array.Empty<ActionInProgressHitArea>();

			// With an item, the in-progress text is a format string filled with the item's
			// translated name. Without one, the key is looked up as a plain string.
			if (context.ItemData.HasValue)
			{
				string inProgressText = StringDefinitions.GetFormatString(
					args.InProgressStringKey, 
					context.ItemData.Value.ItemInstance.Data.Name.GetTranslation());

				entity.Controller.DoActionInProgress(new SpellActionInProgress(
						hitAreas, 
						entity, 
						inProgressText, 
						ActionInProgressAnimation.OnLeftHand, 
						new SpellActionInProgressController(() =>
						{
							// The callback captures args, entity and the context's item data, so
							// the follow-up cast receives the same item.
							OnFinished(args, entity, context.ItemData);
						}),
						args.RequiredProgress, 
						args.StartSoundEvent));
			}
			else
			{
				entity.Controller.DoActionInProgress(new SpellActionInProgress(
						hitAreas,
						entity,
						StringDefinitions.GetString(args.InProgressStringKey),
						ActionInProgressAnimation.OnLeftHand,
						new SpellActionInProgressController(() =>
						{
							OnFinished(args, entity, context.ItemData);
						}),
						args.RequiredProgress,
						args.StartSoundEvent));
			}
		}
		catch (Exception e)
		{
			// Any exception while building or starting the action is reported to analytics and
			// swallowed.
			AnalyticsManager.TrackError($"Error in ActionInProgressSpell.\n{e}");
		}
	}

	private void OnFinished(ActionInProgressSpellArgs args, EntityWrapper entity, SpellCastingContextItemData? contextItemData)
	{
		// The follow-up cast skips cooldown, records this entity as the true caster and runs in
		// this entity's world.
		SpellManager.CastSpell(
			args.OnFinishedSpellCastId,
			overrideArgs: args.OverrideSpellTypeArgs,
			casterItem: contextItemData,
			casterEntity: entity,
			callback: null,
			worldId: entity.System.WorldId,
			trueCasterId: entity.Id,
			cooldownHitFlags: ProjectileHitFlags.Player,
			noCooldown: true);
	}
}
