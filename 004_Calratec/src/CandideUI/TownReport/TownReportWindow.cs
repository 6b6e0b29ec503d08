/*
 * Shows town reports in a two-pane window, with a list of towns on the left and the selected
 * town's report on the right, and switches between daily reports and raid reports. A separate tabs
 * window holds two toggle buttons that set `_type` and call BuildUi. BuildUi refills the list from
 * GameState and sends a client event. Choosing a list entry reads the town id from its Tag and
 * looks up that town's report for the details pane. The tabs window is shown and closed together
 * with this window, and Update moves it to sit against this window's left edge.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using ObteRa.MessageModels.Towns;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.TownReport;

public class TownReportWindow : CalratecExtendedCustomGraphicsWindow
{
    private readonly CandidePanel _mainPanel = new()
    {
        VerticalAlignment   = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch
    };

    private readonly CandideToggleIconLabelButton _dailyReportsBtn;
    private readonly CandideToggleIconLabelButton _defenseReportsBtn;
    private readonly CandideListView         _listView = new() { Width = 291, Height = 384, Padding = new CandideThickness(12, 12, 4, 12) };
    /// <summary>
    /// The details pane starts at 296 pixels, just past the 291-pixel-wide list, so the two panes
    /// sit side by side inside the stretched main panel.
    /// </summary>
    private readonly TownReportDetailsView   _descriptionView = new() { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Left_Pixels = 296, Width = 318, Height = 384, Padding = new CandideThickness(12, 12, 4, 12) };
    /// <summary>
    /// `_type` decides which reports BuildUi lists and how the selection handler finds a report, so
    /// both must see the same value.
    /// </summary>
    private          TownsReportType         _type;
    private readonly CandideWindow           _tabsWindow = new(WindowGraphics.Standard);

    public TownReportWindow(TownsReportType type) : base(new CustomBackgroundArgs()
    {
        SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_quests"),
    })
    {
        var stackPanel = new CandideVerticalStackPanel();

        _dailyReportsBtn = new CandideToggleIconLabelButton("new_day", IconFlag.SheetIcon, 50)
        {
            Text = StringDefinitions.GetString("Town_ReportCategory_Daily"),
            Padding = new CandideThickness(2, 2, 2, 3),
            LockWhenToggledOn = true,
            OnClickedSoundEvent = "event:/interface/navigate"
        };
        _dailyReportsBtn.IconLabel.Label.TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center;
        _dailyReportsBtn.IconLabel.Label.Padding = new CandideThickness(0, 0, 2, 0);
        _dailyReportsBtn.Clicked += (_, _) =>
        {
            // A click on a tab that is already on returns here, so the list is not rebuilt and the
            // event is not sent again.
            if (_dailyReportsBtn.IsToggled) return;
            _dailyReportsBtn.IsToggled = true;
            _type = TownsReportType.Daily;
            BuildUi();
            // The other tab is turned off only after the rebuild, so the two toggles stay mutually
            // exclusive.
            _defenseReportsBtn.IsToggled = false;
        };


        _defenseReportsBtn = new CandideToggleIconLabelButton("sword", IconFlag.SheetIcon, 50)
        {
            Text = StringDefinitions.GetString("Town_ReportCategory_Raids"),
            Padding = new CandideThickness(2, 2, 2, 3),
            LockWhenToggledOn = true,
            OnClickedSoundEvent = "event:/interface/navigate"
        };
        _defenseReportsBtn.IconLabel.Label.TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center;
        _defenseReportsBtn.IconLabel.Label.Padding = new CandideThickness(0, 0, 2, 0);
        _defenseReportsBtn.Clicked += (_, _) =>
        {
            if (_defenseReportsBtn.IsToggled) return;
            _defenseReportsBtn.IsToggled = true;
            _type = TownsReportType.DefenseReport;
            BuildUi();
            _dailyReportsBtn.IsToggled = false;
        };

        stackPanel.AddChild(_dailyReportsBtn);
        stackPanel.AddChild(_defenseReportsBtn);

        _tabsWindow.SetChild(stackPanel);

        // This is the type the first BuildUi call below uses to fill the list.
        _type = type;

        _listView.SelectedChanged += (_, element) =>
        {
            // A null selection, or a Tag that is not a Guid, clears the details pane. Header rows
            // added with AddNonItem carry no Tag and never reach the lookup.
            if (element == null || !Guid.TryParse(element.Tag, out Guid townId))
            {
                _descriptionView.UpdateInstanceData(_type, null);
                return;
            }

            if (_type == TownsReportType.Daily)
            {
                // Daily reports are a list, so this scans for the first report whose TownId
                // matches. If none matches, the pane is cleared below.
                foreach (var report in GameState.LastDayReports)
                {
                    if(report.TownId != townId) continue;
                    _descriptionView.UpdateInstanceData(_type, report);
                    return;
                }

                _descriptionView.UpdateInstanceData(_type, null);
            }
            else
            {
                // Raid reports are looked up directly by town id. The id is the key of the same
                // collection BuildUi walks.
                if (!GameState.RaidReports.TryGetValue(townId, out var report))
                {
                    _descriptionView.UpdateInstanceData(_type, null);
                    return;
                }
                _descriptionView.UpdateInstanceData(_type, report);
            }
        };

        _mainPanel.AddChild(_listView);
        _mainPanel.AddChild(_descriptionView);
        SetChild(_mainPanel);

        // BuildUi runs only after the list and details views are attached, so the window opens
        // already filled for the starting type.
        BuildUi();

        // Controller navigation chains tabs, list and details from left to right. Each handler
        // returns the RequestFocus result of the view it hands focus to.
        _listView.OnControllerNavigatedLeft = () =>
        {
            return _tabsWindow.RequestFocus();
        };

        _listView.OnControllerNavigatedRight = () =>
        {
            return _descriptionView.RequestFocus();
        };

        _descriptionView.OnControllerNavigatedLeft = () =>
        {
            return _listView.RequestFocus();
        };

        _tabsWindow.OnControllerNavigatedRight = () =>
        {
            return _listView.RequestFocus();
        };
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
        // The tabs window is shown on the same desktop, and only when this window has one.
        if (Desktop != null)
            _tabsWindow.Show(Desktop);
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
        _tabsWindow.Close();
    }

    private void BuildUi()
    {
        // Every rebuild clears the list first, so switching tabs never mixes daily and raid
        // entries.
        _listView.ClearAllItems();

        if (_type == TownsReportType.Daily)
        {
            Globals.Game.ClientEventBusManager.SendEvent("on-day-reports-opened", null);
            
            // The empty message replaces the day header. Otherwise the header takes its day from
            // the first report; for example, Day 12 becomes the format argument "12".
            if (GameState.LastDayReports.Count == 0)
            {
                _listView.AddNonItem(new CandideTextLabel()
                {
                    StringId = (StringId)"Town_DayReport_Empty",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Wrap = true,
                    Margin = new CandideThickness(0, 32, 0, 0)
                });
            }
            else
            {
                _listView.AddNonItem(new CandideIconLabel(IconFlag.SheetIcon)
                {
                    Text = StringDefinitions.GetFormatString("Town_DayReport", GameState.LastDayReports[0].Day.ToString()),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Icon = "new_day"
                });
                _listView.AddNonItem(new CandideHorizontalSeparator()
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new CandideThickness(0, 6)
                });
            }

            foreach (var report in GameState.LastDayReports)
            {
                // A report whose town cannot be found adds no row, so the list can be shorter than
                // LastDayReports.
                if (!GameState.TryGetTown(report.TownId, out var town)) continue;
                var item = new CandideRecipeListItem("town_core", IconFlag.MainSheetIcon)
                {
                    Text                = town.Model.GetLocalizedName(),
                    Tag                 = report.TownId.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                };
                _listView.AddItem(item);
            }
        }
        else
        {
            Globals.Game.ClientEventBusManager.SendEvent("on-raid-reports-opened", null);
            
            _listView.AddNonItem(new CandideIconLabel(IconFlag.SheetIcon)
            {
                StringId = (StringId)"Town_RaidReports",
                HorizontalAlignment = HorizontalAlignment.Center,
                Icon = "sword"
            });
            _listView.AddNonItem(new CandideHorizontalSeparator()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch, Margin = new CandideThickness(0, 6)
            });

            var hadAnyReports = false;
            foreach (var (townId, report) in GameState.RaidReports)
            {
                // Null entries in RaidReports are skipped and do not count as reports.
                if (report == null) continue;
                // The flag is set before the town lookup. If every non-null report's town is
                // missing, the list has no rows and shows no empty message.
                hadAnyReports = true;

                if (!GameState.TryGetTown(townId, out var town)) continue;
                var item = new CandideRecipeListItem("town_core", IconFlag.MainSheetIcon)
                {
                    Text                = town.Model.GetLocalizedName(),
                    Tag                 = townId.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                };
                _listView.AddItem(item);
            }

            if (!hadAnyReports)
            {
                _listView.AddNonItem(new CandideTextLabel()
                {
                    StringId = (StringId)"Town_RaidReports_Empty",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Wrap = true,
                    Margin = new CandideThickness(0, 32, 0, 0)
                });
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        // On non-widescreen displays, the left edge is pinned at 36 pixels before the base update
        // runs.
        if (!Globals.Widescreen) Left_Pixels = 36;

        base.Update(gameTime);
        
        var pos = CalculateScreenPosition();
        // The tabs window's right edge sits 9 scaled pixels past this window's left edge, so the
        // two overlap. For example, pos.X 100, width 80 and scale 2 give 100 − 80 + 18 = 38. Its
        // top is 50 scaled pixels below this window's top.
        _tabsWindow.Left = (int)(pos.X - _tabsWindow.Bounds.Width + (9*CandideUiSystem.Scale));
        _tabsWindow.Top = (int)(pos.Y + (50* CandideUiSystem.Scale));
    }

    /// <summary>
    /// Sets both toggles directly instead of raising Clicked, then rebuilds the list. It then
    /// selects the first row whose Tag parses to the target town id. A null target, or no matching
    /// row, leaves the selection as the rebuild left it.
    /// </summary>
    public void SetTarget(TownsReportType type, Guid? targetTownId)
    {
        _type = type;
        _defenseReportsBtn.IsToggled = type == TownsReportType.DefenseReport;
        _dailyReportsBtn.IsToggled = type == TownsReportType.Daily;
        BuildUi();

        if (targetTownId != null)
        {
            foreach (var item in _listView.Items)
            {
                // Rows with empty Tags, such as headers, are skipped before parsing. The parsed
                // Guid is compared with the nullable target, which is known to be non-null here.
                if (string.IsNullOrEmpty(item.Tag) || !Guid.TryParse(item.Tag, out Guid id) ||
                    id != targetTownId) continue;
                _listView.SelectedItem = item;
                break;
            }
        }
    }
}
