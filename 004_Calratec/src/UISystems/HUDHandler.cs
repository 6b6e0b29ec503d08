/*
 * Routes the HUD's per-frame Draw and Update to the controller selected by CurrentController,
 * where None does nothing and any unhandled value throws ArgumentOutOfRangeException.
 */
using Calratec.UISystems.HUDControllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.UISystems;

public static class HUDHandler
{
    public static HUDController CurrentController;
    
    public static void Draw(SpriteBatch uiSpriteBatch)
    {
        // The batch is begun with point-wrap sampling and the game's blend state before dispatch
        // and ended after it, so a controller draws into an already open batch and must not Begin
        // or End it itself.
        uiSpriteBatch.Begin(samplerState: SamplerState.PointWrap,
            blendState: Globals.CorrectBlend, depthStencilState: DepthStencilState.Default);
        
        switch (CurrentController)
        {
            case HUDController.None:
                break;
            case HUDController.ConstructionFurnitureModeManager:
                ConstructionHUDController.Draw(uiSpriteBatch);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
                
        uiSpriteBatch.End();
    }

    public static void Update(GameTime gameTime)
    {
        switch (CurrentController)
        {
            case HUDController.None:
                break;
            case HUDController.ConstructionFurnitureModeManager:
                ConstructionHUDController.Update(gameTime);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
