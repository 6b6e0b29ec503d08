/*
 * Shows a quest's rewards: the tooltip content built from its reward entry in RewardDataBase, plus
 * a light-blue italic line listing any player crafting recipes it grants. SetQuest rebuilds the
 * content only when the quest id changes and hides the panel when nothing was added.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using ObteRa.Database;
using Shared.Models.Quests;

namespace Calratec.CandideUI.ObjectivesUi;

public class QuestRewardsDisplay : CandidePanel
{
    private string? _currentQuestId;
    
    private readonly CandideVerticalStackPanel _stackPanel = new();

    public QuestRewardsDisplay()
    {
        AddChild(_stackPanel);
    }

    public void SetQuest(QuestData quest)
    {
        // Calling again with the same quest id keeps the current content, so data changes for that
        // quest are not re-read.
        if (_currentQuestId == quest.Id)
        {
            return;
        }

        _currentQuestId = quest.Id;
        _stackPanel.ClearChildren();

        if (!string.IsNullOrEmpty(quest.RewardId))
        {
            foreach (CandideUiElement content in
                     CandideTooltipHelper.BuildQuestRewardTooltipContent(
                         RewardDataBase.GetRewardOrMissing(quest.RewardId)))
            {
                _stackPanel.AddChild(content);
            }
        }

        if (quest.RewardPlayerCraftingRecipeIds is { Length: > 0 })
        {
            _stackPanel.AddChild(new CandideTextLabel()
            {
                Text = CandideTooltipHelper.BuildQuestRewardPlayerCraftingRecipes(quest),
                Wrap = true,
                TextColor = StyleHelper.TextLightBlue,
                TextStyle = CandideTextStyle.MainItalic,
                Margin = new CandideThickness(0, 0, 0, 9)
            });
        }

        // A quest with no reward id and no recipe ids leaves the panel hidden.
        Visible = _stackPanel.ChildrenCount > 0;
    }
}
