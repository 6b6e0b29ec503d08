using System.Runtime.CompilerServices;
using Calratec;
using Calratec.Database;
using Calratec.Entities.Bridge;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Spells;
using Calratec.LegacyUI;
using DorleZa.Shared;
using ObteRa;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Items;
using Tests.Calratec.Game;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class MealTests
{
    /// <summary>
    /// Eaten from the bag, a cooked small game (15) and a beer (20) run their action to its end,
    /// whose finished spell heals the eater on the client and on the server, one item each.
    /// </summary>
    [Fact]
    public void AMealAndADrinkEatenInFullHealTheEaterByTheirInstantHealOnBothSides()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        var meal = new ItemInstanceModel("food:meat_small") { Id = Guid.NewGuid(), StackCount = 3 };
        var beer = new ItemInstanceModel("food:beer") { Id = Guid.NewGuid(), StackCount = 2 };
        using var ann = new PlayClient(server, "Ann", meal, beer);
        var system = GameState.EntitySystem;
        var world = GameState.CurrentWorld.Id;
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance, WorldId = GameState.CurrentWorld.Id = ann.Character.WorldId };
        try
        {
            // The client's spell types of the eating and the heal, as its data setup registers them.
            SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:action_in_progress", new ActionInProgressSpell());
            SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:heal", new HealSpell());
            KeyBindsTests.StartStandardMode();
            Globals.Game.Healthbar = (OverheadHealthbar)RuntimeHelpers.GetUninitializedObject(typeof(OverheadHealthbar));
            var body = Globals.Game.Player = GameState.EntitySystem.NewEntityWrapper()!;
            var eater = new Eater();
            (body.Id, body.Controller) = (ann.Character.EntityId, eater);
            body.MaskRef.SetFlag(Component.Health | Component.Controller);
            (body.MaxHealth, body.Health) = (50, 10);
            EntityManager.SyncRegister(body.Id, body);
            EntityWrapper? onServer = null;
            TestServer.OnServer(() => (onServer = ServerGameState.Entities[body.Id].EntityWrapper!).Health = 10);

            foreach (var (item, health) in new[] { (meal, 25f), (beer, 45f) })
            {
                Assert.True(ItemInstanceManager.TryUseItem(item));
                eater.Action!.DoProgress(eater.Action.RequiredProgress);

                Assert.Equal(health, body.Health);
                PlayClient.Pump(() => onServer!.Health == health);
                Assert.Equal(item.StackCount - 1, ServerGameState.ItemInstances[item.Id].StackCount);
            }
        }
        finally
        {
            (GameState.EntitySystem, GameState.CurrentWorld.Id, GameState.FurnitureMode, Globals.Game, Content.DefaultTexture) = (system, world, false, null, null);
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
