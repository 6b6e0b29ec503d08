using Calratec.GameModels.Helpers;
using Calratec.World.AutoTile;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models.Construction;

namespace Calratec.GameModels.Models.Constructions;

/// <summary>
/// A marked-out site where a construction will be built. Positions are in world units, 16 per
/// tile; the outer area is the site grown by a margin, inside which the player can build it.
/// Render draws the site's ground once into its own render target, which Dispose releases.
/// </summary>
public class ConstructionSite : IDisposable
{
    private const int TileSize = 16;
    private const int OuterMargin = 2 * TileSize;

    public readonly Guid Id;
    public readonly Guid? TownId;
    public readonly ConstructionModel ConstructionModel;
    public readonly Rectangle TileBounds;
    public readonly Vector2 AreaTopLeft;
    public readonly Vector2 AreaBottomRight;
    public readonly Vector2 OuterAreaTopLeft;
    public readonly Vector2 OuterAreaBottomRight;

    /// <summary>
    /// One value per tile, row by row; the renderer picks a middle tile variant by it.
    /// </summary>
    public readonly byte[] RandomMiddleTileType;

    public ConstructionHelper.ConstructionValidEnum CanBuild = ConstructionHelper.ConstructionValidEnum.Invalid;
    public ConstructionMaterialsAggregate? LatestCalculatedMaterialsCount;

    public RenderTarget2D? RenderTarget;
    public Texture2D? GroundTexture;
    public Rectangle GroundTextureFrame;

    public int TileWidth => TileBounds.Width;
    public int TileHeight => TileBounds.Height;
    public float RequiredConstructionProgress => ConstructionModel.RequiredConstructionProgress;

    public ConstructionSite(Point tilePosition, int tileWidth, int tileHeight, ConstructionModel constructionModel, Guid id, Guid? townId)
    {
        Id = id;
        TownId = townId;
        ConstructionModel = constructionModel;
        TileBounds = new Rectangle(tilePosition.X, tilePosition.Y, tileWidth, tileHeight);
        AreaTopLeft = tilePosition.ToVector2() * TileSize;
        AreaBottomRight = AreaTopLeft + new Vector2(tileWidth, tileHeight) * TileSize;
        OuterAreaTopLeft = AreaTopLeft - new Vector2(OuterMargin);
        OuterAreaBottomRight = AreaBottomRight + new Vector2(OuterMargin);

        // Seeded by the id, so every client draws the same site the same way. Values past the
        // variants the renderer knows give the plain middle tile.
        var random = new Random(id.GetHashCode());
        RandomMiddleTileType = new byte[tileWidth * tileHeight];
        for (int i = 0; i < RandomMiddleTileType.Length; i++)
        {
            RandomMiddleTileType[i] = (byte)random.Next(0, 10);
        }
    }

    public void Render()
    {
        RenderTarget?.Dispose();
        RenderTarget = new RenderTarget2D(Globals.GraphicsDevice, TileWidth * TileSize, TileHeight * TileSize);
        AutoTilerConstructionSite.RenderConstructionSite(this);
        GroundTexture = RenderTarget;
        GroundTextureFrame = RenderTarget.Bounds;
    }

    public void Dispose()
    {
        RenderTarget?.Dispose();
        RenderTarget = null;
        GroundTexture = null;
    }
}
