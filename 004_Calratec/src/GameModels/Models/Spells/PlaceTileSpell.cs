/*
 * Starts tile placement for the local player with a ground tile, a structure tile or both from
 * PlaceTileSpellArgs. CanCast rejects arguments with neither set, and for the local player any
 * state other than NormalState or PlacingState. Cast then enters the placing state.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.Multiplayer;
using System.Text;
using Calratec.CandideUI;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Helpers;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Models.Spells
{
	public class PlaceTileSpell : AbstractSpell
	{
		public override CanCastSpellResult CanCast(SpellCastingContext context)
		{
			if (context.SpellTypeArgs is not PlaceTileSpellArgs args)
			{
				return CanCastSpellResult.Fail;
			}

			if (!args.Ground.HasValue && !args.Structure.HasValue)
			{
				return CanCastSpellResult.Fail;
			}

			// Remote casters skip the state check.
			if (PlayerHelper.IsLocalPlayer(context.CastingEntity))
			{
				var playerState = Globals.Game.PlayerController.StateMachine.CurrentState;

				if (playerState is not NormalState and not PlacingState)
				{
					return CanCastSpellResult.Fail;
				}
			}

			return CanCastSpellResult.Success;
		}

		protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
		{
			var args = (PlaceTileSpellArgs)context.SpellTypeArgs;

			// Actual casting

			if (!PlayerHelper.IsLocalPlayer(context.CastingEntity))
			{
				return;
			}

			var maxDistance = args.PlacementMaxDistanceTiles;

			// Zero falls back to 8, so 0 becomes 8 while 3 stays 3.
			if (maxDistance == 0)
			{
				maxDistance = 8;
			}

			var playerController = Globals.Game.PlayerController;

			var stateParams = new PlacingStateParameters
			{
				Ground = args.Ground,
				Structure = args.Structure,
				MaxDistance = maxDistance,
				PlacingItem = context.ItemData?.ItemInstance
			};

			// If the controller refuses the placing state, the player sees a generic warning.
			if (!playerController.TryEnterPlacingState(stateParams))
			{
				PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_FailForNow"));
			}
		}
	}
}
