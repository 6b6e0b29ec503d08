using Calratec.GameModels.Managers;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.Favour;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Spell;
using ObteRa.ServerManagers;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class ScriptedItemTests
{
    /// <summary>
    /// Used from the bag, each item's scripted spell runs its script for the caster, one item spent:
    /// the Canteen of Youth unlearns its favours, the Firescale Satchel gives the bag a 37th slot
    /// (which a login with the raised flag gives again) and the Traveler's Coin takes it to the spawn;
    /// a canteen with no favours and a seventh satchel are refused.
    /// </summary>
    [Fact]
    public void TheScriptedItemsResetTheFavoursGrowTheBagAndTakeTheCasterHome()
    {
        Calratec.Play.EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var client = new TestClient(server);
        ItemInstanceModel Item(string id, int count) => new(id) { Id = Guid.NewGuid(), StackCount = count };
        var (canteen, canteen2, satchel, satchel2, coins) = (Item("misc:canteen_of_youth", 1), Item("misc:canteen_of_youth", 1),
            Item("consumable:firescale_satchel", 1), Item("consumable:firescale_satchel", 1), Item("consumable:travelers_coin", 2));
        var ann = client.LogIn(canteen, canteen2, satchel, satchel2, coins);
        ann.Skills.Favours["favour:test"] = 2;
        ann.Position = new Vector3(5, 5, 0);
        void Use(ItemInstanceModel item, string spellId) => client.Send("spells-cast-spell", new PlayerCastSpellMessage
        {
            CastSpellArgs = SpellManager.CreateSpellArgs(SpellDataBase.GetSpellOrNull(spellId)!, null)!,
            CastingContext = new SpellCastingArgs { CastingEntityId = ann.EntityId, ItemInstanceId = item.Id, OverrideSpellTypeArgs = item.Data.Usable!.SpellTypeArgs, WorldId = ann.WorldId },
            Target = ann.EntityId,
        });

        Use(canteen, "item:reset-favours");
        Assert.Equal(["favour:test"], client.WaitForMessage<RemoveFavoursMessage>("remove-favours").RemovedFavourIds);
        Assert.Equal(2, ann.Skills.CurrentFavourPoints);
        Use(canteen2, "item:reset-favours");
        Use(satchel, "item:bag-space-increase-lvl1");
        var grown = client.WaitForMessage<PlayerInventorySpaceIncreasedMessage>("player-inventory-space-increased");
        Assert.Equal(("bag_space_increase_lvl1", 1f, 37), (grown.FlagName, grown.NewFlagValue, grown.NewInventory.InventorySlots.Length));
        ann.Flags["bag_space_increase_lvl1"] = new CharacterFlag { Value1 = 6 };
        Use(satchel2, "item:bag-space-increase-lvl1");
        Use(coins, "item:teleport_home");
        Assert.Equal(PlayerServerManager.SpawnPosition, client.WaitForMessage<MovePlayerMessage>("move-player").Position);
        Assert.Equal(PlayerServerManager.SpawnPosition, ann.Position);
        // The canteen with no favours left and a seventh satchel are refused and kept.
        Assert.Equal([canteen2.Id, satchel2.Id, coins.Id], ServerGameState.Inventories[ann.CharacterInventoryModel.InventoryId].InventorySlots.OfType<ItemInstanceModel>().Select(item => item.Id));
        Assert.Equal(1, ServerGameState.ItemInstances[coins.Id].StackCount);

        using var again = new TestClient(server);
        var bob = TestClient.NewCharacter("Bob");
        bob.Flags["bag_space_increase_lvl1"] = new CharacterFlag { Value1 = 1 };
        again.Get("user-login", new LoginModelMessage { Name = "Bob", CharacterInfo = new PlayerLoginModel { Character = bob } });
        Assert.Equal(37, ServerGameState.Inventories[bob.CharacterInventoryModel.InventoryId].InventorySlots.Length);
    }
}
