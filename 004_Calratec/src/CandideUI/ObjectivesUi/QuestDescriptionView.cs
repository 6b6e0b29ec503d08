/*
 * Shows either a centered select-a-quest placeholder or the quest description component, swapping
 * its single child between the two. SelectedQuestId reads null whenever the placeholder is up,
 * which is how callers learn that nothing is selected.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Shared.Models.Quests;
using Shared.Text;
using Calratec.CalratecUI.ObjectivesUi;

namespace Calratec.CandideUI.ObjectivesUi;

public class QuestDescriptionView : CandideUiContainerSingleItem
{
    private readonly QuestDescriptionComponent _descriptionComponent;

    private bool IsShowingPlaceholder => Child == _placeholderPanel;

    private readonly CandideGrid _placeholderPanel = new ()
    {
        VerticalAlignment = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill,
        DefaultRowProportion = Proportion.Fill
    };

    public QuestDescriptionView(bool allowAltarTurnIn = false)
    {
        _descriptionComponent = new QuestDescriptionComponent(allowAltarTurnIn)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _placeholderPanel.AddChild(new CandideTextLabel()
        {
            StringId = StringId.Quests_SelectAQuest,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center
        });

        SetChild(_placeholderPanel);
    }

    public string? SelectedQuestId => IsShowingPlaceholder ? null : _descriptionComponent.SelectedQuestId;
    

    /// <summary>
    /// Swaps in the component only when the placeholder was showing and then refreshes it, so
    /// repeated updates do not re-set the child.
    /// </summary>
    public void UpdateInstanceData(QuestData quest, QuestInstanceModel questInstance)
    {
        if (IsShowingPlaceholder)
        {
            SetChild(_descriptionComponent);
        }

        _descriptionComponent.UpdateInstanceData(quest, questInstance);
    }

    /// <summary>
    /// Only changes the child: the component is left untouched but hidden, and SelectedQuestId
    /// turns null.
    /// </summary>
    public void SetNoQuestSelected()
    {
        if (!IsShowingPlaceholder)
        {
            SetChild(_placeholderPanel);
        }
    }
}
