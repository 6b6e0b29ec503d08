/*
 * Forwards biome category lookups, by tile coordinates or by a tile rectangle, to the shared
 * helper, and supplies the current world and biome ID table from GameState.
 */
using ObteRa.Helpers;
using Calratec.GameModels;
using Microsoft.Xna.Framework;

namespace Calratec.Toolkit;

public static class BiomeCategoryHelper
{
    public static string GetBiomeCategory(int x, int y)
    {
        return SharedBiomeCategoryHelper.GetCategory(x, y, GameState.CurrentWorld, GameState.BiomeIds);
    }
    
    public static string GetBiomeCategory(Rectangle tileBounds)
    {
        return SharedBiomeCategoryHelper.GetCategory(tileBounds, GameState.CurrentWorld, GameState.BiomeIds);
    }
}
