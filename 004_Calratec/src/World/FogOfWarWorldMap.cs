/*
 * Keeps a fog-of-war overlay for a tiled world as a grid of 1024×1024-tile parts, each with its
 * own render target holding one color per tile. Update turns a world position into a tile center
 * and stores it with the squared radius in fields that UpdatePart reads later, so these must be
 * set before UpdateRectangle runs. UpdateRectangle clamps a tile rectangle to the world, finds the
 * parts it overlaps and hands each one to UpdatePart, which writes transparent, dimmed or black
 * pixels into that part's texture. A full redraw happens on the first Update and after each
 * QueueUpdateWholeMap.
 */
using Calratec.GameModels;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.World;

public class FogOfWarWorldMap
{
    public readonly ChunkedWorld World;
    public readonly Microsoft.Xna.Framework.Point PartSize = new Microsoft.Xna.Framework.Point(1024, 1024);
    public readonly Microsoft.Xna.Framework.Point PartCount;
    public readonly WorldMapPart[] Parts;
    /// <summary>
    /// Tile-space center and squared radius of the visible circle; UpdatePart reads them, and a
    /// direct call to UpdateRectangle reuses whatever values were stored last.
    /// </summary>
    private Microsoft.Xna.Framework.Point _updateCenter;
    private int _updateRadiusSquare;
    private bool _shouldUpdateWholeArea;
    private bool _hasDisposed;

    public FogOfWarWorldMap(ChunkedWorld world)
    {
        World = world;
        // Integer division, so a world size that is not a multiple of 1024 leaves the remainder
        // without a part: a width of 2500 gives 2 parts covering tiles 0–2047.
        PartCount = new Microsoft.Xna.Framework.Point(world.WorldSize.X / PartSize.X, world.WorldSize.Y / PartSize.Y);
        Parts = new WorldMapPart[PartCount.X * PartCount.Y];

        for (int y = 0; y < PartCount.Y; y++)
        {
            for (int x = 0; x < PartCount.X; x++)
            {
                WorldMapPart part = new WorldMapPart(
                    new Microsoft.Xna.Framework.Point(x, y) * PartSize, PartSize);
                Parts[x + y * PartCount.X] = part;
            }
        }

        // Makes the first Update redraw every part instead of only the area around the center.
        _shouldUpdateWholeArea = true;
    }

    public void Update(Microsoft.Xna.Framework.Vector2 centerPosition, int tileRadius)
    {
        Microsoft.Xna.Framework.Point centerTilePosition = World.WorldToTilePosition(centerPosition);
        _updateCenter = centerTilePosition;
        _updateRadiusSquare = tileRadius * tileRadius;
            
        if (_shouldUpdateWholeArea)
        {
            _shouldUpdateWholeArea = false;
            UpdateRectangle(0, 0, World.WorldSize.X, World.WorldSize.Y);
            return;
        }

        // Optimization: still look into only relevant tiles for now.
        Microsoft.Xna.Framework.Point viewSize = GameState.Config.PlayerViewSize;
        // The box is widened by 4 tiles only horizontally, because UpdatePart shrinks the visible
        // area along Y.
        int startX = centerTilePosition.X - tileRadius - 4;
        int startY = centerTilePosition.Y - tileRadius;
        int endX = centerTilePosition.X + tileRadius + 4;
        int endY = centerTilePosition.Y + tileRadius;
        
        UpdateRectangle(startX, startY, endX, endY);
    }

    public void UpdateWholeRectangle(int startX, int startY, int endX, int endY)
    {
        _updateCenter = new Microsoft.Xna.Framework.Point((endX - startX) / 2, (endY - startY) / 2);
        // With a squared radius of 0 the distance test in UpdatePart always passes, so every tile
        // in the rectangle becomes fog and none is transparent.
        _updateRadiusSquare = 0;
        
        UpdateRectangle(startX, startY, endX, endY);
    }
    
    public void UpdateRectangle(int startX, int startY, int endX, int endY)
    {
        if (startX < 0)
            startX = 0;
        if (startY < 0)
            startY = 0;
        // End coordinates are exclusive and are capped at the world size, while start coordinates
        // are raised to zero.
        if (endX >= World.WorldSize.X)
            endX = World.WorldSize.X;
        if (endY >= World.WorldSize.Y)
            endY = World.WorldSize.Y;
            
        int startXPart = startX / PartSize.X;
        // The -1 accounts for the exclusive end: with endX 2048 the last part is 2047 / 1024 = 1,
        // so parts 0 and 1 are visited, not part 2.
        int endXPart = System.Math.Min((endX - 1) / PartSize.X, PartCount.X - 1);
            
        int startYPart = startY / PartSize.Y;
        int endYPart = System.Math.Min((endY - 1) / PartSize.Y, PartCount.Y - 1);
        
        for (int partY = startYPart; partY <= endYPart; partY++)
        {
            for (int partX = startXPart; partX <= endXPart; partX++)
            {
                WorldMapPart part = Parts[partX + partY * PartCount.X];
                UpdatePart(part, startX, startY, endX, endY);
            }
        }
    }

    public void UpdatePart(WorldMapPart part, int startX, int startY, int endX, int endY)
    {
        if (startX < part.TileBounds.X)
            startX = part.TileBounds.X;
        if (startY < part.TileBounds.Y)
            startY = part.TileBounds.Y;
        if (endX >= part.TileBounds.Right)
            endX = part.TileBounds.Right;
        if (endY >= part.TileBounds.Bottom)
            endY = part.TileBounds.Bottom;

        int width = endX - startX;
        int height = endY - startY;
        Microsoft.Xna.Framework.Color[] data = new Microsoft.Xna.Framework.Color[width * height];

        // Distances along Y are scaled up, so the visible area reaches fewer rows than columns:
        // with radius 10, a tile 7 rows away gives 9.87² ≈ 97 < 100 and stays visible, while one 8
        // rows away gives 11.28² ≈ 127 and is fogged.
        const float xyRatio = 1.41f; 
        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                int checkX = _updateCenter.X - x;
                float checkY = (_updateCenter.Y - y) * xyRatio;

                if (checkX * checkX + checkY * checkY >= _updateRadiusSquare)
                {
                    Microsoft.Xna.Framework.Color value;
                    // Mapped tiles get a dark, partly see-through tint, and unmapped tiles are
                    // fully black.
                    if (GameState.MappedTiles[x, y])
                    {
                        value = new Microsoft.Xna.Framework.Color(0.05f, 0.05f, 0.05f, 0.66f);
                    }
                    else
                    {
                        value = data[(x - startX) + (y - startY) * width] = Microsoft.Xna.Framework.Color.Black;
                    }
                    
                    data[(x - startX) + (y - startY) * width] = value;
                }
                else
                {
                    data[(x - startX) + (y - startY) * width] = Microsoft.Xna.Framework.Color.Transparent;
                }
            }
        }

        // The rectangle is relative to the part's origin, because each render target holds only
        // that part's tiles.
        part.RenderTarget.SetData(0,
            new Microsoft.Xna.Framework.Rectangle(startX - part.TileBounds.X, startY - part.TileBounds.Y, width, height),
            data,
            0, data.Length);
    }

    public void QueueUpdateWholeMap()
    {
        _shouldUpdateWholeArea = true;
    }

    public void Dispose()
    {
        // The flag makes repeated calls harmless, so each render target is disposed only once.
        if (_hasDisposed) return;

        _hasDisposed = true;
        
        foreach (var part in Parts)
        {
            part.RenderTarget.Dispose();
        }
    }
}
