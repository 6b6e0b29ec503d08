using System.Runtime.CompilerServices;
using Calratec;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Tutorial;
using Calratec.CandideUI.UserControls;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Spells;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer.Models;
using Calratec.UserSettings;
using DorleZa.Shared;
using ObteRa.EventBus;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Text;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
public class TooltipTests
{
    private static IEnumerable<string> Texts(CandideUiElement element) => element switch
    {
        CandideTextLabel label => [label.Text],
        CandideUiContainerMultipleItems container => container.ChildrenCopy.SelectMany(Texts),
        _ => [],
    };

    private static string Text(IEnumerable<CandideUiElement> tooltip) => string.Join("\n", tooltip.SelectMany(Texts));

    /// <summary>
    /// A favour's tooltip holds its description with its flag values filled in, and a favour with
    /// only an aura its aura's stat line (it held the raw description, or nothing), and one that
    /// unlocks a recipe names the item it makes.
    /// </summary>
    [Fact]
    public void AFavoursTooltipHoldsItsFilledDescriptionOrItsAurasText()
    {
        FontManager.Initialize();
        var dagger = FavourDataBase.DataMap["venus_favour:dagger_projectile"];
        StringDefinitions.Strings[dagger.Description!.Value.Id!] = new StringDefinition("Every {1} dagger attacks ... {0:P0} weapon damage");
        StringDefinitions.Strings["Grid_Stats_Additive"] = new StringDefinition("{0}");
        try
        {
            var daggerText = Text(CandideTooltipHelper.BuildFavourTooltipContent(dagger));
            Assert.Contains("Every 4 dagger attacks", daggerText);
            Assert.Contains("110", daggerText);
            Assert.DoesNotContain("{", daggerText);

            var critDamage = FavourDataBase.DataMap["venus_favour:crit_damage2"];
            var critDamageText = Text(CandideTooltipHelper.BuildFavourTooltipContent(critDamage));
            Assert.Contains("+ 10", critDamageText);
            Assert.DoesNotContain("$", critDamageText);

            StringDefinitions.Strings["Favours_UnlocksRecipe"] = new StringDefinition("{0}");
            var shroomBar = Text(CandideTooltipHelper.BuildFavourTooltipContent(FavourDataBase.DataMap["mercury_favour:shroom_bar"]));
            Assert.Contains(ItemDataBase.GetItemDataOrMissing("food:shroom_bar").Name.GetTranslation(), shroomBar);
        }
        finally
        {
            StringDefinitions.Strings.Remove(dagger.Description!.Value.Id!);
            StringDefinitions.Strings.Remove("Grid_Stats_Additive");
            StringDefinitions.Strings.Remove("Favours_UnlocksRecipe");
        }
    }

    /// <summary>
    /// A cooked meat cut's tooltip says what eating it does: the eating hands on to its heal,
    /// whose instant and slow heal lines follow the description.
    /// </summary>
    [Fact]
    public void AMealsTooltipHoldsTheHealLinesOfTheSpellItsUseCasts()
    {
        FontManager.Initialize();
        // The client's spell types of the eating and the heal, as its data setup registers them.
        SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:action_in_progress", new ActionInProgressSpell());
        SpellTypesDataBase.SpellTypeDataMap.TryAdd("spelltype:heal", new HealSpell());
        var text = Text(CandideTooltipHelper.BuildItemTooltipContent(ItemDataBase.GetItemDataOrMissing("food:meat_medium")));
        Assert.Contains("<Spell_Heal>\n<Aura_HealOverTime>", text);
    }

    /// <summary>
    /// A new character's bag: a stack of potions shows the pick-up and quick-use hints, and the
    /// split hint while that tutorial is still to do (the settings start it done); the same stack
    /// in a chest shows none.
    /// </summary>
    [Fact]
    public void AnItemInTheOwnBagShowsTheControlHintsOfTheTutorialsStillToDo()
    {
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        FontManager.Initialize();
        GameUserSettings.ControlsUserSettings.ApplySettings();
        var tutorials = GameUserSettings.TutorialUserSettings;
        tutorials.ExploredTutorialSteps.Remove(Tutorials.SplitStack);
        try
        {
            var character = new PlayerCharacterModel { CharacterInventoryModel = { InventoryId = Guid.NewGuid() } };
            GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = character };
            string[] Hints(Guid inventoryId)
            {
                var potions = new ItemInstanceModel("potion:health:minor:0") { Id = Guid.NewGuid(), StackCount = 2 };
                var control = new InventoryControl(true, true) { Inventory = new SimpleInventory { Model = new SharedInventoryModel
                {
                    Id = inventoryId, InventorySlots = [potions], SlotsFilter = [], InventoryType = InventoryType.Own,
                    Money = 0, Temporary = false, OwnerEntityId = null,
                } } };
                var slot = (CandideInventorySlot)control.Grid.ChildrenEnumerable.Single();
                return slot.GetTooltipContent!().SelectMany(Texts).Where(text => text.Contains("Tutorial_") || text.Contains("Ui_Split")).ToArray();
            }

            Assert.Equal(["<Tutorial_6_Content>", "<Tutorial_7_Content>", "<Ui_Split>"], Hints(character.CharacterInventoryModel.InventoryId));
            Assert.Empty(Hints(Guid.NewGuid()));
        }
        finally
        {
            tutorials.ExploredTutorialSteps[Tutorials.SplitStack] = true;
            Content.DefaultTexture = null;
        }
    }

    /// <summary>
    /// A pick-up from a slot of the own bag finishes the pick-up tutorial, so the bag's tooltips
    /// show its hint no more.
    /// </summary>
    [Fact]
    public void APickUpInTheOwnBagFinishesThePickUpTutorial()
    {
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        FontManager.Initialize();
        GameUserSettings.ControlsUserSettings.ApplySettings();
        Globals.Game = (CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine));
        typeof(CandideEngine).GetField(nameof(CandideEngine.ClientEventBusManager))!.SetValue(Globals.Game, new EventBusManager());
        Globals.Game.ClientEventBusManager.Subscribe(typeof(CandideEngine).Assembly, "client-bus");
        var tutorials = GameUserSettings.TutorialUserSettings;
        try
        {
            var character = new PlayerCharacterModel { CharacterInventoryModel = { InventoryId = Guid.NewGuid() } };
            GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = character };
            var control = new InventoryControl(true, true) { Inventory = new SimpleInventory { Model = new SharedInventoryModel
            {
                Id = character.CharacterInventoryModel.InventoryId, InventorySlots = [new ItemInstanceModel("weapon:flint:sword") { Id = Guid.NewGuid() }],
                SlotsFilter = [], InventoryType = InventoryType.Own, Money = 0, Temporary = false, OwnerEntityId = null,
            } } };
            var slot = (CandideInventorySlot)control.Grid.ChildrenEnumerable.Single();
            Assert.Contains("<Tutorial_6_Content>", Text(slot.GetTooltipContent!()));

            Assert.True(slot.TryPickupOrDrop());
            Assert.True(tutorials.IsTutorialDone(Tutorials.PickupItem));
            Assert.DoesNotContain("<Tutorial_6_Content>", Text(slot.GetTooltipContent!()));
        }
        finally
        {
            CandideExtendedInteractionsHandler.ResetDraggedContent();
            tutorials.ExploredTutorialSteps.Remove(Tutorials.PickupItem);
            (Globals.Game, Content.DefaultTexture) = (null, null);
        }
    }

    /// <summary>
    /// The tooltip of a worship unlock at the altar (WorshipUnlockHolder's) names its reward under
    /// its name and cost: Ceres' blessing unlock's tells of the blessing and its aura's stats.
    /// </summary>
    [Fact]
    public void AWorshipUnlocksTooltipNamesItsReward()
    {
        FontManager.Initialize();
        var unlock = WorshipUnlocksDataBase.DataMap["ceres_unlock:blessing_of_ceres"];
        var text = Text(CandideTooltipHelper.BuildWorshipUnlockTooltipContent(unlock));
        Assert.Contains("<Blessings_Unlock>", text);
        Assert.Contains("<Grid_Stats_Multiplier>", text);
    }
}
