using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Tooltip;
using Calratec.Database;
using Calratec.GameModels.Models.Spells;
using Calratec.Graphics.Fonts;
using Shared.Data;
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

    /// <summary>
    /// A favour's tooltip holds its description with its flag values filled in, and a favour with
    /// only an aura its aura's stat line (it held the raw description, or nothing).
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
            var daggerText = string.Join("\n", CandideTooltipHelper.BuildFavourTooltipContent(dagger).SelectMany(Texts));
            Assert.Contains("Every 4 dagger attacks", daggerText);
            Assert.Contains("110", daggerText);
            Assert.DoesNotContain("{", daggerText);

            var critDamage = FavourDataBase.DataMap["venus_favour:crit_damage2"];
            var critDamageText = string.Join("\n", CandideTooltipHelper.BuildFavourTooltipContent(critDamage).SelectMany(Texts));
            Assert.Contains("+ 10", critDamageText);
            Assert.DoesNotContain("$", critDamageText);
        }
        finally
        {
            StringDefinitions.Strings.Remove(dagger.Description!.Value.Id!);
            StringDefinitions.Strings.Remove("Grid_Stats_Additive");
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
        var text = string.Join("\n", CandideTooltipHelper.BuildItemTooltipContent(ItemDataBase.GetItemDataOrMissing("food:meat_medium")).SelectMany(Texts));
        Assert.Contains("<Spell_Heal>\n<Aura_HealOverTime>", text);
    }
}
