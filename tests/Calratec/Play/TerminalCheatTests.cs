/*
 * Sends the terminal's cheat messages from ann's client through a running test server, and checks
 * the server state and what a second test client, bob, is told. The boss tests spawn a boss by
 * cheat and take bob's fight update for its ids and health. They then kill it with Hit, a damage
 * message as bob's client would send, and wait on bob for the fight's removal and the loot chests.
 * The place-of-interest tests load world data once if it is missing, then spawn a place by cheat.
 * The script test registers a script and a warning callback and undoes both in its finally block.
 */
using System.Runtime.CompilerServices;
using Calratec.Database.Doodad;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObteRa;
using ObteRa.Data.DataModels;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.Game;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Bosses;
using ObteRa.MessageModels.Dungeons;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Spell;
using ObteRa.Models.Boss;
using ObteRa.Server;
using ObteRa.ServerServices;
using ObteRa.World;
using Shared;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Entities;
using Tests.ObteRa;
using Tests.Shared;
using static Shared.Models.WorldTile;

namespace Tests.Calratec.Play;

/// <summary>
/// The terminal's commands that change the server's game (the clock, the config, the debug flag,
/// a boss, a place of interest, a server script), as the local player's client sends them.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class TerminalCheatTests
{
    [Fact]
    public void TheServerKeepsTheTimeTheConfigAndTheDebugFlagAPlayerSetsAndTellsTheOthers()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Day 3 of year 1 at 13:00.
        var time = new DateTime(1, 1, 3, 13, 0, 0);

        // A cycle multiplier of 0 is what lets the server's time be compared exactly after the
        // round trips below.
        GameStateService.Send_UpdateGameConfig(new GameConfig { DayNightCycleSpeedMultiplier = 0, DisableSpawnSystem = true });
        TimeService.SendTime(new TimeMessage { Time = time });
        GameStateService.Send_DebugActivated(true);

        // The server's state is read only after bob has been told all three changes.
        Assert.Equal(time, bob.WaitForMessage<TimeMessage>("set-time").Time);
        Assert.True(bob.WaitForMessage<GameConfig>("update-gameconfig").DisableSpawnSystem);
        Assert.True(bob.WaitForMessage<bool>("debug-activated"));
        // The day stands still at the time set.
        Assert.Equal(time, ServerGameState.Time);
        // The debug flag is kept both on the game state and on ann's logged-in character.
        Assert.True(ServerGameState.HadDebugActivated && ServerRunState.LoggedInPlayerCharacters[ann.Character.EntityId].Character.HadDebugActivated);
    }

    [Fact]
    public void WithCheatsTheOwlSpawnsWhereThePlayerStandsAndKilledDropsOneChestAndGoesOnceItsDeathHasPlayed()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        // The cheat names the boss and the spot; bob's first fight update then describes the
        // fight.
        BossService.Send_SpawnBossCheat("boss:minervas_owl", ann.Character.Position);

        var fight = bob.WaitForMessage<BossFightMessage>("boss-fight-update").FightModel;
        // The owl's fight has no location id and a max health of 225 * 1.7 = 382.5, the same on
        // the fight and on the entity.
        Assert.Equal(("boss:minervas_owl", null, 225 * 1.7f), (fight.BossId, fight.BossFightLocationId, fight.MaxHealth));
        Assert.Equal((ann.Character.WorldId, fight.MaxHealth), (ServerGameState.Entities[fight.BossEntityId].WorldId, ServerGameState.Entities[fight.BossEntityId].EntityWrapper!.MaxHealth));

        // One hit of the full max health kills it.
        Hit(bob, fight, fight.MaxHealth);
        bob.WaitForMessage<RemoveBossFightMessage>("remove-boss-fight");
        // Its body stays for the five seconds of its death.
        Thread.Sleep(5000);
        bob.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == fight.BossEntityId);
        // Among everything bob received, exactly one spawn of the major loot chest.
        Assert.Single(bob.Received, received => received.Message is ServerEntityModel { BaseId: var id } && id == EntityIds.LootChestMajor);
    }

    [Fact]
    public void ABossWithNoControllerOfItsOwnKilledLeavesOneChestOfItsDropTableWhereItFellInAStyleTheClientDraws()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // The client's chest art by style, as its EntityInitialize takes it (the sheets made with a
        // blank default texture, with no graphics device).
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        var chestArt = ChestController.ChestStyleMap;
        Content.DefaultTexture = null;

        // The phoenix's table always gives its feather, Medusa's (her lair's) its mirror, Pyzifax's his cape.
        foreach (var (bossId, itemId) in new[] { ("boss:phoenix", ItemIds.PhoenixFeather), ("boss:medusa", "trinket:mirror"), ("boss:satyrboss", ItemIds.PyzifaxCape) })
        {
            BossService.Send_SpawnBossCheat(bossId, ann.Character.Position);
            var fight = bob.WaitForMessage<BossFightMessage>("boss-fight-update", message => message.FightModel.BossId == bossId).FightModel;
            var boss = ServerGameState.Entities[fight.BossEntityId];
            Hit(bob, fight, fight.MaxHealth);
            bob.WaitForMessage<RemoveBossFightMessage>("remove-boss-fight", message => message.BossFightId == fight.BossFightId);
            var chest = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.LootChestMajor
                && ServerGameState.Inventories[Guid.Parse(model.Parameters!["inventory_id"])].InventorySlots.Any(item => item?.BaseDataId == itemId));
            // The chest spawns at the boss's last position on the server.
            Assert.Equal(boss.Position, chest.Position);
            // The chest's style, taken as Castle when the parameter is absent, must be one that
            // the client has art for.
            Assert.True(chestArt.ContainsKey((int)new Parameters(chest.Parameters!).GetEnum("style", ChestStyle.Castle)), bossId);
        }

        // Three bosses killed, three major chests in all.
        Assert.Equal(3, bob.Received.Count(received => received.Message is ServerEntityModel { BaseId: var id } && id == EntityIds.LootChestMajor));
    }

    [Fact]
    public void EachBossOfTheDataSpawnsWithItsEntityOnBothSidesAndItsFightEndsWhenItIsKilled()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);

        // Every boss in the data must have a doodad for its entity, spawn with an entity wrapper
        // on the server, and end its fight as defeated after one full hit.
        foreach (var boss in BossDataBase.DataMap.Values)
        {
            Assert.True(DoodadDatabaseManager.EntitySystems.ContainsKey(boss.BossEntityBaseId), $"no doodad for {boss.Id}");
            BossService.Send_SpawnBossCheat(boss.Id, ann.Character.Position);
            var fight = bob.WaitForMessage<BossFightMessage>("boss-fight-update", message => message.FightModel.BossId == boss.Id).FightModel;
            Assert.NotNull(ServerGameState.Entities[fight.BossEntityId].EntityWrapper);

            Hit(bob, fight, fight.MaxHealth);
            Assert.True(bob.WaitForMessage<RemoveBossFightMessage>("remove-boss-fight", message => message.BossFightId == fight.BossFightId).Defeated, boss.Id);
        }
    }

    [Fact]
    public void ABossHitTellsThePlayersItsFightsHealth()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        BossService.Send_SpawnBossCheat("boss:medusa", ann.Character.Position);
        var fight = bob.WaitForMessage<BossFightMessage>("boss-fight-update").FightModel;

        // A hit of 100 leaves the fight open and sends a health update where current is max - 100.
        Hit(bob, fight, 100);

        var update = bob.WaitForMessage<BossUpdateMessage>("boss-update");
        Assert.Equal((fight.BossFightId, fight.MaxHealth - 100, fight.MaxHealth), (update.BossFightId, update.CurrentHealth, update.MaxHealth));
    }

    /// <summary>
    /// The other player's hit on the boss at its full health, as its client tells it.
    /// </summary>
    private static void Hit(TestClient player, BossFightModel fight, float damage)
    {
        // The message gives the health before and after as max and max - damage, all of it as
        // impact damage with nothing resisted.
        player.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = fight.BossEntityId, Damage = damage, BeforeHealth = fight.MaxHealth, NewHealth = fight.MaxHealth - damage,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = damage }, Resisted = new DamageTypesArray() },
        });
    }

    [Fact]
    public void WithCheatsOnAPlaceOfInterestIsPutWhereThePlayerAsksAndItsDungeonIsTold()
    {
        // World data is loaded only once, by the first test that needs it.
        if (ServerWorldDataManager.WorldData.Count == 0)
            new ServerDataSetup().SetupDataFileLoading();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Tile (30, 30) is set to sand as a marker inside the place's rectangle.
        ServerGameState.WorldTiles[30, 30].Ground = GroundType.Sand;

        // The rectangle is a point at (32, 32) inflated by 20 on each side.
        WorldService.SpawnPoiCheat(new RectangleF(new Vector2(32, 32)).InflateReturn(20f, 20f), "forest:tiny:dungeon:temple", 0);

        var location = bob.WaitForMessage<DungeonLocationMessage>("update-dungeon-location").Location;
        Assert.Equal("forest:tiny:dungeon:temple", location.PoiDataId);
        Assert.Contains(location.Id, ServerGameState.DungeonLocations.Keys);
        // Its blank map, 16 by 16 tiles from (24, 24), stamps no ground.
        Assert.Equal(GroundType.Sand, ServerGameState.WorldTiles[30, 30].Ground);
    }

    [Fact]
    public void TheOwlsPlaceHoldsItsEggWhichFiveHitsOfAPlayerBreakToHatchThePlacesBossWhoseKillBeatsThePlaceTillAnEffigyPutsTheEggBack()
    {
        EntityTemplateTests.LoadDoodads();
        if (ServerWorldDataManager.WorldData.Count == 0)
            new ServerDataSetup().SetupDataFileLoading();
        using var server = new TestServer(cheats: true);
        // The effigy is given to ann at login, so its id matches an item instance on the server.
        var effigy = new ItemInstanceModel("consumable:owl_effigy") { Id = Guid.NewGuid() };
        using var ann = new PlayClient(server, "Ann", effigy);
        using var bob = PlayClient.JoinOther(server);

        WorldService.SpawnPoiCheat(new RectangleF(new Vector2(32, 32)).InflateReturn(24f, 24f), "boss:owl", 0);

        var location = bob.WaitForMessage<BossLocationMessage>("boss-spawn-location").Location;
        var egg = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.OwlEgg);
        // The location starts undiscovered, with its icon at the egg's screen-space position.
        Assert.Equal((BossIds.MinervasOwl, BossLocationState.Undiscovered, egg.Position.ToScreenSpace()), (location.BossId, location.LocationState, location.IconLocation));
        // The egg refers to its place through the locationId parameter.
        Assert.Equal(location.Id.ToString(), egg.Parameters!["locationId"]);
        // The effigy used while the place is not beaten is refused and kept, as its client refuses it.
        void UseEffigy() => SpellService.SendCastPlayerSpell(new PlayerCastSpellMessage
        {
            CastSpellArgs = SpellManager.CreateSpellArgs(SpellDataBase.GetSpellOrNull("spell:reset_boss")!, null)!,
            CastingContext = new SpellCastingArgs { CastingEntityId = ann.Character.EntityId, ItemInstanceId = effigy.Id, WorldId = ann.Character.WorldId, OverrideSpellTypeArgs = effigy.Data.Usable!.SpellTypeArgs },
        });
        // This use comes before the place is beaten, and the stack count check below shows the
        // effigy was not spent.
        UseEffigy();
        // Each hit of a player takes a fifth of its health (and a little more), as its client works it out.
        float fifth = ServerGameState.Entities[egg.Id].EntityWrapper!.MaxHealth / 5;
        // Five hits from full health: health runs 5f, 4f, 3f, 2f, f. The extra 0.0001 on each
        // makes the last one end just below zero. The hits are owned by bob's character, the
        // logged-in one that is not ann's.
        for (float health = 5 * fifth; health > 0; health -= fifth)
        {
            bob.Send("entity-deal-damage", new DealDamageMessage
            {
                VictimId = egg.Id, OwnerId = ServerRunState.LoggedInPlayerCharacters.Keys.Single(id => id != ann.Character.EntityId), Damage = fifth + 0.0001f, BeforeHealth = health,
                NewHealth = health - fifth - 0.0001f, HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = fifth }, Resisted = new DamageTypesArray() },
            });
        }

        // The broken egg starts the owl's fight at this same location.
        var fight = bob.WaitForMessage<BossFightMessage>("boss-fight-update").FightModel;
        Assert.Equal((BossIds.MinervasOwl, location.Id), (fight.BossId, fight.BossFightLocationId));
        // The effigy used earlier is still whole.
        Assert.Equal(1, ServerGameState.ItemInstances[effigy.Id].StackCount);

        // Its kill leaves the place beaten on the server and the client; the effigy then puts the egg back where it stood.
        bob.Send("entity-deal-damage", new DealDamageMessage { VictimId = fight.BossEntityId, Damage = fight.MaxHealth, BeforeHealth = fight.MaxHealth,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = fight.MaxHealth }, Resisted = new DamageTypesArray() } });
        // Bob is waited on until the location is reported defeated, which also marks it beaten
        // once.
        Assert.True(bob.WaitForMessage<BossLocationMessage>("boss-spawn-location", message => message.Location.LocationState == BossLocationState.Defeated).Location.HasBeenBeatenOnce);
        Assert.Equal(BossLocationState.Defeated, ServerGameState.BossLocations[location.Id].LocationState);
        // The second use comes now that the place is beaten: a new egg spawns and the location
        // becomes available again.
        UseEffigy();
        var newEgg = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.OwlEgg && model.Id != egg.Id);
        bob.WaitForMessage<BossLocationMessage>("boss-spawn-location", message => message.Location.LocationState == BossLocationState.Available);
        // The new egg stands where the first did and refers to the same location.
        Assert.Equal((egg.Position, location.Id.ToString()), (newEgg.Position, newEgg.Parameters!["locationId"]));
    }

    [Fact]
    public void ADialoguesServerScriptRunsForThePlayerAndAnUnknownOneIsLogged()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        var ran = new List<(int, Guid?)>();
        var logged = new List<string>();
        // The test's script records the current player's id and its guid argument.
        ServerScriptsDataBase.AddServerScripts([new ServerScriptData { Id = "test:script", Action = args => ran.Add((args.CurrentPlayer.Id, args.GuidArg1)) }]);
        // Warnings are captured through the callback, so the unknown script's line can be found.
        DorleZa.Shared.Helpers.ServerWarningHelper.SecretCallback = logged.Add;
        var target = Guid.NewGuid();
        try
        {
            // The unknown id is sent first, the known one after.
            ServerScriptsService.Send_RunServerScript(new RunServerScriptMessage { ServerScriptId = "nothing" });
            ServerScriptsService.Send_RunServerScript(new RunServerScriptMessage { ServerScriptId = "test:script", GuidArg1 = target });

            // Waits until the script has run once.
            PlayClient.Pump(() => ran.Count == 1);
            // The one joined player is ann, and the guid arrives as it was sent.
            Assert.Equal((PlayerServerService.JoinedPlayers.Values.Single().Id, (Guid?)target), ran[0]);
            Assert.Contains(logged, line => line.Contains("nothing"));
        }
        finally
        {
            // Both the script and the callback are removed, so other tests see the shared data as
            // before.
            ServerScriptsDataBase.ServerScriptsDataMap.Remove("test:script");
            DorleZa.Shared.Helpers.ServerWarningHelper.SecretCallback = null;
        }
    }
}
