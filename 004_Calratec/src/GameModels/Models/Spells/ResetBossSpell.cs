/*
 * Decides on the client whether a boss reset spell may be cast and describes it in the tooltip.
 * Cast has no client-side effect.
 */
using Calratec.Combat;
using Calratec.Multiplayer;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Helpers;
using System.Linq;
using System.Text;
using ObteRa.Models.Boss;
using Shared.Entity;
using Shared.Text;

namespace Calratec.GameModels.Models.Spells
{
	public class ResetBossSpell : AbstractSpell
	{
		public override void GetToolTipText(StringBuilder sb, object spellArgs)
		{
			if (spellArgs is not ResetBossSpellArgs args)
			{
				return;
			}

			var boss = BossDataBase.GetBossOrNull(args.BossId);

			if (boss == null)
			{
				return;
			}

			// Append adds no line break after the text. An unknown boss adds nothing to the
			// tooltip.
			sb.Append(StringDefinitions.GetFormatString("Spell_Respawn", boss.Name.GetTranslation()));
		}

		public override CanCastSpellResult CanCast(SpellCastingContext context)
		{
			if (context.SpellTypeArgs is not ResetBossSpellArgs args)
			{
				return CanCastSpellResult.Fail;
			}

			// The cyclops is judged by active fights, not by locations. The cast is blocked while
			// any fight for boss:cyclops or boss:cyclops_eye is active, and allowed otherwise.
			if (args.BossId == "boss:cyclops")
			{
				foreach(var fight in GameState.ActiveBossFights.Values)
				{
					if (fight.BossId == "boss:cyclops")
					{
						return CanCastSpellResult.EntityBlocked;
					}

					if(fight.BossId == "boss:cyclops_eye")
					{
						return CanCastSpellResult.EntityBlocked;
					}
				}
				
				return CanCastSpellResult.Success;
			}
			
			// Other bosses are decided by the first location with a matching BossId. The cast is
			// allowed only in the Resetting or Cleansing state, and no matching location blocks
			// it.
			foreach(var location in GameState.BossLocations.Values)
			{
				if (location.BossId == args.BossId)
				{
					var locationState = location.LocationState;

					if (locationState is not (BossLocationState.Resetting or BossLocationState.Cleansing))
					{
						return CanCastSpellResult.EntityBlocked;
					}

					return CanCastSpellResult.Success;
				}
			}

			return CanCastSpellResult.EntityBlocked;
		}

		protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
		{
		}

	}
}
