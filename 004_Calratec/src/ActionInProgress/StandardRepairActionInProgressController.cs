/*
 * Repair controller. Each progress chunk adds to the total, multiplied by the construct_crit_area
 * flag value on a critical hit, and casts the repair spell on the entity. The total can start from
 * a given value and is capped at the entity's health when read.
 */
using System;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Helpers;

namespace Calratec.ActionInProgress
{
	public class StandardRepairActionInProgressController : IActionInProgressController
	{
		private readonly EntityWrapper _entity;
		private readonly Action _onFinished;
		public float CurrentProgress;

		public StandardRepairActionInProgressController(EntityWrapper entity, Action onFinished, float startingProgress = 0)
		{
			_entity = entity;
			_onFinished = onFinished;
			CurrentProgress = startingProgress;
		}

		public void OnActionFinished(bool critical)
		{
			_onFinished();
		}

		public void OnActionProgressDone(bool critical, float progress)
		{
			if (critical)
				CurrentProgress += progress * LocalPlayerFlags.GetFlagValue1("construct_crit_area", 2);
			else
				CurrentProgress += progress;

			// InstantHeal gets the unmultiplied progress, while the total above may have been
			// multiplied.
			SpellManager.CastSpell("spell:repair", _entity.Position, 0, _entity, null, new Shared.Combat.Spells.Parameters.HealSpellArgs{InstantHeal = progress}, null, GameState.CurrentWorld.Id, _entity.Id);
		}

		public void OnActionLeft() { }

		public bool VerifyCanPerformAction()
		{
			if (_entity.Removed)
				return false;

			// Allowed only while the entity exists and is within 16 of the player by
			// DistanceBetweenCollisions.
			if (EntityHelper.DistanceBetweenCollisions(Globals.Game.Player, _entity) > 16)
				return false;

			return true;
		}

		public float GetCurrentActionProgress()
		{
			// Reading also lowers the stored total. A total of 80 on an entity with 60 health
			// returns 60 and keeps 60.
			if (_entity.Health < CurrentProgress)
				CurrentProgress = _entity.Health;

			return CurrentProgress;
		}
	}
}
