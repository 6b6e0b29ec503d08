/*
 * Draws the bottom-of-screen keybind hint for opening the furniture or construction picker. A hint
 * appears only while its mode is active and its own UI is closed. It checks two cases in turn: the
 * furniture mode on its own, then the big mode's current sub-mode. Update does nothing.
 */
using Calratec.CandideUI.ImmediateUi;
using Calratec.CandideUI;
using Calratec.Graphics.Fonts;
using Calratec.PlayerMode.Construction;
using Calratec.PlayerMode.Furniture;
using Calratec.PlayerMode;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.UISystems.HUDControllers;

public static class ConstructionHUDController
{
    public static void Draw(SpriteBatch spriteBatch)
    {
        // This check is separate from the big-mode checks below, so the furniture hint can appear
        // even when big mode is off.
        if (FurnitureModeManager.Instance.Active && !FurnitureModeManager.Instance.Controller_ShowingUi)
        {
            ImmediateBottomKeybindLabel.Draw(spriteBatch, FontManager.Oculi.RenderFont, PlayerKeyAction.OpenInventory, StringDefinitions.GetString("Gui_OpenFurniture"));
        }
        
        // Everything after this point depends on big mode; only the Construction and Furniture
        // sub-modes draw a hint.
        if (!BigModeManager.Instance.Active) return;
        
        if (BigModeManager.Instance.SubMode == SubMode.Construction)
        {
            if (!ConstructionModeManager.Instance.Controller_ShowingUi)
            {
                ImmediateBottomKeybindLabel.Draw(spriteBatch, FontManager.Oculi.RenderFont, PlayerKeyAction.OpenInventory, StringDefinitions.GetString("Gui_OpenConstructions"));
            }
        }
        else if (BigModeManager.Instance.SubMode == SubMode.Furniture)
        {
            if (!FurnitureModeManager.Instance.Controller_ShowingUi)
            {
                ImmediateBottomKeybindLabel.Draw(spriteBatch, FontManager.Oculi.RenderFont, PlayerKeyAction.OpenInventory, StringDefinitions.GetString("Gui_OpenFurniture"));
            }
        }
    }

    public static void Update(GameTime gameTime)
    {
        
    }
}
