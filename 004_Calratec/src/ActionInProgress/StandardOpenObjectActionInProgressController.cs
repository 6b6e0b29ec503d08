/*
 * Controller for opening an object. Progress is added up after an optional onProgress function
 * reshapes each chunk, and the action is allowed only while the opening entity's id is still in
 * the game state's entity table. Finish and leave are forwarded to callbacks, and onLeft may be
 * null.
 */
using System;
using Shared.ActionInProgress;

namespace Calratec.ActionInProgress
{
	public class StandardOpenObjectActionInProgressController : IActionInProgressController
	{
		private readonly Action _onFinished;
		private readonly Action _onLeft; 

		public float CurrentProgress;
		public Guid OpeningEntityId;
		private readonly Func<float, float> _onProgress;

		public StandardOpenObjectActionInProgressController(Action onFinished, Action onLeft, Guid openingEntityId, Func<float, float> onProgress = null)
		{
			_onFinished = onFinished;
			_onLeft = onLeft;
			OpeningEntityId = openingEntityId;
			_onProgress = onProgress;
		}

		public void OnActionFinished(bool critical)
		{
			_onFinished();
		}

		public void OnActionProgressDone(bool critical, float progress)
		{
			if (_onProgress != null)
			{
				// For example, an onProgress of p => p * 0.5 turns a reported 10 into 5 added.
				progress = _onProgress(progress);
			}
			
			CurrentProgress += progress;
		}

		public void OnActionLeft()
		{
			_onLeft?.Invoke();
		}

		public bool VerifyCanPerformAction()
		{
			if (!GameModels.GameState.Entities.ContainsKey(OpeningEntityId))
			{
				return false;
			}
			
			return true;
		}

		public float GetCurrentActionProgress()
		{
			return CurrentProgress;
		}
	}
}
