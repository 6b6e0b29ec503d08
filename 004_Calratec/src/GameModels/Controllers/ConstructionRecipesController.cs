/*
 * Mirrors the set of unlocked construction recipe ids in GameState. A full sync replaces the whole
 * set, and an unlock adds one id.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.ServerServices;

namespace Calratec.GameModels.Controllers
{
    public static class ConstructionRecipesController
    {
        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            GameState.ConstructionRecipes.Clear();
            foreach (var constructionId in model.ConstructionRecipes)
                GameState.ConstructionRecipes.Add(constructionId);
        }

        public static void AddConstructionRecipe(AddConstructionRecipeMessage msg)
        {
            // Set.Add returns false for an id that is already present, so a repeated unlock only
            // logs a warning.
            if (!GameState.ConstructionRecipes.Add(msg.ConstructionId))
                WarningHelper.Warning("Tried to add construction recipe " + msg.ConstructionId + " but it was already unlocked.");
        }
    }
}
