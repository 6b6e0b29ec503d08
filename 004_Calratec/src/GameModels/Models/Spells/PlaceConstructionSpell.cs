/*
 * Lets the local player start placing a construction from ConstructionDataBase. CanCast rejects
 * unknown constructions, any active dungeon, and a local player in any state other than
 * NormalState or PlacingState. Cast then applies the world's placement rules and asks the player
 * controller to enter its placing state, showing a warning message if it refuses.
 */
using Calratec.Combat;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.Multiplayer;
using System;
using System.Text;
using Calratec.CandideUI;
using Calratec.GameModels.Models.Constructions;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Models.Spells
{
	public class PlaceConstructionSpell : AbstractSpell
	{
		public override void GetToolTipText(StringBuilder sb, object spellArgs)
		{
			if (spellArgs is not PlaceConstructionSpellArgs args)
			{
				return;
			}

			var construction = ConstructionDataBase.GetConstructionOrMissing(args.ConstructionId);

			sb.AppendLine(StringDefinitions.GetFormatString("Spell_PlaceConstruction", construction.Name.GetTranslation()));

			// The description line is added only when the construction defines one.
			if (construction.Description is { } description)
			{
				sb.AppendLine(description.GetTranslation());
			}
		}

		public override CanCastSpellResult CanCast(SpellCastingContext context)
		{
			if(context.SpellTypeArgs is not PlaceConstructionSpellArgs args)
			{
				return CanCastSpellResult.Fail;
			}

			if(ConstructionDataBase.GetConstructionOrNull(args.ConstructionId) == null)
			{
				return CanCastSpellResult.Fail;
			}

			if (GameState.ActiveDungeon != null)
			{
				return CanCastSpellResult.EntityBlocked;
			}

			// Only the local player's state is checked; other casters pass.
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
			var args = (PlaceConstructionSpellArgs)context.SpellTypeArgs;

			var construction = ConstructionDataBase.GetConstructionOrNull(args.ConstructionId);

			// Actual casting

			if (!PlayerHelper.IsLocalPlayer(context.CastingEntity))
			{
				return;
			}

			// Returns without a warning while a dungeon is active, matching the block in CanCast.
			if (GameState.ActiveDungeon != null)
			{
				return;
			}

			// City worlds have no placement limits. In other worlds, a building that is not
			// player-decoratable refuses with a warning, and after that an OnlyOutside
			// construction is refused as well.
			if (GameState.CurrentWorld.Type != ObteRa.Models.Worlds.WorldModel.WorldType.City)
			{
				if (GameState.CurrentWorld.BuildingId.HasValue)
				{
					if (GameState.Buildings.TryGetValue(GameState.CurrentWorld.BuildingId.Value, out Building building))
					{
						// If the building or its data can't be found, the decoratable check is
						// skipped and only the OnlyOutside rule applies.
						var buildingData = BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId);

						if (buildingData != null)
						{
							if (!buildingData.IsPlayerDecoratable)
							{
								PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_PlacingInBuilding"));
								return;
							}
						}
					}
				}
				
				if (construction.OnlyOutside)
				{
					PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_PlacingInside"));
					return;
				}
			}

			var playerController = Globals.Game.PlayerController;

			// PlacingItem is null when the spell was cast without an item.
			var stateParams = new PlacingStateParameters
			{
				Construction = construction,
				MaxDistance = args.MaxPlacementDistance,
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
