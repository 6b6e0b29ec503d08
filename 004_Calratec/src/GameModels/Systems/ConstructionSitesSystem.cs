/*
 * Handles construction sites in the world: dust effects when a site is placed or built, a
 * per-frame choice of the site nearest the player with its buildability and material counts, and
 * the in-world tile overlay and floating name, town and materials panels. Update stores the chosen
 * site in ClosestConstructionSite and sets its CanBuild state. DrawInWorldUi and the single-site
 * DrawConstructionSiteUi read those values, so Update must run before those draws each frame. Tile
 * validity passes through ConstructionHelper's shared ValidTiles and BlockingEntityPositions
 * buffers, so whichever call last filled them decides what DrawInWorldTileOverlay draws.
 * UpdateCalculatedMaterials caches material counts on each site, and the panels reuse them.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.CalratecUI;
using Calratec.Database;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.World;
using ObteRa.Toolkit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.ImmediateUi;

namespace Calratec.GameModels.Systems;

public static class ConstructionSitesSystem
{
    public static readonly SpriteSheet PegSheet = Content.SpriteSheet(@"media/sprites/objects/pegs", 16, 32);
    
    /// <summary>
    /// Set only by Update. It is null when the player stands outside every site's outer area, and
    /// then the closest-site draw methods return early.
    /// </summary>
    public static ConstructionSite? ClosestConstructionSite;
    /// <summary>
    /// Spawns one dust particle per tile of the site's TileBounds, at the tile centre with a random
    /// jitter scaled by 4. Each particle is pushed outward from the site's midpoint.
    /// </summary>
    public static void ConstructionPlacedVfx(ConstructionSite constructionSite)
    {
        // AreaTopLeft and AreaBottomRight are used as world positions elsewhere in this class, so
        // their average needs no tile-size multiply, unlike the Rectangle overload below.
        var centerPos = (constructionSite.AreaTopLeft + constructionSite.AreaBottomRight).ToVector3Xy() / 2f;
        // Half a tile in X and Y moves each spawn point from a tile's corner to its centre.
        var offset = SharedGlobals.TileSize * new Vector3(0.5f, 0.5f, 0f);
        for (var xx = constructionSite.TileBounds.Left; xx < constructionSite.TileBounds.Right; xx++)
        for (var yy = constructionSite.TileBounds.Top; yy < constructionSite.TileBounds.Bottom; yy++)
        {
            var worldPos = new Vector3(xx, yy, 0f) * SharedGlobals.TileSize + offset + Globals.ParticleRandom.NextVector2().ToVector3Xy() * 4f;
            var velocity = Vector3.Normalize(worldPos - centerPos) * 1f;
            // The lift is applied after the velocity is taken, so the outward direction stays flat
            // on the ground plane.
            worldPos.Z += 16;
            worldPos.Y += 16;
            SpawnDust2Particle(worldPos, velocity);
        }
    }

    public static void ConstructionBuiltVfx(Rectangle area)
    {
        // The area is in tiles, so its centre is scaled into world units. For example, a tile
        // rectangle at (2,3) with size (4,2) and a tile size of 16 gives (4,4)*16 = (64,64).
        var centerPos = area.Location.ToVector2().ToVector3Xy() + area.Size.ToVector2().ToVector3Xy() / 2f;
        centerPos *= SharedGlobals.TileSize;
        var offset = SharedGlobals.TileSize * new Vector3(0.5f, 0.5f, 0f);
        for (var xx = area.Left; xx < area.Right; xx++)
        for (var yy = area.Top; yy < area.Bottom; yy++)
        {
            var worldPos = new Vector3(xx, yy, 0f) * SharedGlobals.TileSize + offset + Globals.ParticleRandom.NextVector2().ToVector3Xy() * 4f;
            var velocity = Vector3.Normalize(worldPos - centerPos) * 1f;
            worldPos.Z += 32;
            worldPos.Y += 32;
            SpawnDust2Particle(worldPos, velocity);
        }
    }
    public static void ConstructionBuiltVfx(Vector3 centerPos, float radius = 16f)
    {
        // The cast binds before the division, so this is integer division. With a tile size of 16,
        // radius 16 gives 1 + 1 = 2, and radius 10 gives 1.
        int size = 1 + (int)radius / SharedGlobals.TileSize;
        for (var xx = 0; xx < size; xx++)
        for (var yy = 0; yy < size; yy++)
        {
            // The first pass fills a size×size grid of tiles that extends toward +X and +Y, with
            // centerPos at one corner.
            var worldPos = centerPos + new Vector3(xx, yy, 0f) * SharedGlobals.TileSize + Globals.ParticleRandom.NextVector2().ToVector3Xy() * 4f;
            var velocity = Vector3.Normalize(worldPos - centerPos) * 1f;
            worldPos.Z += 32;
            worldPos.Y += 32;
            SpawnDust2Particle(worldPos, velocity);
        }
        // The mirrored pass covers only the -X/-Y quadrant and starts at 1, so it skips row 0 and
        // column 0. The +X/-Y and -X/+Y quadrants get no particles. With size 2, the two passes
        // spawn four particles and one particle.
        for (var xx = 1; xx < size; xx++)
        for (var yy = 1; yy < size; yy++)
        {
            var worldPos = centerPos + new Vector3(-xx, -yy, 0f) * SharedGlobals.TileSize + Globals.ParticleRandom.NextVector2().ToVector3Xy() * 4f;
            var velocity = Vector3.Normalize(worldPos - centerPos) * 1f;
            worldPos.Z += 32;
            worldPos.Y += 32;
            SpawnDust2Particle(worldPos, velocity);
        }
    }
    
    
    /// <summary>
    /// Raises a wall of dust along the area's bottom edge: one particle for each column and each
    /// unit of height, stacked upward in Z rather than spread over Y.
    /// </summary>
    public static void ConstructionBuiltVerticalVfx(Rectangle area)
    {
        var areaCen = area.Location.ToVector2().ToVector3Xy() + area.Size.ToVector2().ToVector3Xy() / 2f;
        areaCen *= SharedGlobals.TileSize;
        var halfWorldTileOffset = SharedGlobals.TileSize * new Vector3(0.5f, 0.5f, 0f);
        for (var xx = area.Left; xx < area.Right; xx++)
        for (var yy = 0; yy < area.Height; yy++)
        {
            // Y is pinned to area.Bottom and the row index becomes the height. The jitter lies in
            // the XZ plane, so the particles stay on that vertical face.
            var worldPos = new Vector3(xx, area.Bottom, yy) * SharedGlobals.TileSize + halfWorldTileOffset + Globals.ParticleRandom.NextVector2().ToVector3Xz() * 4f;
            var velocity = Vector3.Normalize(worldPos - areaCen) * 1f;
            worldPos.Z += 32;
            worldPos.Y += 16;
            SpawnDust2Particle(worldPos, velocity);
        }
    }
    
    private static readonly SpriteSheet Dust2SpriteSheet = Content.SpriteSheet(@"media/particles/dust2", 32, 32);
    private static readonly FrameAnimation Dust2Animation = new FrameAnimation([0, 1, 2, 3, 4, 5, 6, 7, 8, 9], 1f);
    
    /// <summary>
    /// Every effect method above spawns its particles through this method.
    /// </summary>
    private static void SpawnDust2Particle(Vector3 position, Vector3 velocity)
    {
        ParticleHelper.SpawnDustPoof(position, velocity);
    }
    
    /// <summary>
    /// Resets every site to Invalid, then considers only sites whose outer area contains the
    /// player. A site is evaluated only when it beats the best distance found so far. An evaluated
    /// site that a later, nearer site beats keeps its CanBuild value, so more than one site can end
    /// up not Invalid.
    /// </summary>
    public static void Update()
    {
        ConstructionSite? closestConstructionSite = null;
        var closestDistance = float.MaxValue;
        foreach (var constructionSite in GameState.ConstructionSites.Values)
        {
            constructionSite.CanBuild = ConstructionHelper.ConstructionValidEnum.Invalid;
            // The edges count as inside: a player exactly on OuterAreaBottomRight still passes
            // this check.
            if (constructionSite.OuterAreaTopLeft.X > Globals.Game.Player.Position.X || constructionSite.OuterAreaBottomRight.X < Globals.Game.Player.Position.X ||
                constructionSite.OuterAreaTopLeft.Y > Globals.Game.Player.Position.Y || constructionSite.OuterAreaBottomRight.Y < Globals.Game.Player.Position.Y)
            {
                continue;
            }

            // Distance is measured to the midpoint of the inner area, not the outer area used by
            // the filter above.
            var distance = ((constructionSite.AreaBottomRight + constructionSite.AreaTopLeft) / 2 - Globals.Game.Player.Position2).Length();
            // Using >= keeps the first of two equally distant sites, in the dictionary's
            // enumeration order.
            if (distance >= closestDistance)
                continue;
            closestConstructionSite = constructionSite;
            closestDistance = distance;
            // With several areas, checking stops at the first area that is not valid, and its
            // result remains in CanBuild and in the valid-tile buffer. With no areas, the site
            // stays Invalid.
            foreach (var area in constructionSite.ConstructionModel.ConstructionSpaceInfo.Areas)
            {
                var valid = ConstructionHelper.IsValidConstructionPosition(
                    area,
                    constructionSite.TileBounds.Location);
                // Fills the shared ConstructionHelper.ValidTiles buffer for this area.
                // DrawInWorldUi draws from whatever this buffer holds.
                ConstructionHelper.CalculateValidTiles(
                    area, constructionSite.TileBounds.Location);
                UpdateCalculatedMaterials(constructionSite);
                // A material shortfall replaces any placement result, even an invalid position,
                // unless the config switch turns requirements off.
                if (!GameState.Config.DisableConstructionMaterialRequirements && 
                    !constructionSite.LatestCalculatedMaterialsCount.EqualOrGreaterThan(constructionSite.ConstructionModel.ConstructionMaterialsRequirement))
                {
                    valid = ConstructionHelper.ConstructionValidEnum.MissingMaterials;
                }

                constructionSite.CanBuild = valid;
                if (valid != ConstructionHelper.ConstructionValidEnum.Valid)
                    break;
            }
        }

        ClosestConstructionSite = closestConstructionSite;
    }

    /// <summary>
    /// Sums the ConstructionMaterials of every entity that the world query returns inside the
    /// site's area and stores the total on the site.
    /// </summary>
    public static void UpdateCalculatedMaterials(ConstructionSite constructionSite)
    {
        // The site's existing aggregate is cleared and reused; a new one is created only on the
        // first count. After this method runs once, LatestCalculatedMaterialsCount is no longer
        // null.
        var accumulator = constructionSite.LatestCalculatedMaterialsCount ?? new ConstructionMaterialsAggregate();
        accumulator.EmptyAll();
        foreach (var wrapper in WorldHandler.GetEntitiesInRectangleArea(RectangleF.CreateFrom(constructionSite.AreaTopLeft,
                     constructionSite.AreaBottomRight)))
        {
            if (wrapper.ConstructionMaterials is {} listContainer)
            {
                accumulator.AddMaterialAmounts(listContainer);
            }
        }

        constructionSite.LatestCalculatedMaterialsCount = accumulator;
    }

    /// <summary>
    /// Draws the tile overlay for the closest site only while that site cannot be built. A Valid
    /// site draws nothing here.
    /// </summary>
    public static void DrawInWorldUi(SpriteBatch batch)
    {
        var site = ClosestConstructionSite;
        if (site is null)
            return;

        if (site.CanBuild == ConstructionHelper.ConstructionValidEnum.Valid)
            return;
        
        var topLeftTilePos = site.AreaTopLeft;
        
        // Relies on ValidTiles as Update last left it, so this call must come after Update in the
        // same frame.
        DrawInWorldTileOverlay(batch, topLeftTilePos, site.TileWidth, site.TileHeight);
    }
    
    /// <summary>
    /// Overwrites the shared ValidTiles buffer with each matching site's main area just before
    /// drawing that site, so every overlay matches its own site.
    /// </summary>
    public static void DrawInWorldTileOverlayForConstructionUnderMouse(SpriteBatch batch, Vector2 worldPosition)
    {
        // Converts world units to tile units to match TileBounds.
        worldPosition /= SharedGlobals.TileSize;
        foreach (var site in GameState.ConstructionSites.Values)
        {
            if (!site.TileBounds.Contains(worldPosition)) 
                continue;
            if (!DeferredRenderer.TileScreenArea.Intersects(site.TileBounds))
                continue;

            ConstructionHelper.CalculateValidTiles(site.ConstructionModel.ConstructionSpaceInfo.GetMainArea,
                site.TileBounds.Location);
            var topLeftTilePos = site.AreaTopLeft;
            
            DrawInWorldTileOverlay(batch, topLeftTilePos, site.TileWidth, site.TileHeight);
        }
    }

    /// <summary>
    /// Tints every tile whose ValidTiles entry is not Valid, then draws a pulsing "no" icon on each
    /// blocking entity that the last validity calculation recorded.
    /// </summary>
    public static void DrawInWorldTileOverlay(SpriteBatch batch, Vector2 topLeftWorldPosition, int tileWidth, int tileHeight)
    {
        for (var xx = 0; xx < tileWidth; xx++)
        for (var yy = 0; yy < tileHeight; yy++)
        {
            // ValidTiles is row-major with a stride of tileWidth. In a site 4 tiles wide, tile
            // (2,1) is entry 2 + 1*4 = 6.
            var valid = ConstructionHelper.ValidTiles[xx + yy * tileWidth];
            if (valid == (byte)ConstructionHelper.ConstructionValidEnum.Valid)
                continue;
                        
            // The stored validity value is passed to the highlight sheet's Draw, so each state is
            // drawn differently. The tint is white at half alpha.
            ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(
                batch, 
                topLeftWorldPosition + new Vector2(xx, yy) * SharedGlobals.TileSize, 
                valid,
                new Color(Color.White, 0.5f));
        }

        if (ConstructionHelper.BlockingEntityPositions.Count > 0)
        {
            var noIconData = IconDataBase.GetIconOrMissing("ui:no");
            var noIcon = noIconData.GetIconOrDefault();

            // Alpha is 0.75 + 0.15·sin(3t), so it pulses between 0.6 and 0.9.
            Color blockedColor = new(1f, 1f, 1f, 0.6f + MathF.Sin((float)Globals.GameTime.TotalGameTime.TotalSeconds * 3) * 0.15f + 0.15f);
            
            foreach (var blockingEntityPosition in ConstructionHelper.BlockingEntityPositions)
            {
                noIcon.DrawCentered(batch, blockingEntityPosition.ToScreenSpace(), blockedColor, Globals.InterfaceScale / Globals.CameraScale);
            }
        }
    }
    
    /// <summary>
    /// Draws the panel for the site Update chose as nearest, with its town name shown.
    /// </summary>
    public static void DrawConstructionSiteUi(UiRenderContext renderContext, Vector2 cursorWindowPosition)
    {
        var toDraw = ClosestConstructionSite;
        if (toDraw is null) 
            return;
        DrawConstructionSiteUi(renderContext, toDraw, true, cursorWindowPosition);
    }
    
    /// <summary>
    /// In this mode, sites of at most 4×4 tiles still need the cursor inside them even when
    /// drawOnlyIfMouseInside is false, while larger on-screen sites are always shown.
    /// </summary>
    public static void DrawConstructionSitesUi(UiRenderContext renderContext, Vector2 worldPosition, Vector2 cursorWindowPosition, bool drawOnlyIfMouseInside)
    {
        worldPosition /= SharedGlobals.TileSize;
        foreach (var site in GameState.ConstructionSites.Values)
        {
            if (!DeferredRenderer.TileScreenArea.Intersects(site.TileBounds))
                continue;
            if (drawOnlyIfMouseInside && !site.TileBounds.Contains(worldPosition))
                continue;
            if (site.TileWidth <= 4 && site.TileHeight <= 4 && !site.TileBounds.Contains(worldPosition))
                continue;
            
            // These sites need not be the one Update evaluated, so their materials are recounted
            // before drawing.
            UpdateCalculatedMaterials(site);
            DrawConstructionSiteUi(renderContext, site, false, cursorWindowPosition);
        }
    }
    
    /// <summary>
    /// Draws a name panel above the site, a town-name panel above that when requested, and a
    /// materials list below it. Between immediate-mode draws it shifts renderContext's transform
    /// translation.
    /// </summary>
    public static void DrawConstructionSiteUi(UiRenderContext renderContext, ConstructionSite site, bool showTownName, Vector2 cursorWindowPosition)
    {
        // draw name label of construction site in world
        if(site.LatestCalculatedMaterialsCount is null) return;
        if (Globals.DisableGui)
            return;
        var interfaceScale = Globals.InterfaceScale;
        var font = FontManager.OculiTabular.RenderFont;
        var top = TileBoundsHelper.GetTopCenteredPositionFromTileBounds(site.TileBounds);
        Vector2 nameSize = ImmediateCandideIconLabel.Measure(IconFlag.None, font, site.ConstructionModel.Name.GetTranslation());
        // Adds two interface-scaled units of padding to the name width.
        nameSize.X += interfaceScale * 2;

        var hitBox = Globals.Game.Camera.HitBox;
        var camTopLeft = hitBox.TopLeft;
        // Converts world to window position: the offset from the camera's top-left, times the
        // camera scale, over the output scale. The panel is then centred horizontally and raised
        // by two scaled label heights.
        Vector2 windowPosition = (top - camTopLeft) * Globals.CameraScale / Globals.InterfaceOutputScale - 
                                 new Vector2(nameSize.X / 2, nameSize.Y * interfaceScale * 2);
        // When the panel would start above the window, Y is scaled by a factor eased from 0 to 0.5
        // by how far above it is, relative to half the camera height. With a half height of 300, Y
        // = -300 gives t = 1 and Y becomes -150, while a slight overshoot is pulled almost to 0.
        if (windowPosition.Y < 0)
            windowPosition.Y *= MathHelper.Lerp(0, 0.5f,
                (-windowPosition.Y / (hitBox.Height * Globals.CameraScale * 0.5f)).Limit0To1().CubeInOut());
        // Rounded to whole pixels before it becomes the transform.
        windowPosition.Round();
        renderContext.Transform = new Transform(windowPosition, Vector2.Zero, Vector2.One);
        renderContext.Opacity = 0.75f;
        ImmediateCandideWindow.Draw(renderContext, nameSize.X, nameSize.Y, Vector2.Zero);
        Vector2 nameWindowSize = ImmediateCandideWindow.Measure(renderContext, nameSize.X, nameSize.Y);
        var constructionIcon = IconDataBase.GetIconOrMissing(site.ConstructionModel.IconId);
        ImmediateCandideIconLabel.Draw(renderContext, constructionIcon, IconFlag.LockAspectRatio, font, site.ConstructionModel.Name.GetTranslation(), Color.White, Vector2.One / 2);
        if (showTownName && site.TownId != null && GameState.Towns.TryGetValue(site.TownId!.Value, out var townModel))
        {
            Vector2 townNameSize = ImmediateCandideIconLabel.Measure(IconFlag.None, font, townModel.Model.GetLocalizedName());
            // Raises the town panel by one name-window height and centres it over the name label's
            // width.
            Vector3 offsetTown = new Vector3((nameSize.X - townNameSize.X) / 2, -nameWindowSize.Y, 0);
            offsetTown.Round();
            renderContext.Transform.Matrix.Translation += offsetTown;
            townNameSize.X += interfaceScale * 2;
            ImmediateCandideWindow.Draw(renderContext, townNameSize.X, townNameSize.Y, new Vector2(0, 0));
            var townIconData = IconDataBase.GetIconOrMissing(townModel.Model.IconId);
            ImmediateCandideIconLabel.Draw(renderContext, townIconData, IconFlag.LockAspectRatio, font, townModel.Model.GetLocalizedName(), Color.White, Vector2.One / 2);
            // Restores the translation so the materials panel is placed relative to the name
            // panel.
            renderContext.Transform.Matrix.Translation -= offsetTown;
        }
        
        var materialCisT = site.ConstructionModel.ConstructionMaterialsRequirement.MaterialAmounts.Count;
        if (materialCisT != 0)
        {
            // Rows are sized from the sample "00/99", so the panel size does not depend on the
            // actual counts.
            Vector2 nameSizeMaterial = ImmediateCandideIconLabel.Measure(IconFlag.Stretch, font, "00/99");
            var width = nameSizeMaterial.X;
            var height = nameSizeMaterial.Y * materialCisT;
            // The materials panel sits directly below the name window, centred on the name width.
            Vector2 offset = new Vector2((nameSize.X - nameSizeMaterial.X) / 2, nameWindowSize.Y);
            renderContext.Transform.Matrix.Translation += new Vector3(offset.X, offset.Y, 0);
            ImmediateCandideWindow.Draw(renderContext, width, height, Vector2.Zero);
            foreach (var (material, amount) in site.ConstructionModel.ConstructionMaterialsRequirement.MaterialAmounts)
            {
                // A material missing from the count reads as 0. The null check at the top of this
                // method backs the !.
                var currentAmount = site.LatestCalculatedMaterialsCount!.MaterialAmounts.GetValueOrDefault(material, 0);
                bool hasMaterial = currentAmount >= amount;
                // The hover rectangle for the current row starts at the transform's current
                // translation and is 24 interface-scaled units tall.
                var rectangle = new RectangleF(renderContext.Transform.Matrix.Translation.ToVector2(), new Vector2(width, 24 * Globals.InterfaceScale));
                var materialDataModel = ConstructionResourcesDataBase.GetConstructionResourceOrMissing(material);
                if (rectangle.Contains(cursorWindowPosition))
                {
                    // A hovered row is coloured as satisfied and gets a tooltip to its right. The
                    // translation is saved and restored around the tooltip.
                    hasMaterial = true;
                    var text = materialDataModel.Name.GetTranslation() + " - " + materialDataModel.Description.GetTranslation();
                    var txtSize = ImmediateCandideTextLabel.Measure(font, text);
                    var transOld = renderContext.Transform.Matrix.Translation;
                    renderContext.Transform.Matrix.Translation += new Vector3(width, 0f, 0f);
                    ImmediateCandideWindow.Draw(renderContext, txtSize.X, txtSize.Y, Vector2.Zero);
                    ImmediateCandideTextLabel.Draw(renderContext, font, text, Vector2.Zero, Color.White);
                    renderContext.Transform.Matrix.Translation = transOld;
                }
                constructionIcon = IconDataBase.GetIconOrMissing(materialDataModel.Icon);
                ImmediateCandideIconLabel.Draw(renderContext, constructionIcon, IconFlag.Stretch, font, $"{currentAmount}/{amount}", hasMaterial ? StyleHelper.ColorItemGreen : Color.White, Vector2.One);
                // Steps down one row for the next material.
                renderContext.Transform.Matrix.Translation += new Vector3(0, nameSizeMaterial.Y, 0);
            }
        }
        // Opacity is restored only on paths that reached the draws, because the early returns
        // never changed it.
        renderContext.Opacity = 1f;
    }

}
