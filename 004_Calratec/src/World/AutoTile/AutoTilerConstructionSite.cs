/*
 * Paints a construction site's ground surface into the site's own render target. The device is
 * pointed at that target and cleared to transparent, and one batch draws pieces of the
 * construction sheet according to the site's width and height in tiles. At the end the device is
 * set back to the default target. Single-tile, one-column and one-row sites use strip pieces,
 * while larger sites get corners, edges and an interior whose tiles come from
 * RandomMiddleTileType.
 */
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.World.AutoTile;

public static class AutoTilerConstructionSite
{
    public static readonly SpriteSheet ConstructionSheet = Content.SpriteSheet("media/sprites/buildings/construction_sheet", 16, 16, default(Vector2));
    public static readonly Texture2D PreMadeConstructionSitesTexture = Content.Texture("media/sprites/constructions/site/premade_construction_sites_sheet");

    public static void RenderConstructionSite(ConstructionSite site)
    {
        var oldTarget = Globals.GraphicsDevice;

        oldTarget.SetRenderTarget(site.RenderTarget);
        oldTarget.Clear(Color.Transparent);

        var effect = TileEffectEnum.Texture;

        // Draw the base surface
        var batch = Globals.SpriteBatch;
        batch.Begin(SpriteSortMode.Deferred, Globals.NonPreMultipliedMaxAlpha, SamplerState.PointWrap);
        var offset = Point.Zero;

        if (site.TileWidth == 1 && site.TileHeight == 1)
        {
            AutoTiler.Draw(batch, ConstructionSheet, 17, offset, effect);
        }
        else if (site.TileWidth == 1)
        {
            AutoTiler.Draw(batch, ConstructionSheet, 26, offset, effect);
            for (int y = 1; y < site.TileHeight - 1; ++y)
            {
                AutoTiler.Draw(batch, ConstructionSheet, 34, offset + new Point(0, y), effect);
            }
            AutoTiler.Draw(batch, ConstructionSheet, 42, offset + new Point(0, site.TileHeight - 1), effect);
        }
        else if (site.TileHeight == 1)
        {
            AutoTiler.Draw(batch, ConstructionSheet, 27, offset, effect);
            for (int x = 1; x < site.TileWidth - 1; ++x)
            {
                AutoTiler.Draw(batch, ConstructionSheet, 28, offset + new Point(x, 0), effect);
            }
            AutoTiler.Draw(batch, ConstructionSheet, 29, offset + new Point(site.TileWidth - 1, 0), effect);
        }
        else
        {
            // Width 2 runs the top loop zero times, so x is 1 and the corner lands in column 1.
            // With width and height 3 the rows read 2 3 4, then 10, an interior piece and 12, then
            // 18 19 20.
            AutoTiler.Draw(batch, ConstructionSheet, 2, offset, effect);
            int x = 1;
            for (; x < site.TileWidth - 1; ++x)
            {
                AutoTiler.Draw(batch, ConstructionSheet, 3, offset + new Point(x, 0), effect);
            }
            AutoTiler.Draw(batch, ConstructionSheet, 4, offset + new Point(x, 0), effect);

            int y = 1;
            for (; y < site.TileHeight - 1; ++y)
            {
                AutoTiler.Draw(batch, ConstructionSheet, 10, offset + new Point(0, y), effect);
                x = 1;
                for (; x < site.TileWidth - 1; ++x)
                {
                    // The index is row-major over the whole site, so the array must cover
                    // (TileWidth - 2) + (TileHeight - 2) * TileWidth. Values 0–4 pick a piece, and
                    // any other value falls back to 9, as 0 does.
                    var randomTile = site.RandomMiddleTileType[(x + (y * site.TileWidth))];
                    var tileIndex = randomTile switch
                    {
                        0 => 9,
                        1 => 11,
                        2 => 5,
                        3 => 6,
                        4 => 7,
                        _ => 9
                    };
                    AutoTiler.Draw(batch, ConstructionSheet, tileIndex, offset + new Point(x, y), effect);
                }
                AutoTiler.Draw(batch, ConstructionSheet, 12, offset + new Point(x, y), effect);
            }

            AutoTiler.Draw(batch, ConstructionSheet, 18, offset + new Point(0, y), effect);
            x = 1;
            for (; x < site.TileWidth - 1; ++x)
            {
                AutoTiler.Draw(batch, ConstructionSheet, 19, offset + new Point(x, y), effect);
            }
            AutoTiler.Draw(batch, ConstructionSheet, 20, offset + new Point(x, y), effect);
        }

        batch.End();

        // Restores the default target so later drawing does not go into the site's texture.
        oldTarget.SetRenderTarget(null);
    }
}
