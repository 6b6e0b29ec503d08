/*
 * Builds one list row for a quest: its icon in an auto-width column and its translated name in the
 * filling column. The quest id goes into Tag, which CandideObjectivesWindow reads when the row is
 * picked. Disabling the row dims only the icon, and the name label stays at half opacity either
 * way.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Models.Quests;
using Shared.Text;

namespace Calratec.CandideUI.ObjectivesUi;

public class FinishedQuestDisplayControl : CalratecListBase
{
    protected readonly CandidePanel MainPanel;

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;

            if (value)
            {
                _icon.Opacity = 1;
            }
            else
            {
                _icon.Opacity = 0.5f;
            }
        }
    }

    private readonly CandideTextLabel _label = new()
    {
        GridColumn = 1,
        Padding = new CandideThickness(6),
        VerticalAlignment = VerticalAlignment.Center,
        Opacity = 0.5f,
    };

    private readonly CandideGrid _grid = new()
    {
        ColumnsProportions = { Proportion.Auto, Proportion.Fill },
        HorizontalAlignment = HorizontalAlignment.Stretch,
    };

    private readonly CandideIcon _icon = new(IconFlag.Icon_Quest)
    {
        GridColumn = 0,
        Opacity = 0.5f
    };

    public FinishedQuestDisplayControl(QuestData questData)
    {
        _label.Text = questData.Name.GetTranslation();
        Tag = questData.Id;

        // Row height is pinned to the quest icon size, so rows keep the same height even when the
        // icon is hidden.
        _grid.Height = (int)CandideIcon.GetIconSizeForFlags(IconFlag.Icon_Quest).Y;

        Padding = new CandideThickness(2, 2, 6, 3);

        HorizontalAlignment = HorizontalAlignment.Stretch;

        LockWhenToggledOn = true;

        MainPanel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        _grid.AddChild(_icon, false);

        _grid.AddChild(_label, false);

        // Quests with no IconId hide the icon instead of being given an empty icon id.
        if (string.IsNullOrEmpty(questData.IconId))
        {
            _icon.Visible = false;
        }
        else
        {
            _icon.Icon = questData.IconId;
        }

        MainPanel.AddChild(_grid, false);

        SetChild(MainPanel);
    }
}
