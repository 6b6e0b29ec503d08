/*
 * Pairs a rectangle of tiles with a render target of the same width and height, one pixel per
 * tile, so a map region can be drawn once and kept.
 */
using Calratec.Graphics.Effects;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Models;
using System.Diagnostics.CodeAnalysis;
using static System.Net.Mime.MediaTypeNames;

namespace Calratec.World
{
public struct WorldMapPart
{
    public Rectangle TileBounds;
    public Microsoft.Xna.Framework.Graphics.RenderTarget2D RenderTarget;

    public WorldMapPart(Point position, Point size)
    {
        TileBounds = new Rectangle(position, size);

        RenderTarget = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(
            Globals.GraphicsDevice, 
            size.X, 
            size.Y, 
            false,
            Microsoft.Xna.Framework.Graphics.SurfaceFormat.Color,
            Microsoft.Xna.Framework.Graphics.DepthFormat.None,
            0,
            Microsoft.Xna.Framework.Graphics.RenderTargetUsage.PreserveContents
        );
    }
}
}
