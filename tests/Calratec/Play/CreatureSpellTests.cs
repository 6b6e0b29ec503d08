/*
 * Drives creature behaviour end to end in two ways. Snakes and a lava construct are spawned
 * through a cheat-enabled TestServer and watched through the messages a client receives.
 * Client-side controllers for the lava construct, medusa, master engineer and robot boss are run
 * directly against a fresh EntitySystem, using blank animation sets built by Animations. Tests
 * that swap global client state, such as GameState.EntitySystem, Globals.ContentManager or
 * Content.DefaultTexture, put it back in a finally block, because that state is shared with the
 * other classes of the collection. AssertAnAnimationCutShortPlaysOutAndTheNextFollows reads a
 * controller's private animation state machine to see which animation is playing.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using Calratec;
using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.Entities.Animations;
using Calratec.Entities.Bridge;
using Calratec.Entities.Controllers;
using Calratec.Entities.Controllers.Creatures;
using Calratec.Entities.Controllers.Other.BehaviorMachine;
using Calratec.Entities.Controllers.RobotBossController;
using Calratec.GameModels;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.RobotBoss;
using ObteRa.MessageModels.Spell;
using ObteRa.Server;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Combat;
using Shared.Entity.Components;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// Tests in the same xUnit collection never run in parallel, so the static databases and game state
/// these tests change are not touched by other tests while they run.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class CreatureSpellTests
{
    [Fact]
    public void SnakesSpawnedNearAPlayerGoForItAndBiteItThroughTheServer()
    {
        // Loads the doodad templates before any spawn, as every test here that spawns a snake or a
        // lava construct does.
        EntityTemplateTests.LoadDoodads();
        // Cheats are on here, as in every test below that sends request-spawn-entity.
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        // The logged-in character's Position and WorldId place each spawn relative to the player.
        var character = ann.LogIn();
        // A second snake, spawned from the same template once the first has run, runs on its own.
        foreach (var x in new[] { 12, -12 })
        {
            // With x = 12 and then -12, the two snakes stand 12 units to either side of the player
            // on the same row.
            ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(x, 0, 0), WorldId = character.WorldId });
            // The X filter picks this iteration's snake. On the second pass, a spawn message for
            // the first snake sits 12 units on the other side and fails the match.
            var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake && model.Position.X == character.Position.X + x);

            // Waits for the cast whose caster is this snake, then checks that it is the bite spell
            // aimed at the player's entity.
            var bite = ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => cast.CastContext.CastingEntityId == snake.Id);
            Assert.Equal(("snake_bite:0", character.EntityId), (bite.CastSpellArgs.SpellId, bite.Target));
        }

        // The player thrown back out of their reach, they come after it and bite it there.
        var away = character.Position + new Vector3(0, 48, 0);
        // Reports the player at away, 48 units along Y from where it stood. The update carries a
        // health of 100 along with the position.
        ann.Send("player-update", new PlayerUpdateMessage { Position = away, Health = 100 });
        // Matches any cast whose context position lies within 16 units of away, so either snake
        // can satisfy it. Position! assumes that the cast carries a position.
        ann.WaitForMessage<OnSpellCastMessage>("spells-on-spell-cast", cast => Vector3.Distance(cast.CastContext.Position!.Value, away) < 16);
    }

    /// <summary>
    /// Same cheat setup as the test above, with a single snake.
    /// </summary>
    [Fact]
    public void APlayerSeesASnakeSpawnedNearItComeForIt()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // The snake spawns 48 units along +X from the player, so coming toward the player means
        // moving to smaller X.
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(48, 0, 0), WorldId = character.WorldId });
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);

        // Each "ei" message is a list of entity updates. The wait ends on one where this snake has
        // a negative X velocity and already stands left of its spawn X.
        ann.WaitForMessage<List<EntityInfoMessage2>>("ei", moving => moving.Any(info => info.EntityId == snake.Id && info.Velocity.X < 0 && info.Position.X < snake.Position.X));
    }

    [Fact]
    public void ASnakeKilledByThePlayersHitLeavesTheGameAndThePlayerIsTold()
    {
        // Same setup as the previous snake tests.
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Snake, Position = character.Position + new Vector3(12, 0, 0), WorldId = character.WorldId });
        // Keeps the spawn model so that its Id and Health feed the damage report below.
        var snake = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.Snake);
        // It stands with its 10 health (its health stat's default, 50, made it stand with that).
        Assert.Equal(10, global::ObteRa.ServerGameState.Entities[snake.Id].EntityWrapper!.MaxHealth);

        // Reports, as the player's hit, 1000 Impact damage with nothing resisted. This takes the
        // snake from its spawn health to 0, far more than its 10 max health.
        ann.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = snake.Id, OwnerId = character.EntityId, Damage = 1000, BeforeHealth = snake.Health, NewHealth = 0,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 1000 }, Resisted = new DamageTypesArray() },
        });

        // The client is told of the removal with Killed as its type, and by then the server's
        // entity table no longer holds the snake.
        Assert.Equal(EntityRemoveType.Killed, ann.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == snake.Id).EntityRemoveInfo.RemoveType);
        Assert.False(global::ObteRa.ServerGameState.Entities.ContainsKey(snake.Id));
    }

    [Fact]
    public void ALavaConstructStandsWithItsHealthAndKilledByTheLocalPlayersHitIsStunnedAsItLeavesTheGame()
    {
        // Bob requests the spawn and watches for the removal, while Ann's client, run in process,
        // deals the killing hit.
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // The construct spawns 32 units along +X from Ann, in her world.
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.LavaConstruct, Position = ann.Character.Position + new Vector3(32, 0, 0), WorldId = ann.Character.WorldId });
        var spawned = bob.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.LavaConstruct);
        // It stands with its 10 health (its health stat's default, 50, made it stand with that).
        Assert.Equal(10, global::ObteRa.ServerGameState.Entities[spawned.Id].EntityWrapper!.MaxHealth);
        // Keeps the client's entity system so that the finally block can restore it.
        var system = GameState.EntitySystem;
        // A fresh EntitySystem wired to the client bridge holds the construct and the body made
        // below.
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        try
        {
            // The client holds it as its spawn makes it (its stats loaded and its state calculated),
            // with its controller, and the local player's body.
            var construct = DoodadDatabaseManager.SpawnDoodad(EntityIds.LavaConstruct, GameState.EntitySystem, ignoreControllers: true)!;
            // Giving the local construct the server's id ties the local kill to the entity whose
            // removal Bob waits for.
            construct.Id = spawned.Id;
            // OnLoad runs before CalculateState, so the state is worked out from the loaded stats,
            // and MaxHealth then reads 10.
            construct.Stats.OnLoad();
            SharedEntityAuraManager.CalculateState(construct);
            Assert.Equal(10, construct.MaxHealth);
            // The construct was spawned with ignoreControllers, so its controller is attached by
            // hand: first the flag, then the controller, then AttachEntity.
            construct.MaskRef.SetFlag(Component.Controller);
            construct.Controller = new LavaConstructController();
            construct.Controller.AttachEntity(construct, new Parameters());
            // Ann's body on the client carries her entity id and is the attacker in the hit below.
            var body = GameState.EntitySystem.NewEntityWrapper()!;
            body.Id = ann.Character.EntityId;

            // Its death stuns it (its stats had no stun status: KeyNotFoundException).
            SharedCombatHandler.DoDamage(new DamageInfo(default, DamageSourceType.Weapon, construct,
                new HitInfo { Damage = new DamageTypesArray { Impact = 10 }, Resisted = new DamageTypesArray() }, body, null, null, AttackType.Melee));
            // 10 Impact against 10 max health kills the construct, and its stun status then reads
            // 1.
            Assert.Equal(1, construct.Stats.Get("status:stun"));
            // Bob hears the removal as a kill, so the local death went through the server.
            Assert.Equal(EntityRemoveType.Killed, bob.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == spawned.Id).EntityRemoveInfo.RemoveType);
        }
        finally
        {
            // Restores the client's entity system even when an assertion above failed.
            GameState.EntitySystem = system;
        }
    }

    [Fact]
    public void ALavaConstructsSpinSoundRampsDownAndStopsWhenTheServerSetsItIdleAfterTheSpin()
    {
        // This test runs only on the client: no server is started.
        EntityTemplateTests.LoadDoodads();
        // The sound engine (the FMOD stand-in) started on the build's banks, as the game starts it,
        // and the construct's animations (the database's need a graphics device to be read).
        var content = Globals.ContentManager;
        // SoundPlayer.Initialize runs with a ContentManager rooted at Content, and the previous
        // manager is put back right after.
        Globals.ContentManager = new ContentManager(new GameServiceContainer(), "Content");
        SoundPlayer.Initialize();
        Globals.ContentManager = content;
        // Registers blank upper and lower animation sets for the construct under the animation
        // names listed. Each animation has one frame of 6 ticks in each of 8 directions.
        SpacDataBase.AddSpacs([Animations("lava_construct_upper_animations", "dormant", "wake_up", "idle", "attack", "walk", "start_spin", "spin", "stop_spin", "aoe_start", "aoe_windup", "aoe_attack"),
            Animations("lava_construct_lower_animations", "idle", "walk", "attack", "aoe_start", "aoe_windup", "aoe_attack")]);
        // Counts the live instances of the looping spin event. Each check compares the count with
        // the one taken before the test, so instances left by earlier tests do not affect the
        // result.
        int SpinSounds()
        {
            EventDescriptionCache.GetValidated("event:/creature/lava construct/lava_construct_spin_attack_looping").getInstanceList(out var instances);
            return instances.Length;
        }
        int before = SpinSounds();
        // A Texture2D made without running its constructor gives code that reads
        // Content.DefaultTexture a non-null value. The finally block clears it again.
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        try
        {
            // Spawned with ignoreControllers, so the controller is attached by hand below.
            var construct = DoodadDatabaseManager.SpawnDoodad(EntityIds.LavaConstruct, new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance }, ignoreControllers: true)!;
            construct.MaskRef.SetFlag(Component.Controller);
            var controller = new LavaConstructController();
            construct.Controller = controller;
            controller.AttachEntity(construct, new Parameters());
            // EntityInitialize follows AttachEntity, as in the animation helper and Part below.
            controller.EntityInitialize();
            // With Fdt at 1/60, the 3 * 60 updates below add up to 3, more than the 2.2 s ramp
            // down.
            construct.Fdt = 1 / 60f;

            // It spins, stops spinning, and the server sets it idle before the 2.2 s ramp down is over.
            controller.OnServerSetState((int)EnemyState.CastingSpell_Two);
            controller.Update(new GameTime());
            Assert.Equal(before + 1, SpinSounds());
            // SpellAttackFinished ends the spin on the client before the server's Idle arrives.
            controller.ReceiveEntityAnimationMessage((byte)SharedEntityAnimation.SpellAttackFinished);
            controller.Update(new GameTime());
            controller.OnServerSetState((int)EnemyState.Idle);
            for (int frame = 0; frame < 3 * 60; frame++)
                controller.Update(new GameTime());

            // The count is back to where it started, so the spin instance was released once the
            // ramp down had run out.
            Assert.Equal(before, SpinSounds());
        }
        finally
        {
            Content.DefaultTexture = null;
        }
    }

    [Fact]
    public void AMedusaSetToSlitherBeforeItsWhipIsOverPlaysTheWhipOutAndSlithers()
    {
        // Only the medusa's animation set is registered. This test neither loads doodads nor sets
        // a default texture.
        SpacDataBase.AddSpacs([Animations("medusa_new_animations", "idle", "slither", "petrify", "whip", "summon")]);
        // It whips, and the server has it slither (not yet moved) before the whip's 0.1 s is over.
        AssertAnAnimationCutShortPlaysOutAndTheNextFollows(new MedusaController(), 3, "whip", 1, "slither");
    }

    [Fact]
    public void AMasterEngineerSetToWalkBeforeItsAttackIsOverPlaysTheAttackOutAndWalks()
    {
        // Registers the engineer's animation set. Unlike the medusa test, this one also sets a
        // default texture for the controller.
        SpacDataBase.AddSpacs([Animations("engineer_animations", "idle", "walk", "attack")]);
        // The texture is made without running its constructor and is cleared in the finally block
        // below.
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        try
        {
            // It attacks, and the server has it walk (not yet moved) before the attack's 0.1 s is over.
            AssertAnAnimationCutShortPlaysOutAndTheNextFollows(new MasterEngineerController(), 2, "attack", 1, "walk");
        }
        finally
        {
            Content.DefaultTexture = null;
        }
    }

    /// <summary>
    /// The server sets the controller's state, then the next one before that state's animation is
    /// over; half a second later the next state's animation plays.
    /// </summary>
    private static void AssertAnAnimationCutShortPlaysOutAndTheNextFollows(AbstractController controller, int state, string animation, int nextState, string nextAnimation)
    {
        // A bare entity from a fresh system: these controllers are attached without a spawned
        // doodad.
        var entity = new EntitySystem(8).NewEntityWrapper()!;
        controller.AttachEntity(entity, new Parameters());
        controller.EntityInitialize();
        entity.Fdt = 1 / 60f;
        // Reads the private _animationStateMachine field by reflection. If a controller lacks that
        // field, GetField returns null and the lookup throws.
        var animations = (EntitySpacAnimationStateMachine)controller.GetType().GetField("_animationStateMachine", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(controller)!;

        // One Update after the first state is set, that state's animation is current.
        controller.OnServerSetState(state);
        controller.Update(new GameTime());
        Assert.Equal(animation, animations.CurrentState.StateName);
        // The next state arrives before the first animation's single 6-tick frame has run out.
        controller.OnServerSetState(nextState);
        // At 1/60 each, 30 updates make half a second, long enough for the 6-tick (0.1 s)
        // animation to finish and the next state's animation to start.
        for (int frame = 0; frame < 30; frame++)
            controller.Update(new GameTime());

        Assert.Equal(nextAnimation, animations.CurrentState.StateName);
    }

    [Fact]
    public void ARobotBossSyncSentByItsControllerReachesTheServer()
    {
        // No cheats and no spawns: the controllers here are built on the client and only the sync
        // goes to the server.
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        // A ConcurrentQueue lets the bus handler enqueue while the test polls it from its own
        // thread.
        var synced = new ConcurrentQueue<SyncRobotBossMessage>();
        // The handler is kept in a variable so that the same delegate can be unsubscribed in the
        // finally block.
        Action<SyncRobotBossMessage> handler = synced.Enqueue;
        BaseServer.Instance.NetworkEventBusManager.SubscribeUnsubscribable("robot-boss-sync", handler);
        try
        {
            // The boss with its head and fists, each with its controller.
            var system = new EntitySystem(8);
            // Part attaches a controller to a new entity placed at the given position and
            // initializes it.
            T Part<T>(T controller, Vector3 position) where T : AbstractController
            {
                var entity = system.NewEntityWrapper()!;
                entity.Position = position;
                controller.AttachEntity(entity, new Parameters());
                controller.EntityInitialize();
                return controller;
            }
            // State 2 is the value the assertion expects back in the sync.
            var boss = new RobotBossController { State = 2 };
            boss.AttachEntity(system.NewEntityWrapper()!, new Parameters());
            // The head sits 32 units up, and the fists sit 96 units to either side along X.
            boss.Head = Part(new RobotBossHeadController(), new Vector3(0, 0, 32));
            boss.LeftFist = Part(new RobotBossFistController(), new Vector3(96, 0, 0));
            boss.RightFist = Part(new RobotBossFistController(), new Vector3(-96, 0, 0));

            // Sends the boss, head and fist data through the client's connection to the server.
            boss.SendSync();

            // Pumps until the server's handler has queued at least one message.
            PlayClient.Pump(() => !synced.IsEmpty);
            synced.TryDequeue(out var sync);
            // The sync carries the boss state, 2, and the left fist's position, 96 along X.
            Assert.Equal((2, new Vector3(96, 0, 0)), (sync!.State, sync.LeftFist.Position));
        }
        finally
        {
            // Removes the handler so that later tests on the same server bus do not feed this
            // queue.
            BaseServer.Instance.NetworkEventBusManager.Unsubscribe("robot-boss-sync", handler);
        }
    }

    /// <summary>
    /// A collection of blank animations in eight directions, of one frame of 6 ticks.
    /// </summary>
    private static SpacData Animations(string name, params string[] animations) => new()
    {
        Name = name,
        Directions = 8,
        SpritesAnimations = [.. animations.Select(animation => new SpacDirectionsAnimationData
        {
            AnimationName = animation,
            SpritesAnimations = [.. Enumerable.Range(0, 8).Select(_ => new SpacAnimationData { Frames = [new SpacFrameData { Sprites = [], VfxTriggers = [], TickLength = 6 }] })],
        })],
    };
}
