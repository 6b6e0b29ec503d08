/*
 * Tests that spells and auras run on the server: a creature's bolt hits whatever stands in its
 * way, a poison aura ticks and is broadcast, and an equipped axe sets the player body's axe power.
 * Template registers a minimal one-entity template under a fresh base id. Spawn asks the server,
 * through the client, to place such a body beside the player. OnServer runs a block only while the
 * update loop is paused, so spells and auras are started between updates.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Auras;
using ObteRa.Helpers;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Spell;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Stats;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class ServerSpellsAndAurasTests
{
    /// <summary>
    /// A server template of a body that can be hit: its shape, health and faction.
    /// </summary>
    private static Guid Template(FactionMask faction)
    {
        var system = new EntitySystem(1);
        EntityWrapper entity = system.NewEntityWrapper()!;
        entity.SetFlag(Component.Collision | Component.Health | Component.Faction);
        entity.Shape = new CollisionCircle(6) { Height3D = 20 };
        entity.MaxHealth = 50;
        entity.Health = 50;
        entity.FactionMask = faction;
        var baseId = Guid.NewGuid();
        // Registered under a fresh id, so spawns of that id take this template and no existing
        // template is changed.
        ServerEntityDataManager.EntitySystems[baseId] = system;
        return baseId;
    }

    private static ServerEntityModel Spawn(TestClient client, PlayerCharacterModel player, Guid baseId, float x)
    {
        // The body is placed x pixels east of the player, in the player's world. The wait returns
        // the first spawn of that base id.
        client.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = baseId, Position = player.Position + new Vector3(x, 0, 0), WorldId = player.WorldId });
        return client.WaitForMessage<ServerEntityModel>("spawn-entity", entity => entity.BaseId == baseId);
    }

    /// <summary>
    /// Runs the action between two of the server's updates.
    /// </summary>
    private static void OnServer(Action action)
    {
        // Pausing first keeps the loop from starting another update.
        BaseServer.Instance.Paused = true;
        // The short sleep gives the loop time to notice the pause before Updating is polled.
        Thread.Sleep(50);
        // Any update already running is waited out, so the action never overlaps one.
        while (BaseServer.Instance.Updating)
        {
            Thread.Sleep(1);
        }

        try
        {
            action();
        }
        finally
        {
            // Unpausing in finally means a failing assertion inside the action does not leave the
            // server stopped for the rest of the test.
            BaseServer.Instance.Paused = false;
        }
    }

    [Fact]
    public void ACreaturesBoltIsCastOnTheServerAtThePlayerAndTheServerDealsItsHitOnWhatIsInItsWay()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        PlayerCharacterModel player = client.LogIn();
        // The caster stands 60 pixels east of the player and the victim 30, so a bolt cast
        // westward from the caster meets the victim before it reaches the player.
        ServerEntityModel caster = Spawn(client, player, Template(FactionMask.Undead), 60);
        ServerEntityModel victim = Spawn(client, player, Template(FactionMask.Wildlife), 30);

        OnServer(() =>
        {
            EntityWrapper body = ServerGameState.Entities[caster.Id].EntityWrapper!;
            // The bolt is cast from the caster's own position toward -X, with the player as its
            // target.
            body.System.Bridge.CastSpell("magus_mars_normal_attack:0", body.Position, (-Vector2.UnitX).ToFloatDirection(), body, null!, null!, player.EntityId);
        });

        var cast = client.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast");
        Assert.Equal((caster.Id, player.EntityId), (cast.CastContext.CastingEntityId, cast.Target));
        var hit = client.WaitForMessage<DealDamageMessage>("entity-deal-damage");
        Assert.Equal((victim.Id, caster.Id), (hit.VictimId, hit.OwnerId));
        Assert.InRange(hit.Damage, 4, 6);
        // The victim's health on the server is 50 minus the damage, compared to three decimal
        // places.
        Assert.Equal(50 - hit.Damage, ServerGameState.Entities[victim.Id].EntityWrapper!.Health, 3);
    }

    [Fact]
    public void APoisonPutOnOnTheServerReachesThePlayersAndDealsItsTicksThereAndThePlayersHearOfThem()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        PlayerCharacterModel player = client.LogIn();
        ServerEntityModel creature = Spawn(client, player, Template(FactionMask.Wildlife), 30);

        OnServer(() => Assert.True(AuraServerManager.TryApplyAuraToEntity("aura:general:poisoned", ServerGameState.Entities[creature.Id], null, null, SyncStrategy.SendToAll)));
        Assert.Equal("aura:general:poisoned", client.WaitForMessage<ApplyEntityAuraMessage>("auras-apply-entity-aura", aura => aura.EntityId == creature.Id).AuraId);

        // One nature damage a second, the first after a second.
        var first = client.WaitForMessage<DealDamageMessage>("entity-deal-damage", hit => hit.VictimId == creature.Id);
        // Requiring lower health than the first tick makes this wait take a later tick instead of
        // the first one again.
        var second = client.WaitForMessage<DealDamageMessage>("entity-deal-damage", hit => hit.VictimId == creature.Id && hit.NewHealth < first.NewHealth);
        Assert.Equal((1f, 49f, 48f), (first.Damage, first.NewHealth, second.NewHealth));
    }

    [Fact]
    public void TheAxeThatAPlayerJoinsWithGivesItsBodyOnTheServerItsPower()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var template = new EntitySystem(1);
        EntityWrapper body = template.NewEntityWrapper()!;
        body.SetFlag(Component.Stats);
        body.Stats = new EntityStats();
        body.Stats.SetBaseStats(new Dictionary<string, float>());
        // TryAdd keeps any existing player template; added records whether this test put one in
        // and so must take it out.
        bool added = ServerEntityDataManager.EntitySystems.TryAdd(EntityIds.PlayerBaseEntityGuid, template);
        PlayerCharacterModel character = TestClient.NewCharacter("Ann");
        var equipment = new ItemInstanceModel[EquipmentSimpleInventoryHelper.EquipmentSlotsCount];
        equipment[EquipmentSimpleInventoryHelper.GetInventorySlotIndexForType(EquipmentType.LumberAxe)] = new ItemInstanceModel("axe:flint") { Id = Guid.NewGuid() };
        // Logging in through user-login directly lets the equipment be sent along with the
        // character.
        Assert.IsType<LoginResponseMessage>(client.Get("user-login", new LoginModelMessage
        {
            Name = "Ann",
            CharacterInfo = new PlayerLoginModel { Character = character, Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize], Equipment = equipment },
        }));

        // The value -1 stays if the read never happens, which fails the assertion.
        float axePower = -1;
        OnServer(() =>
        {
            axePower = ServerGameState.Entities[character.EntityId].EntityWrapper!.Stats.Get(StatId.AxePower);
            if (added)
            {
                ServerEntityDataManager.EntitySystems.Remove(EntityIds.PlayerBaseEntityGuid);
            }
        });
        Assert.Equal(1, axePower);
    }
}
