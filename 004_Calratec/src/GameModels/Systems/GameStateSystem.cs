/*
 * Runs the per-frame game systems in a fixed order: queued debug actions first, then networking,
 * construction, crops and world items, which all keep running while the world is paused. Time,
 * bosses and saving stop during a pause.
 */
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.GameModels.Systems;

public static class GameStateSystem
{
    public static void UpdateGameStateSystems(GameTime gameTime, float dt)
    {
        PlayerGameState.TimePlayedInSession += dt;
        
        DebugSystem.Update();
        EntityNetworkSystem.Update(dt);
        ConstructionSitesSystem.Update();
        CropSystem.Update(dt);
        WorldItemSystem.Update(dt);
        
        if (GameState.Config.PauseWorld)
        {
            return;
        }

        TimeSystem.Update(gameTime);

        BossSystem.Update(dt);

        SaveSystem.Update(dt);
    }
    
    public static void DrawInWorldUi(SpriteBatch batch)
    {
        ConstructionSitesSystem.DrawInWorldUi(batch);
    }
}
