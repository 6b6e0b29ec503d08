/*
 * Shows one quest objective as a row: a checkbox, the objective's wrapped bold description and,
 * for objectives whose target is above 1, a "[current/target]" counter. UpdateData refreshes the
 * counter and switches the row between its normal look and a completed look (green text, box
 * checked) depending on whether the current amount has reached the target.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using Calratec.Graphics;
using Shared.Models.Quests.Objectives;

namespace Calratec.CandideUI.ObjectivesUi;

public class QuestObjectiveProgressBar : CandidePanel
{
    private readonly CalratecCheckbox _checkBox;
    private readonly CandideTextLabel _objectiveText;
    private readonly CandideTextLabel _progressValue;

    public QuestObjectiveProgressBar(QuestObjective questObjective)
    {
        CandideGrid container = new CandideGrid();

        _checkBox = new CalratecCheckbox(CheckboxType.Medium)
        {
            GridColumn = 0,
            Margin = new CandideThickness(0, 0, 6, 0),
            IsHud = true
        };
        
        _objectiveText = new CandideTextLabel()
        {
            VerticalAlignment = VerticalAlignment.Center,
            Text = questObjective.GetDescription(),
            GridColumn = 1,
            TextStyle = CandideTextStyle.MainBold,
            Wrap = true
        };
        
        container = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto }
        };

        container.AddChild(_checkBox);
        container.AddChild(_objectiveText);
        
        // The counter exists only for targets above 1, so _progressValue stays null otherwise.
        // SetProgressValueText is reached only under the same condition.
        if (questObjective.TargetAmount > 1)
        {
            _progressValue = new CandideTextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new CandideThickness(3, 0, 0, 0),
                GridColumn = 2
            };
            container.AddChild(_progressValue);
        }

        AddChild(container);
    }

    private void SetProgressValueText(int current, int target)
    {
        // The displayed count is clamped to the target: current 7 with target 5 shows "[5/5]".
        if (current > target)
        {
            current = target;
        }
        
        _progressValue.Text = $"[{current}/{target}]";
    }

    public void UpdateData(QuestObjective questObjective, int currentAmount)
    {
        if (questObjective.TargetAmount > 1)
        {
            SetProgressValueText(currentAmount, questObjective.TargetAmount);
        }

        // Completion uses the unclamped amount. With target 1 and current 1 there is no counter,
        // but the text turns green and the box is checked.
        if (currentAmount >= questObjective.TargetAmount)
        {
            _objectiveText.TextColor = StyleHelper.TextGreenColor;
            _checkBox.IsToggledOn = true;
        }
        else
        {
            _objectiveText.TextColor = StyleHelper.TextNormalColor;
            _checkBox.IsToggledOn = false;
        }
    }
}
