/*
 * Toggle-button base for list entries. It loads four sprite sheets, for the inactive, default,
 * hover and selected states, each cut into tiles of TileSize by TileSize with a zero offset.
 */
using Calratec.CandideUI.Components.Buttons;
using Microsoft.Xna.Framework;

namespace Calratec.CalratecUI.Containers;

public class CalratecListBase : CandideToggleButton
{
    /// <summary>
    /// Tile width and height passed to each of the four sheet loads.
    /// </summary>
    private const int TileSize = 4;

    public CalratecListBase()
    {
    }

    /// <summary>
    /// Static, so each sheet loads once, when the class is first used, and all instances share it.
    /// </summary>
    private static readonly DorleZa.Shared.Graphics.SpriteSheet DisabledSheet =
        DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/list_inactive", TileSize, 
            TileSize, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet NormalSheet =
        DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/list_default", TileSize, 
            TileSize, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet HoverSheet =
        DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/list_hover", TileSize, 
            TileSize, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet Selected =
        DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/list_selected", TileSize, 
            TileSize, Vector2.Zero);
}
