/*
 * Receives add-construction-recipe messages through the EventBus attribute and hands each one
 * unchanged to ConstructionRecipesController.
 */
using Calratec.GameModels.Controllers;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services
{
	public static class ConstructionRecipesService
	{
		[EventBus("add-construction-recipe")]
		static void OnReceive_AddConstructionRecipe(
			AddConstructionRecipeMessage msg)
		{
			ConstructionRecipesController.AddConstructionRecipe(
				msg);
		}
	}
}
