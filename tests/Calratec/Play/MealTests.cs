using System.Runtime.CompilerServices;
using Calratec;
using Calratec.Database;
using Calratec.Entities.Auras;
using Calratec.Entities.Bridge;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Spells;
using Calratec.LegacyUI;
using Calratec.Multiplayer.Services;
using DorleZa.Shared;
using ObteRa;
using ObteRa.Database;
using ObteRa.EventBus;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Data;
using Shared.Models.Auras;
using Shared.Models.Items;
using Tests.Calratec.Game;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class MealTests
{
    /// <summary>
    /// Drunk and eaten from the bag, a beer (20) and a cooked meat cut (10) run their action to its
    /// end, whose finished spell heals the eater on the client and on the server, one item each;
    /// the meat's slow part (15 over 5 s) and its well-fed aura (1 each 10 s) then heal over their
    /// ticks on both sides.
    /// </summary>
    [Fact]
    public void ADrinkAndAMealEatenInFullHealTheEaterAtOnceAndTheMealOverTimeOnBothSides()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        var meal = new ItemInstanceModel("food:meat_medium") { Id = Guid.NewGuid(), StackCount = 3 };
        var beer = new ItemInstanceModel("food:beer") { Id = Guid.NewGuid(), StackCount = 2 };
        using var ann = new PlayClient(server, "Ann", meal, beer);
        var eater = new Eater();
        OnTheBody(ann, 1, eater, (body, onServer) =>
        {
            // The client's spell type of the eating and its aura type of healing over time, as its
            // data setup registers them.
            SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:action_in_progress", new ActionInProgressSpell());
            EntityAuraTypesDataBase.EntityAuraTypeDataMap["auratype:healing_over_time"] = (info, context, args) => new HealingOverTimeAura(info, context, args);
            foreach (var (item, health) in new[] { (beer, 21f), (meal, 31f) })
            {
                Assert.True(ItemInstanceManager.TryUseItem(item));
                eater.Action!.DoProgress(eater.Action.RequiredProgress);

                Assert.Equal(health, body.Health);
                PlayClient.Pump(() => onServer.Health == health);
                Assert.Equal(item.StackCount - 1, ServerGameState.ItemInstances[item.Id].StackCount);
            }

            // Ten seconds of ticks on each side: the slow part's five of 3, the well-fed's one.
            PlayClient.Pump(() => SharedEntityAuraManager.EntityHasAura("aura:well_fed:1", body) && SharedEntityAuraManager.EntityHasAura("aura:slow_heal", body));
            TestServer.OnServer(() => { for (var i = 0; i < 10; i++) SharedEntityAuraManager.UpdateAuras(onServer, 1, onServer.Auras!); });
            for (var i = 0; i < 10; i++) SharedEntityAuraManager.UpdateAuras(body, 1, body.Auras!);
            Assert.Equal((47f, 47f), (body.Health, onServer.Health));
        });
    }

    /// <summary>
    /// A minor health potion used from the bag under its cooldown is refused by its client
    /// (HealSpell's EntityBlocked): nothing heals and nothing reaches the server, so the potion is
    /// kept; with the cooldown gone it heals by its 35 on both sides, one potion is spent and its
    /// cooldown stands on both sides, so the next one right after is kept with no heal.
    /// </summary>
    [Fact]
    public void AHealthPotionUsedUnderItsCooldownIsRefusedByItsClientKeptAndHealsNothing()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        var potion = new ItemInstanceModel("potion:health:minor:0") { Id = Guid.NewGuid(), StackCount = 2 };
        using var ann = new PlayClient(server, "Ann", potion);
        OnTheBody(ann, 10, null, (body, onServer) =>
        {
            // The cooldown on the client's body alone: a cast sent would pass the server's check.
            var cooldown = AuraDataBase.GetAuraOrNull("aura:special:potion_cooldown")!;
            EntityAuraTypesDataBase.EntityAuraTypeDataMap.TryAdd(cooldown.AuraTypeId, ServerEntityAuraTypesDataBase.ServerEntityAuraTypeDataMap[cooldown.AuraTypeId]);
            var context = new ApplyAuraContext();
            SharedEntityAuraManager.AddAura(body, cooldown, ServerEntityAuraTypesDataBase.ServerEntityAuraTypeDataMap[cooldown.AuraTypeId](cooldown, context, cooldown.GetStateArgs(context)), true);

            Assert.True(ItemInstanceManager.TryUseItem(potion));
            Assert.Equal(10, body.Health);

            SharedEntityAuraManager.TryRemoveAura(body, cooldown.Id, cooldown.InstanceTypeId!);
            Assert.True(ItemInstanceManager.TryUseItem(potion));
            Assert.Equal(45, body.Health);
            PlayClient.Pump(() => onServer.Health == 45);
            Assert.Equal(1, ServerGameState.ItemInstances[potion.Id].StackCount);

            PlayClient.Pump(() => SharedEntityAuraManager.EntityHasAura(cooldown.Id, body));
            Assert.True(SharedEntityAuraManager.EntityHasAura(cooldown.Id, onServer));
            Assert.True(ItemInstanceManager.TryUseItem(potion));
            Assert.Equal(45, body.Health);
        });
    }

    /// <summary>
    /// Runs the steps on the player's body on the client and on the server, both at the health
    /// given, in the client's own entity system, whose receivers get the server's messages as in
    /// play; the client's state is put back after.
    /// </summary>
    private static void OnTheBody(PlayClient ann, float health, Eater? eater, Action<EntityWrapper, EntityWrapper> steps)
    {
        var system = GameState.EntitySystem;
        var world = GameState.CurrentWorld.Id;
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance, WorldId = GameState.CurrentWorld.Id = ann.Character.WorldId };
        try
        {
            SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:heal", new HealSpell());
            KeyBindsTests.StartStandardMode();
            Globals.Game.Healthbar = (OverheadHealthbar)RuntimeHelpers.GetUninitializedObject(typeof(OverheadHealthbar));
            typeof(CandideEngine).GetField(nameof(CandideEngine.NetworkEventBusManager))!.SetValue(Globals.Game, new EventBusManager());
            Globals.Game.NetworkEventBusManager.Subscribe(typeof(CandideEngine).Assembly);
            ConnectService.State.Step = ConnectionStep.Playing;
            var body = Globals.Game.Player = GameState.EntitySystem.NewEntityWrapper()!;
            (body.Id, body.Controller) = (ann.Character.EntityId, eater!);
            body.MaskRef.SetFlag(eater is null ? Component.Health : Component.Health | Component.Controller);
            (body.MaxHealth, body.Health) = (50, health);
            EntityManager.SyncRegister(body.Id, body);
            EntityWrapper? onServer = null;
            TestServer.OnServer(() => (onServer = ServerGameState.Entities[body.Id].EntityWrapper!).Health = health);
            steps(body, onServer!);
        }
        finally
        {
            (GameState.EntitySystem, GameState.CurrentWorld.Id, GameState.FurnitureMode, Globals.Game, Content.DefaultTexture, ConnectService.State.Step) = (system, world, false, null, null, default);
        }
    }

    /// <summary>
    /// The eater's controller, holding the action it is given (the player's runs it over frames
    /// with its animations' graphics).
    /// </summary>
    private sealed class Eater : AbstractController
    {
        public AbstractActionInProgress? Action;

        public override void EntityInitialize() { }

        public override void DoActionInProgress(AbstractActionInProgress actionInProgress) => Action = actionInProgress;
    }
}
