using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Spell;
using Shared;
using Shared.Entity;
using Shared.Combat;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class CreatureSpellTests
{
    [Fact]
    public void SnakesSpawnedNearAPlayerGoForItAndBiteItThroughTheServer()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // A second snake, spawned from the same template once the first has run, runs on its own.
        foreach (var x in new[] { 12, -12 })
        {
            ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(x, 0, 0), WorldId = character.WorldId });
            var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake && model.Position.X == character.Position.X + x);

            var bite = ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => cast.CastContext.CastingEntityId == snake.Id);
            Assert.Equal(("snake_bite:0", character.EntityId), (bite.CastSpellArgs.SpellId, bite.Target));
        }

        // The player thrown back out of their reach, they come after it and bite it there.
        var away = character.Position + new Vector3(0, 48, 0);
        ann.Send("player-update", new PlayerUpdateMessage { Position = away, Health = 100 });
        ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => Vector3.Distance(cast.CastContext.Position!.Value, away) < 16);
    }

    [Fact]
    public void APlayerSeesASnakeSpawnedNearItComeForIt()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(48, 0, 0), WorldId = character.WorldId });
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);

        ann.WaitForMessage<List<EntityInfoMessage2>>("ei", moving => moving.Any(info => info.EntityId == snake.Id && info.Velocity.X < 0 && info.Position.X < snake.Position.X));
    }

    [Fact]
    public void ASnakeKilledByThePlayersHitLeavesTheGameAndThePlayerIsTold()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(12, 0, 0), WorldId = character.WorldId });
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);
        // It stands with its 10 health (its health stat's default, 50, made it stand with that).
        Assert.Equal(10, global::ObteRa.ServerGameState.Entities[snake.Id].EntityWrapper!.MaxHealth);

        ann.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = snake.Id, OwnerId = character.EntityId, Damage = 1000, BeforeHealth = snake.Health, NewHealth = 0,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 1000 }, Resisted = new DamageTypesArray() },
        });

        Assert.Equal(EntityRemoveType.Killed, ann.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == snake.Id).EntityRemoveInfo.RemoveType);
        Assert.False(global::ObteRa.ServerGameState.Entities.ContainsKey(snake.Id));
    }
}
