/*
 * Spell-cast controller that allows every action, adds up the progress it is given, and calls the
 * supplied callback when the action finishes. Leaving does nothing.
 */
using Shared.ActionInProgress;
using Shared.Helpers;
using System;

namespace Calratec.ActionInProgress
{
	public class SpellActionInProgressController : IActionInProgressController
	{
		private readonly Action _onFinished;

		public float CurrentProgress;
		
		public SpellActionInProgressController(Action onFinished)
		{
			_onFinished = onFinished;
		}

		public void OnActionFinished(bool critical)
		{
			_onFinished();
		}

		public void OnActionProgressDone(bool critical, float progress)
		{
			CurrentProgress += progress;
		}

		public void OnActionLeft() { }

		public bool VerifyCanPerformAction()
		{
			return true;
		}

		public float GetCurrentActionProgress() { return CurrentProgress; }
	}
}
