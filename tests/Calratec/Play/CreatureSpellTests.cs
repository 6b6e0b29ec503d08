/*
 * Spawns creatures through request-spawn-entity on a server with cheats on, then follows them by
 * their server messages. These are snake bites cast at the player, snake movement in the ei
 * entity-info batches, and removal on death. The last test also builds the lava construct on the
 * client inside a swapped-in entity system and kills it with a local hit. It then checks the
 * construct's stun status and Bob's removal message, restoring the entity system in finally.
 * ServerGameState is reached through global:: because, inside Tests.Calratec.Play, the name ObteRa
 * would bind to Tests.ObteRa first.
 */
using Calratec.Database.Doodad;
using Calratec.Entities.Bridge;
using Calratec.Entities.Controllers.Creatures;
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Spell;
using Shared;
using Shared.Entity;
using Shared.Combat;
using Shared.Entity.Components;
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
        // LogIn returns the character whose position and world place the spawns below.
        var character = ann.LogIn();
        // A second snake, spawned from the same template once the first has run, runs on its own.
        foreach (var x in new[] { 12, -12 })
        {
            // Snakes are spawned 12 units either side of the player along X.
            ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(x, 0, 0), WorldId = character.WorldId });
            // The filter picks this round's snake by base id and X offset, so the first snake's
            // spawn message is not taken for the second.
            var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake && model.Position.X == character.Position.X + x);

            // Only a cast by this snake counts, and it must be snake_bite:0 aimed at the player's
            // body.
            var bite = ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => cast.CastContext.CastingEntityId == snake.Id);
            Assert.Equal(("snake_bite:0", character.EntityId), (bite.CastSpellArgs.SpellId, bite.Target));
        }

        // The player thrown back out of their reach, they come after it and bite it there.
        var away = character.Position + new Vector3(0, 48, 0);
        // The update moves the player 48 units along Y from where the snakes found it.
        ann.Send("player-update", new PlayerUpdateMessage { Position = away, Health = 100 });
        // A later cast within 16 units of the new position shows that a snake followed the player
        // there.
        ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => Vector3.Distance(cast.CastContext.Position!.Value, away) < 16);
    }

    [Fact]
    public void APlayerSeesASnakeSpawnedNearItComeForIt()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // Spawned 48 units along +X, the snake has to move toward lower X to reach the player.
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(48, 0, 0), WorldId = character.WorldId });
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);

        // Only an ei batch in which this snake both moves toward negative X and stands below its
        // spawn X meets the wait.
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

        // 1000 damage with NewHealth 0 is far beyond its 10 health, so this one message kills it,
        // with Ann's body as the owner.
        ann.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = snake.Id, OwnerId = character.EntityId, Damage = 1000, BeforeHealth = snake.Health, NewHealth = 0,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 1000 }, Resisted = new DamageTypesArray() },
        });

        // The remove-entity message for this snake must give Killed as its reason, and the server
        // must no longer hold the snake.
        Assert.Equal(EntityRemoveType.Killed, ann.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == snake.Id).EntityRemoveInfo.RemoveType);
        Assert.False(global::ObteRa.ServerGameState.Entities.ContainsKey(snake.Id));
    }

    [Fact]
    public void ALavaConstructStandsWithItsHealthAndKilledByTheLocalPlayersHitIsStunnedAsItLeavesTheGame()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.LavaConstruct, Position = ann.Character.Position + new Vector3(32, 0, 0), WorldId = ann.Character.WorldId });
        var spawned = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.LavaConstruct);
        // It stands with its 10 health (its health stat's default, 50, made it stand with that).
        Assert.Equal(10, global::ObteRa.ServerGameState.Entities[spawned.Id].EntityWrapper!.MaxHealth);
        var system = GameState.EntitySystem;
        // A fresh client entity system holds the construct and the body; the old one is put back
        // in finally.
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        try
        {
            // The client holds it as its spawn makes it (its stats loaded and its state calculated),
            // with its controller, and the local player's body.
            var construct = DoodadDatabaseManager.SpawnDoodad(EntityIds.LavaConstruct, GameState.EntitySystem, ignoreControllers: true)!;
            // The construct takes the server's id, so its death is the one Bob is told about.
            construct.Id = spawned.Id;
            construct.Stats.OnLoad();
            SharedEntityAuraManager.CalculateState(construct);
            // After OnLoad and CalculateState the client copy reaches the same max health of 10 as
            // the server's.
            Assert.Equal(10, construct.MaxHealth);
            construct.MaskRef.SetFlag(Component.Controller);
            construct.Controller = new LavaConstructController();
            // Attached with empty parameters and never given EntityInitialize; only its handling
            // of death is exercised here.
            construct.Controller.AttachEntity(construct, new Parameters());
            var body = GameState.EntitySystem.NewEntityWrapper()!;
            body.Id = ann.Character.EntityId;

            // Its death stuns it (its stats had no stun status: KeyNotFoundException).
            SharedCombatHandler.DoDamage(new DamageInfo(default, DamageSourceType.Weapon, construct,
                new HitInfo { Damage = new DamageTypesArray { Impact = 10 }, Resisted = new DamageTypesArray() }, body, null, null, AttackType.Melee));
            // Impact 10 equals the max health of 10, so the single hit kills it, and the stun
            // status then reads 1.
            Assert.Equal(1, construct.Stats.Get("status:stun"));
            Assert.Equal(EntityRemoveType.Killed, bob.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == spawned.Id).EntityRemoveInfo.RemoveType);
        }
        finally
        {
            GameState.EntitySystem = system;
        }
    }
}
