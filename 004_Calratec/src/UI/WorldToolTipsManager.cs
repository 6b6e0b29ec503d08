/*
 * Draws at most one hover tooltip for a world entity near the mouse cursor onto the UI sprite
 * batch. It draws nothing when mouse drawing or the GUI is disabled or the cursor is over the GUI.
 * Otherwise it shifts the mouse position by the player's height and walks the entities found
 * around that point. The first entity that passes the filter and yields non-empty text gets a
 * tooltip, built either by its job controller or from its name, health, construction materials or
 * gatherable ingredient, and drawn with a drop shadow beside the cursor.
 */
using System.Text;
using Calratec.CalratecUI;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Entity.Components;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.UI;

public static class WorldToolTipsManager
{
    /// <summary>
    /// Shared and reused each frame rather than allocated; it is cleared before default text is
    /// built and is also handed to job controllers.
    /// </summary>
    public static readonly StringBuilder TooltipBuilder = new();

    public static void Draw(SpriteBatch uiSpriteBatch)
    {
        if (Globals.DisableMouseDrawing) return;
        if (Globals.DisableGui) return;
        if (Globals.Game.ModeManager.IsMouseOverGui) return;

        var font = FontManager.Oculi.FontProvider.GetRenderFont(Globals.InterfaceScale);

        // Unit scale passed to both DrawText calls.
        var effect = new Vector2(1);

        var worldMousePos = InputManager.MousePosition;

        float playerAlt = 0;
        var player = Globals.Game.Player;
        if (player != null && !player.Removed)
            playerAlt = player.PositionZ;

        // Adds the player's Z to Y so the probe point lines up with entities at the player's
        // height, e.g. a player at Z 8 raises the probe's Y by 8.
        worldMousePos.Y += playerAlt;

        var mouseWindowPosition = MouseUiInputSystem.MouseWindowPosition;

        // Searches a radius-2 circle around that point, limited to the height band from the
        // player's altitude up to 32 above it.
        foreach (var result in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(worldMousePos, 2, playerAlt, playerAlt + 32))
        {
            var entity = result.Item1;
            if (!entity.Visible) continue;

            // Immovable entities are skipped unless they have health, a job or a construction
            // module; movable ones always pass.
            if (!(!entity.Immovable || entity.HasFlags(Component.Health) || entity.HasFlags(Component.Job) ||
                  entity.HasFlags(Component.ConstructionModule))) continue;

            string toolTip = null;
            Color? toolTipColor = null;
            if (entity.HasFlags(Component.Job))
            {
                var controllerToolTip = entity.Controller.GetToolTip(TooltipBuilder);
                toolTip = controllerToolTip.Item1;
                toolTipColor = controllerToolTip.Item2;
                // An empty string from the controller skips this entity, while null falls through
                // to the default text built below.
                if (toolTip == string.Empty) continue;
            }

            if (toolTip == null)
            {
                TooltipBuilder.Clear();
                if (Shared.Text.StringDefinitions.TryGetString(entity.Name, out var name))
                    TooltipBuilder.AppendLine(name);
                else if (Globals.Debug)
                    TooltipBuilder.AppendLine($"<{entity.Name}>");

                if (entity.HasFlags(Component.Health))
                {
                    // Health is capped at MaxHealth and both values are rounded up, e.g. 12.3 of
                    // 20 shows as 13/20.
                    TooltipBuilder.AppendLine(
                        $"{Math.Ceiling(MathHelper.Min(entity.Health, entity.MaxHealth))}/{Math.Ceiling(entity.MaxHealth)}");
                }
                else if (entity.HasFlags(Component.ConstructionModule))
                {
                    if (entity.ConstructionMaterials != null && !entity.ConstructionMaterials.IsEmpty)
                    {
                        foreach (var (material, amount) in entity.ConstructionMaterials.MaterialAmounts)
                        {
                            if (amount <= 0) continue;

                            var materialModel = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(material);
                            TooltipBuilder.AppendLine(materialModel.Name.GetTranslation());
                        }
                    }
                }
                else if (entity.Gatherable != null && !entity.Gatherable.Damageable)
                {
                    TooltipBuilder.AppendLine(entity.Gatherable.Ingredient.Name.GetTranslation());
                    TooltipBuilder.AppendLine("+" + entity.Gatherable.Ingredient.Quantity.FormatQuantity());
                    TooltipBuilder.AppendTag("FBC017");
                }

                // Nothing was appended, e.g. an unknown name outside debug mode and no details, so
                // the next entity is tried.
                if (TooltipBuilder.Length == 0) continue;

                toolTip = TooltipBuilder.ToString();
            }

            // Places the text 16 camera-scaled units right of the cursor, snapped to whole pixels.
            mouseWindowPosition += new Vector2(16 * Globals.CameraScale, 0);
            mouseWindowPosition.Round();
            // Shadow pass: the same text in half-transparent black, offset by InterfaceScale on
            // both axes and drawn before the main text.
            font.DrawText(uiSpriteBatch, toolTip, mouseWindowPosition + new Vector2(Globals.InterfaceScale),
                new Color(0, 0, 0, 0.5f),
                0, scale: effect);
            font.DrawText(uiSpriteBatch, toolTip, mouseWindowPosition, toolTipColor ?? new Color(1, 1, 1, 0.8f), 0,
                scale: effect);
            // Only the first entity that produces text gets a tooltip in a frame.
            break;
        }
    }
}
