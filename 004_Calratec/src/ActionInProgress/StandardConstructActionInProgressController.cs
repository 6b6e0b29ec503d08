/*
 * Links a client building action to a construction site. It sends the construction service a start
 * message (from the constructor), one message for each progress chunk, and a stop message when the
 * player leaves, and it calls the finish callback with the site. The action is allowed only while
 * the site is still in the game state and reports Valid.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using ObteRa.MessageModels.Constructions;
using Shared.ActionInProgress;
using Shared.Helpers;
using System;
using Calratec.GameModels.Helpers;

namespace Calratec.ActionInProgress
{
	public class StandardConstructActionInProgressController : IActionInProgressController
	{
		private readonly ConstructionSite _constructionSite;
		private readonly Action<ConstructionSite> _onFinished;
		public float CurrentProgress;
		public bool IsLocalPlayer;

		public StandardConstructActionInProgressController(ConstructionSite constructionSite, Action<ConstructionSite> onFinished, bool isLocalPlayer)
		{
			_constructionSite = constructionSite;
			_onFinished = onFinished;
			IsLocalPlayer = isLocalPlayer;

			// Because this runs in the constructor, the start message is sent as soon as the
			// controller exists, before any progress or stop message.
			OnActionStart();
		}

		public void OnActionStart()
		{
			ConstructionSitesService.Send_StartConstructActionInProgress(new StartConstructActionInProgressMessage
			{
				ConstructionSiteId = _constructionSite.Id
			});
		}

		public void OnActionFinished(bool critical)
		{
			_onFinished(_constructionSite);
		}

		public void OnActionProgressDone(bool critical, float progress)
		{
			// The multiplied amount feeds the experience, the server message and the local total
			// alike, so all three agree. For example, progress 5 with a flag value of 2 sends and
			// adds 10.
			if(critical)
				progress *= LocalPlayerFlags.GetFlagValue1("construct_crit_area", 2);

			// Construction experience goes only to the local player's character, but the progress
			// message is sent either way.
			if (IsLocalPlayer)
			{
				SkillsManager.AddExperienceToSkillType(GameModels.GameState.LocalPlayer.Character.Character, "skill:construction", progress);
			}

			ConstructionSitesService.Send_ConstructActionInProgressDoProgress(new ConstructActionInProgressDoProgressMessage
			{
				Progress = progress, ConstructionSiteId = _constructionSite.Id
			});

			CurrentProgress += progress;
		}

		public void OnActionLeft()
		{
			ConstructionSitesService.Send_StopConstructActionInProgress(new StopConstructActionInProgressMessage
			{
				ConstructionSiteId = _constructionSite.Id
			});
		}

		public bool VerifyCanPerformAction()
		{
			// Fails as soon as the site id is missing from the game state's site table, even
			// though this controller still holds its own site reference.
			if (!GameModels.GameState.ConstructionSites.ContainsKey(_constructionSite.Id))
				return false;

			var toCheck = _constructionSite;
			return toCheck != null && toCheck.CanBuild == ConstructionHelper.ConstructionValidEnum.Valid;
		}

		public float GetCurrentActionProgress()
		{
			return CurrentProgress;
		}
	}
}
