/*
 * Runs two fight flows through a TestServer whose clients talk only by messages. In the first, a
 * hit reported by one player is relayed to the other and not echoed back, and the client names the
 * goods a killed creature leaves. In the second, only a lethal hit is sent, and the server works
 * out each creature's drop itself.
 */
using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.DropTables;
using Shared.Models.Player;
using Tests.Calratec.Play;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class FightTests
{
    /// <summary>
    /// A login that carries a new character named after the player, as both clients of the first
    /// test send it to user-login.
    /// </summary>
    private static LoginModelMessage Login(string name) => new()
    {
        Name = name,
        CharacterInfo = new PlayerLoginModel
        {
            Character = TestClient.NewCharacter(name),
        },
    };

    [Fact]
    public void AHitIsToldToTheOtherPlayersAndTheKilledCreatureLeavesItsGoods()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        using var bob = new TestClient(server);
        var login = Assert.IsType<LoginResponseMessage>(ann.Get("user-login", Login("Ann")));
        Assert.IsType<LoginResponseMessage>(bob.Get("user-login", Login("Bob")));
        PlayerCharacterModel character = login.FullGameState.Players.Single(player => player.PlayerId == login.PlayerId).Model.Character;

        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Rabbit, Position = character.Position, WorldId = character.WorldId });
        ServerEntityModel rabbit = bob.WaitForMessage<ServerEntityModel>("spawn-entity");
        // Ann reports health going from 5 to 2. Bob receives the same NewHealth, and Ann, the
        // sender, never gets the message back.
        ann.Send("entity-deal-damage", new DealDamageMessage { VictimId = rabbit.Id, Damage = 3, BeforeHealth = 5, NewHealth = 2, HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 3 }, Resisted = new DamageTypesArray() } });
        Assert.Equal(2, bob.WaitForMessage<DealDamageMessage>("entity-deal-damage").NewHealth);

        // Here the client names the goods itself. The server removes the rabbit and spawns one
        // world item, a stack of two wheat, which Bob is told of.
        ann.Send("droptable-entity-die-and-drop-goods", new EntityDieAndDropGoodsMessage
        {
            EntityId = rabbit.Id,
            DroppedGoods = new DroppedGoods { ItemAmounts = [("material:wheat", 2, "")] },
            EntityRemoveInfo = new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed },
        });
        Assert.Equal(rabbit.Id, bob.WaitForMessage<RemoveEntityMessage>("remove-entity").EntityId);
        var drop = bob.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel;
        Assert.Equal(("material:wheat", 2), (drop.DataId, drop.StackCount));
        Assert.DoesNotContain(ann.Received, received => received.Key == "entity-deal-damage");
    }

    [Fact]
    public void ACreatureOrBushKilledByAPlayersHitDropsWhatItsDropTableGivesAndOneWithNoTableNothing()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // The rat has no table; the lava construct's, enemy:lava_construct, always gives bronze bars (and at times its shield); a bush's, a wood stick.
        foreach (var creature in new[] { EntityIds.Rat, EntityIds.LavaConstruct, EntityIds.BushGuid })
        {
            // Each creature appears 64 units to the player's side. The spawn is matched by base
            // id, since messages from earlier rounds stay in the received list.
            ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = creature, Position = character.Position + new Vector3(64, 0, 0), WorldId = character.WorldId });
            var spawned = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == creature);
            // One hit taking health from 10 to 0 is the kill. No die message is sent, so any drop
            // comes from the server's own table.
            ann.Send("entity-deal-damage", new DealDamageMessage
            {
                VictimId = spawned.Id, Damage = 10, BeforeHealth = 10, NewHealth = 0,
                HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 10 }, Resisted = new DamageTypesArray() },
            });
            ann.WaitForMessage<RemoveEntityMessage>("remove-entity", message => message.EntityId == spawned.Id);
            // This is checked only after the rat, the first in the loop, so no earlier creature's
            // drop can be in the list yet.
            if (creature == EntityIds.Rat) Assert.DoesNotContain(ann.Received, received => received.Key == "spawn-world-item");
        }

        // Drops are awaited after the loop and matched by item id, so the test does not depend on
        // when each one arrives.
        ann.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item", message => message.WorldItemModel.DataId == "material:bronze_bar");
        ann.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item", message => message.WorldItemModel.DataId == "material:wood_stick");
    }
}
