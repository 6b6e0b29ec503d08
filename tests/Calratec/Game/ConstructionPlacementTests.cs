/*
 * Tests construction placement: a site is refused over a building's tiles, a workbench or a tree,
 * and accepted on free ground. Also checks that both demolition services place with the demolition
 * cursor and stay selected, and that every watermill facing spawns its matching building. The
 * first test swaps in a fresh 64 by 32 tile map and entity system, and restores both in finally.
 */
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.PlayerMode.Construction;
using Calratec.PlayerMode.Construction.Constructing;
using Microsoft.Xna.Framework;
using ObteRa.World.Generation;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Construction;
using Tests.Shared;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class ConstructionPlacementTests
{
    [Fact]
    public void ASiteOverABuildingTheWorkbenchOrATreeIsRefusedAndOneOnFreeGroundIsNot()
    {
        Play.EntityTemplateTests.LoadDoodads();
        var (tiles, system) = (GameState.WorldTiles, GameState.EntitySystem);
        GameState.WorldTiles = new WorldTile[64, 32];
        GameState.EntitySystem = new EntitySystem(8);
        try
        {
            // A building's tiles are its occupied floor, as the client fills them, and its exterior,
            // stamped where it stands as the client adds it, leaves them so.
            ClientWorldTileHelper.FillBounds(2, 10, 5, 13, WorldTile.StructureType.OccupiedFloor);
            PointOfInterestInserter.PlaceTilesBasedOnTileMapShared(new Point(2, 10), false, PointOfInterestInserter.LoadTiledMap("maps/building_exteriors/town_core"),
                "town_core", false, true, GameState.WorldTiles, new sbyte[64, 32]);
            foreach (var (id, tileX) in new[] { (EntityIds.WorkbenchGuid, 20), (EntityIds.TreeEntityGuid, 30) })
            {
                // Puts the workbench on tile 20 and the tree on tile 30, both on row 11, 8 pixels
                // into the tile.
                DoodadDatabaseManager.SpawnDoodad(id, GameState.EntitySystem, ignoreControllers: true)!.Position = new Vector3(tileX * SharedGlobals.TileSize + 8, 11 * SharedGlobals.TileSize + 8, 0);
            }

            GameState.EntitySystem.Initialize();
            var area = ConstructionDataBase.GetConstructionOrMissing("bakery:0").ConstructionSpaceInfo.GetMainArea;
            // Origins 4, 19 and 29 on row 10 are meant to overlap the building at x 2 to 5, the
            // workbench and the tree. Origin 40 lies well clear of all three.
            foreach (var tileX in new[] { 4, 19, 29 })
            {
                Assert.Equal(ConstructionHelper.ConstructionValidEnum.Invalid, ConstructionHelper.IsValidConstructionPosition(area, new Point(tileX, 10)));
            }

            Assert.Equal(ConstructionHelper.ConstructionValidEnum.Valid, ConstructionHelper.IsValidConstructionPosition(area, new Point(40, 10)));
        }
        finally
        {
            (GameState.WorldTiles, GameState.EntitySystem) = (tiles, system);
        }
    }

    [Fact]
    public void TheDemolitionAndTheSiteRemovalThatTheSecondaryButtonSelectsArePlacedAsServices()
    {
        foreach (var id in new[] { "service:demolish_building", "service:remove_construction_site" })
        {
            var placing = new PlacingConstruction(id);
            // Kept selected once placed, so the press that places it selects no building under it.
            var handler = new ConstructingHandler();
            handler.SetSelectedConstruction(id);
            // The tuple compares all three at once: cursor frame 1, the Demolition UI category,
            // and infinite placing turned on.
            Assert.Equal((1, ConstructionUiCategory.Demolition, true), (placing.CursorIconFrame, ConstructionDataBase.GetConstructionOrMissing(id).ConstructionUiCategory, handler.InfinitePlacing));
        }
    }

    [Fact]
    public void TheWatermillIsPlacedInEachOfItsFacings()
    {
        var placing = new PlacingConstruction("watermill:0");
        // Each facing must resolve to a construction whose spawned id is "building:" followed by
        // that facing's construction id.
        for (var i = 0; i < placing.SubSelectedConstruction!.Constructions.Length; i++)
        {
            placing.SubSelectedConstruction.SetSelectedIndex(i);
            Assert.Equal($"building:{placing.ConstructionId}", ConstructionDataBase.GetConstructionOrMissing(placing.ConstructionId).SpawnedId);
        }
    }
}
