/*
 * Builds tooltip contents as lists of UI elements that a tooltip window stacks from top to bottom.
 * Each Build method turns one game model into a title, optional detail lines and a description,
 * and uses the three private factories so the styles stay uniform. Names and descriptions come
 * from string ids resolved through GetTranslation. Text that the game's own builders write, such
 * as spell, favour and worship text, goes through WrittenDescription, which parses its markup into
 * elements. Item tooltips are reused inside work recipe tooltips.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calratec.CalratecUI.Helpers;
using Calratec.CalratecUI.Tutorial;
using Calratec.Combat;
using Calratec.GameModels;
using Calratec.CandideUI.Components;
using Calratec.Database;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Calratec.Text;
using ObteRa.Data.DataModels;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using Shared.Aura;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Models.Construction;
using Shared.Models.Gods;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Models.Skill;
using Shared.Models.Stats;
using Shared.Text;
using Calratec.CandideUI.Models;

namespace Calratec.CandideUI.Tooltip;

/// <summary>
/// Builds the contents of the tooltips: a bold title, then lines of detail and a wrapped
/// description, as the elements a tooltip window stacks.
/// </summary>
public static class CandideTooltipHelper
{
    /// <summary>
    /// This width limit is shared by plain and written descriptions, so every tooltip keeps the
    /// same text column.
    /// </summary>
    private const int DescriptionWidth = 160;

    private static CandideTextLabel Title(string text) =>
        new() { Text = text, TextStyle = CandideTextStyle.MainBold };

    private static CandideTextLabel Line(string text, Color color) =>
        new() { Text = text, TextColor = color };

    private static CandideTextLabel Description(string text) =>
        new() { Text = text, Wrap = true, MaxWidth = DescriptionWidth, TextColor = StyleHelper.TextDescriptionColor };

    /// <summary>
    /// A text that the game's text builders wrote, as a description: an aura's stat lines ($S ... $r)
    /// stand as their grid, as TextToUiElementsHelper lays them out.
    /// </summary>
    private static CandideUiElement WrittenDescription(StringBuilder sb)
    {
        // Trailing whitespace, such as a builder's final newline, is trimmed before parsing. The
        // width cap is then set on whatever element the parser returns.
        var element = TextToUiElementsHelper.ParseString(sb.ToString().TrimEnd(), new UiArgs { TextColor = StyleHelper.TextDescriptionColor });
        element.MaxWidth = DescriptionWidth;
        return element;
    }

    /// <summary>
    /// The order is title, stack count, price, description, spell text, extra content, and last
    /// whatever the tutorial handler adds. itemInstance is optional, so the same method serves a
    /// bare item definition and a concrete stack.
    /// </summary>
    public static List<CandideUiElement> BuildItemTooltipContent(ItemData itemData,
        ItemInstanceModel? itemInstance = null, bool showDescription = true,
        ItemTutorialContext tutorialContext = ItemTutorialContext.None, bool showPrice = true,
        IEnumerable<CandideUiElement>? extraContent = null)
    {
        var list = new List<CandideUiElement> { Title(itemData.Name.GetTranslation()) };
        // The count line appears only for a stackable item with an instance. For example, a stack
        // of 7 with MaxStackSize 20 shows "7 / 20".
        if (itemInstance != null && itemData.MaxStackSize > 1)
            list.Add(Line($"{itemInstance.StackCount} / {itemData.MaxStackSize}", StyleHelper.TextNormalColor));
        // Items without Tradable data get no price line, and callers can also turn the price off.
        if (showPrice && itemData.Tradable != null)
            list.Add(Line(itemData.Tradable.Price.ToString(), StyleHelper.TextYellowColor));
        if (showDescription)
        {
            // An empty description id means the item has no description, so nothing is translated
            // or added.
            if (!string.IsNullOrEmpty(itemData.Description.Id))
                list.Add(Description(itemData.Description.GetTranslation()));
            // Effect text is added only when the spell lookup returns a spell and its spell type
            // is registered in the type map.
            if (SpellDataBase.GetSpellOrNull(itemData.Usable?.SpellId) is { } spell
                && SpellTypesDataBase.SpellTypeDataMap.TryGetValue(spell.SpellTypeId, out var spellType))
            {
                var sb = new StringBuilder();
                // The item's own spell-type arguments take precedence, and the spell's arguments
                // apply only when the item gives none.
                spellType.GetToolTipText(sb, itemData.Usable!.SpellTypeArgs ?? spell.SpellTypeArgs);
                // A spell type that writes nothing adds no empty element.
                if (sb.Length > 0)
                    list.Add(WrittenDescription(sb));
            }
        }
        if (extraContent != null)
            list.AddRange(extraContent);
        // Tutorial hints are appended to the same list in place. The stack count passed is null
        // when no instance was given.
        TutorialHandler.AddTutorialItemTooltip(list, itemData, itemInstance?.StackCount, tutorialContext);
        return list;
    }

    /// <summary>
    /// The name and description keys are the resource id plus the database's fixed suffixes.
    /// </summary>
    public static List<CandideUiElement> BuildResourceTooltip(ConstructionResourceDataModel resource) =>
    [
        Title(((StringId)(resource.Id + ConstructionResourcesDataBase.SuffixName)).GetTranslation()),
        Description(((StringId)(resource.Id + ConstructionResourcesDataBase.SuffixDescription)).GetTranslation()),
    ];

    /// <summary>
    /// With showValue, the stat's calculated value is shown, formatted with the description's
    /// format string.
    /// </summary>
    public static List<CandideUiElement> BuildStatsTooltip(StatDescription info, Stat stat, bool showValue)
    {
        var list = new List<CandideUiElement> { Title(info.Name.GetTranslation()) };
        if (showValue)
            list.Add(Line(stat.CalculatedValue.ToString(info.StringFormat), StyleHelper.TextNormalColor));
        var description = info.Description.GetTranslation();
        // A stat whose description translates to empty text gets only its title and, if shown, its
        // value.
        if (!string.IsNullOrEmpty(description))
            list.Add(Description(description));
        return list;
    }

    /// <summary>
    /// The keys are built from the skill id plus suffixes, and the level shows in yellow. The
    /// progress line truncates both figures, so 45.8 experience of 120.0 needed shows "45 / 120".
    /// </summary>
    public static List<CandideUiElement> BuildSkillTooltip(CharacterSkill skill, SkillData skillData) =>
    [
        Title(((StringId)(skill.SkillId + SkillsDataBase.SuffixName)).GetTranslation()),
        Line($"{skill.Level}", StyleHelper.TextYellowColor),
        Line($"{(int)skill.CurrentExperience} / {(int)skill.ExperienceRequiredToLevelUpAtLevel(skill.Level)}",
            StyleHelper.TextNormalColor),
        Description(((StringId)(skill.SkillId + SkillsDataBase.SuffixDescription)).GetTranslation()),
    ];

    public static List<CandideUiElement> BuildFavourTooltipContent(FavourData favour)
    {
        var sb = new StringBuilder();
        // The favour describes itself against the local player's entity and the client spell
        // bridge, so GameState.LocalPlayer must be set when this runs.
        favour.GetDescription(sb, new ApplyAuraContext { SpellBridge = ClientSpellManagerBridge.Instance, OwnerEntityId = GameState.LocalPlayer.EntityId });
        return [Title(favour.Name.GetTranslation()), WrittenDescription(sb)];
    }

    public static List<CandideUiElement> BuildWorshipUnlockTooltipContent(WorshipUnlock unlock)
    {
        var list = new List<CandideUiElement>
        {
            Title(unlock.Name.GetTranslation()),
            Line(unlock.WorshipPointCost.ToString(), unlock.Locked ? StyleHelper.TextDisabledColor : StyleHelper.TextYellowColor),
        };
        var sb = new StringBuilder();
        unlock.GetDescriptionText(sb);
        if (sb.Length > 0)
            list.Add(WrittenDescription(sb));
        return list;
    }

    /// <summary>
    /// The title of a construction that cannot be built here is greyed.
    /// </summary>
    public static List<CandideUiElement> BuildConstructionTooltip(ConstructionModel model, bool canBuild)
    {
        var title = Title(model.Name.GetTranslation());
        if (!canBuild)
            title.TextColor = StyleHelper.TextDisabledColor;
        var list = new List<CandideUiElement> { title };
        // A description that translates to empty text adds nothing, so the tooltip is then the
        // title alone.
        if (model.Description is { } description && !string.IsNullOrEmpty(description.GetTranslation()))
            list.Add(Description(description.GetTranslation()));
        return list;
    }

    public static List<CandideUiElement> BuildFurnitureRecipeOutputTooltip(FurnitureData furniture)
    {
        var list = new List<CandideUiElement> { Title(furniture.DisplayNameKey.GetTranslation()) };
        // DescriptionKey is optional, and furniture without one gets only its name.
        if (furniture.DescriptionKey.HasValue)
            list.Add(Description(furniture.DescriptionKey.Value.GetTranslation()));
        return list;
    }

    /// <summary>
    /// An item output shows the item's tooltip; the recipe's own description follows.
    /// </summary>
    public static List<CandideUiElement> BuildWorkRecipeOutputTooltip(StringId? description, WorkOutputModel output)
    {
        var list = new List<CandideUiElement>();
        // Non-item outputs contribute nothing here, so the list is empty when such a recipe also
        // has no description.
        if (output.Type == WorkOrderType.Item)
            list.AddRange(BuildItemTooltipContent(ItemDataBase.GetItemDataOrMissing(output.CraftedId)));
        if (description.HasValue)
            list.Add(Description(description.Value.GetTranslation()));
        return list;
    }

    /// <summary>
    /// This holds only the progress line, with no title. Both values are truncated, so 12.7 of 30
    /// shows "12 / 30".
    /// </summary>
    public static List<CandideUiElement> BuildWorkOrderOutputTooltip(WorkOrder workOrder) =>
    [
        Line($"{(int)workOrder.Model.CurrentProgress} / {(int)workOrder.Model.RequiredProgress}", StyleHelper.TextNormalColor),
    ];

    public static List<CandideUiElement> BuildActiveCitizenTooltipContent(Citizen citizen) =>
        [Title(citizen.Model.Name.GetTranslation())];

    public static List<CandideUiElement> BuildWildCitizenTooltipContent(WildCitizenInstanceModel citizen) =>
        [Title(citizen.Name.GetTranslation())];

    public static List<CandideUiElement> BuildCitizenTooltipContent(CitizenTownOverviewData citizen) =>
        [Title(citizen.Name.GetTranslation())];

    public static List<CandideUiElement> BuildAuraDisplayTooltipContent(AbstractAura<EntityWrapper> aura)
    {
        // Two lookups are chained: the aura's base id gives its aura data, and that data's display
        // id gives the name and description shown.
        var info = AuraDisplayInfoDataBase.GetDisplayInfoOrMissing(
            AuraDataBase.GetAuraOrMissing(aura.BaseState.BaseAuraId).AuraDisplayId);
        return [Title(info.Name.GetTranslation()), Description(info.Description.GetTranslation())];
    }

    /// <summary>
    /// The reward writes its own text, and that text is the whole tooltip.
    /// </summary>
    public static List<CandideUiElement> BuildQuestRewardTooltipContent(RewardData reward) =>
        [Description(reward.GetTooltipText())];

    /// <summary>
    /// The names of the items whose crafting recipes a quest rewards, one a line.
    /// </summary>
    public static string BuildQuestRewardPlayerCraftingRecipes(QuestData quest) =>
        string.Join("\n", quest.RewardPlayerCraftingRecipeIds.Select(id =>
            ItemDataBase.GetItemDataOrMissing(ItemRecipeDataBase.GetItemRecipeOrMissing(id).CraftedItemId).Name.GetTranslation()));
}
