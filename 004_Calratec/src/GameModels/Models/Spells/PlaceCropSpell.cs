/*
 * Starts crop placement for the local player. CanCast requires both the crop and its display data
 * to exist, and for the local player a NormalState or PlacingState. Cast looks both up again and
 * passes them to the controller's placing state.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer;
using ObteRa.Database;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Text;
using System.Text;
using Calratec.CandideUI;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Models.Spells
{
	public class PlaceCropSpell : AbstractSpell
	{
		public override CanCastSpellResult CanCast(SpellCastingContext context)
		{
			if (context.SpellTypeArgs is not PlaceCropSpellArgs args)
			{
				return CanCastSpellResult.Fail;
			}

			var crop = CropDataBase.GetCropOrNull(args.CropId);

			if (crop == null)
			{
				return CanCastSpellResult.Fail;
			}

			var cropDisplayData = CropDisplayDataBase.GetCropDisplayDataOrNull(crop.DisplayId);

			if (cropDisplayData == null)
			{
				return CanCastSpellResult.Fail;
			}

			// Only the local player's controller state is checked; other casters pass.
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
			var args = (PlaceCropSpellArgs)context.SpellTypeArgs;

			var crop = CropDataBase.GetCropOrNull(args.CropId);

			var cropDisplayData = CropDisplayDataBase.GetCropDisplayDataOrNull(crop.DisplayId);

			// Actual casting

			if (!PlayerHelper.IsLocalPlayer(context.CastingEntity))
			{
				return;
			}

			var playerController = Globals.Game.PlayerController;

			// The placement distance is fixed at 5 here, whereas the construction and tile spells
			// take it from their arguments.
			var stateParams = new PlacingStateParameters
			{
				CropData = crop,
				CropDisplayData = cropDisplayData,
				MaxDistance = 5,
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
