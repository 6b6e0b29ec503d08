/*
 * Builds the body of a town report panel: a title row with the town's name, a separator, and a
 * scrolling list of lines rebuilt from a TownReportSummaryModel on each UpdateView call.
 * UpdateView clears the list and resolves the town through GameState. It then picks a headline
 * string from the report type and overall outcome, and appends rows for each citizen event: death,
 * loyalty change, new injury aura, and for day reports also job level-ups and hunger. Every event
 * row comes from CreateCitizenSummaryDisplay, which lays out a citizen icon, an optional
 * home-building icon and wrapped text in a three-column grid.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Towns;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Auras;
using Shared.Models.Town;
using Shared.Text;

namespace Calratec.CandideUI.TownReport;

public class TownReportDescriptionComponent : CandidePanel
{
    /// <summary>
    /// Reads and writes the title label directly; UpdateView overwrites it with the town name
    /// whenever the town resolves, so a value set here lasts only until the next successful update.
    /// </summary>
    public string TitleText
    {
        get => _titleLabel.Text;
        set => _titleLabel.Text = value;
    }

    /// <summary>
    /// Sits in row 0 of _mainGrid; the "town_core" icon never changes, and only the text is
    /// replaced per report.
    /// </summary>
    private readonly CandideIconLabel _titleLabel = new(IconFlag.Small)
    {
        GridRow = 0,
        Label =
        {
            TextStyle = CandideTextStyle.MainBig,
        },
        Icon = "town_core",
    };

    private readonly CandideGrid _mainGrid;

    /// <summary>
    /// Placed in grid row 2, the only Fill row of _mainGrid, so a long report scrolls inside the
    /// remaining height instead of growing the panel.
    /// </summary>
    private readonly CandideVerticalScrollViewer _scrollViewer = new()
    {
        GridRow = 2,
    };

    /// <summary>
    /// Receives every report line; UpdateView empties it first and then refills it.
    /// </summary>
    private readonly CandideVerticalStackPanel _contentPanel = new()
    {
        Padding = new CandideThickness(6),
        DefaultColumnProportion = Proportion.Fill,
    };

    /// <summary>
    /// Holds the last report passed to UpdateView, including null.
    /// </summary>
    private TownReportSummaryModel _report;

    public TownReportDescriptionComponent()
    {
        // Six rows: title (0), separator (1), scroll area (2) taking all leftover height, then
        // three Auto rows that the constructor puts nothing into.
        _mainGrid = new CandideGrid
        {
            DefaultColumnProportion = Proportion.Fill,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            RowsProportions =
            {
                Proportion.Auto,
                Proportion.Auto,
                Proportion.Fill,
                Proportion.Auto,
                Proportion.Auto,
                Proportion.Auto,
            },
        };

        // The content panel lives inside the scroll viewer, so rows added by UpdateView scroll as
        // one list.
        _scrollViewer.SetChild(_contentPanel);

        _mainGrid.AddChild(_titleLabel);
        _mainGrid.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 1,
            Margin = new CandideThickness(0, 6, 0, 6),
        });
        _mainGrid.AddChild(_scrollViewer);
        AddChild(_mainGrid);
    }

    /// <summary>
    /// The list is cleared before the null and town checks. A null report, or a TownId that
    /// GameState cannot resolve, leaves an empty list while the title keeps its previous text.
    /// Every type other than TownDay is handled as a raid report by the default branch.
    /// </summary>
    public void UpdateView(TownsReportType type, TownReportSummaryModel report)
    {
        _report = report;
        _contentPanel.ClearChildren();
        if (_report == null || !GameState.TryGetTown(_report.TownId, out var town))
            return;

        _titleLabel.Text = town.Model.GetLocalizedName();
        string key;
        switch (type)
        {
            case TownsReportType.TownDay:
            {
                // Only Success and Fail map to a key; any other OverallSummary throws
                // ArgumentOutOfRangeException after the title has been set and the list already
                // cleared.
                key = _report.OverallSummary switch
                {
                    OverallSummary.Success => "Town_TownDayReport_Success",
                    OverallSummary.Fail => "Town_TownDayReport_Fail",
                    _ => throw new ArgumentOutOfRangeException(),
                };

                // The headline is centered and wraps; its 12-unit bottom margin separates it from
                // the first citizen row.
                _contentPanel.AddChild(new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString(key, town.Model.GetLocalizedName()),
                    Wrap = true,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                    Margin = new CandideThickness(0, 0, 0, 12),
                });

                // Rows follow the order of CitizenSummaries. One citizen can yield several rows
                // (loyalty, each new aura, each job level, hunger), but a dead citizen yields only
                // the death row because of the continue.
                foreach (var citizenSummary in _report.CitizenSummaries)
                {
                    if (citizenSummary.IsDead)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenStarvedToDeath",
                                citizenSummary.CitizenName.GetTranslation())));
                        continue;
                    }

                    // A delta of exactly zero adds no loyalty row. The "0.#" format keeps at most
                    // one decimal and drops a trailing zero, so 3.0 prints "3" and 1.5 prints
                    // "1.5". The Lost text receives the negative value with its minus sign, e.g.
                    // "-2".
                    if (citizenSummary.SurvivalLoyaltyDelta > 0)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenLoyaltyGained",
                                citizenSummary.CitizenName.GetTranslation(),
                                citizenSummary.SurvivalLoyaltyDelta.ToString("0.#"))));
                    }
                    else if (citizenSummary.SurvivalLoyaltyDelta < 0)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenLoyaltyLost",
                                citizenSummary.CitizenName.GetTranslation(),
                                citizenSummary.SurvivalLoyaltyDelta.ToString("0.#"))));
                    }

                    // An aura id missing from CitizenAuraDatabase logs a warning and adds a plain
                    // "ERROR" label instead of throwing, then moves on to the next aura.
                    foreach (var newAuraId in citizenSummary.NewAuraIds)
                    {
                        var aura = CitizenAuraDatabase.GetAuraOrNull(newAuraId);
                        if (aura == null)
                        {
                            WarningHelper.Warning("Unknown citizen aura " + newAuraId);
                            _contentPanel.AddChild(new CandideTextLabel
                            {
                                Text = "ERROR",
                            });
                            continue;
                        }

                        // Injury is the only aura type with report text; every other type takes
                        // the same warning-and-"ERROR" path as an unknown id.
                        switch (aura.Type)
                        {
                            case CitizenAuraType.Injury:
                                _contentPanel.AddChild(
                                    CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                        StringDefinitions.GetFormatString("Town_Report_CitizenInjured",
                                            citizenSummary.CitizenName.GetTranslation())));
                                break;
                            default:
                                WarningHelper.Warning("Unexpected citizen aura " + newAuraId);
                                _contentPanel.AddChild(new CandideTextLabel
                                {
                                    Text = "ERROR",
                                });
                                break;
                        }
                    }

                    // NewJobsLevels may be null and is then skipped. Each entry adds one level-up
                    // row. GetJobOrMissing still returns an object for an unknown id, and the job
                    // name is chosen by the citizen's Appearance.IsMale.
                    if (citizenSummary.NewJobsLevels != null)
                    {
                        foreach (var (jobId, level) in citizenSummary.NewJobsLevels)
                        {
                            var jobData = JobDataBase.GetJobOrMissing(jobId);
                            _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                StringDefinitions.GetFormatString("Town_Report_CitizenLeveledUp",
                                    citizenSummary.CitizenName.GetTranslation(), level.ToString(),
                                    jobData.GetName(citizenSummary.Appearance.IsMale))));
                        }
                    }

                    // The `is > 0` pattern is false both for null and for values at or below zero,
                    // so hunger is read only when a positive value exists. WellFed adds no row,
                    // and a status outside the four listed throws.
                    if (citizenSummary.NewHunger is > 0)
                    {
                        switch (CitizenHungerDisplay.GetHungerStatus(citizenSummary.NewHunger.Value))
                        {
                            case CitizenHungerDisplay.CitizenHungerStatus.WellFed:
                                break;
                            case CitizenHungerDisplay.CitizenHungerStatus.Peckish:
                                _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                    StringDefinitions.GetFormatString("Town_Report_CitizenPeckish",
                                        citizenSummary.CitizenName.GetTranslation())));
                                break;
                            case CitizenHungerDisplay.CitizenHungerStatus.Hungry:
                                _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                    StringDefinitions.GetFormatString("Town_Report_CitizenHungry",
                                        citizenSummary.CitizenName.GetTranslation())));
                                break;
                            case CitizenHungerDisplay.CitizenHungerStatus.Starving:
                                _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                    StringDefinitions.GetFormatString("Town_Report_CitizenStarving",
                                        citizenSummary.CitizenName.GetTranslation())));
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                break;
            }
            default:
            {
                // Raid branch. An unknown RaidId returns with the town name already in the title
                // but an empty list.
                var raidData = RaidDataBase.GetRaidOrNull(_report.RaidId);
                if (raidData == null)
                    return;

                // Same outcome mapping as the day report, but with raid keys; other values throw
                // after the list was cleared.
                key = _report.OverallSummary switch
                {
                    OverallSummary.Success => "Town_TownRaidReport_Success",
                    OverallSummary.Fail => "Town_TownRaidReport_Fail",
                    _ => throw new ArgumentOutOfRangeException(),
                };

                // The raid headline also receives the raid's indefinite name form, translated, as
                // a second format argument.
                _contentPanel.AddChild(new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString(key, town.Model.GetLocalizedName(), raidData.NameIndefiniteFormKey.GetTranslation()),
                    Wrap = true,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                    Margin = new CandideThickness(0, 0, 0, 12),
                });

                // Despite its name, `first` becomes true once a citizen has been processed, so the
                // 12-unit spacer goes between citizen groups and never before the first. For
                // example, three citizens get two spacers.
                var first = false;
                foreach (var citizenSummary in _report.CitizenSummaries)
                {
                    if (first)
                    {
                        _contentPanel.AddChild(new CandidePanel { Height = 12 });
                    }
                    first = true;
                    // Raid deaths use the Killed text instead of the starvation text, and raid
                    // reports add no job-level or hunger rows.
                    if (citizenSummary.IsDead)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenKilled",
                                citizenSummary.CitizenName.GetTranslation())));
                        continue;
                    }

                    if (citizenSummary.SurvivalLoyaltyDelta > 0)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenLoyaltyGained",
                                citizenSummary.CitizenName.GetTranslation(),
                                citizenSummary.SurvivalLoyaltyDelta.ToString("0.#"))));
                    }
                    else if (citizenSummary.SurvivalLoyaltyDelta < 0)
                    {
                        _contentPanel.AddChild(CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                            StringDefinitions.GetFormatString("Town_Report_CitizenLoyaltyLost",
                                citizenSummary.CitizenName.GetTranslation(),
                                citizenSummary.SurvivalLoyaltyDelta.ToString("0.#"))));
                    }

                    foreach (var newAuraId in citizenSummary.NewAuraIds)
                    {
                        var aura = CitizenAuraDatabase.GetAuraOrNull(newAuraId);
                        if (aura == null)
                        {
                            WarningHelper.Warning("Unknown citizen aura " + newAuraId);
                            _contentPanel.AddChild(new CandideTextLabel
                            {
                                Text = "ERROR",
                            });
                            continue;
                        }

                        switch (aura.Type)
                        {
                            case CitizenAuraType.Injury:
                                _contentPanel.AddChild(
                                    CreateCitizenSummaryDisplay(citizenSummary.HomeBuildingId,
                                        StringDefinitions.GetFormatString("Town_Report_CitizenInjured",
                                            citizenSummary.CitizenName.GetTranslation())));
                                break;
                            default:
                                WarningHelper.Warning("Unexpected citizen aura " + newAuraId);
                                _contentPanel.AddChild(new CandideTextLabel
                                {
                                    Text = "ERROR",
                                });
                                break;
                        }
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Columns are Auto, Auto, Fill: the citizen icon goes in column 0, the home-building icon in
    /// column 1, and the wrapping text fills column 2. The 9-unit bottom margin spaces consecutive
    /// rows.
    /// </summary>
    private CandideUiElement CreateCitizenSummaryDisplay(Guid? homeBuildingId, string text)
    {
        var panel = new CandideGrid
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Auto,
                Proportion.Fill,
            },
            Margin = new CandideThickness(3, 3, 3, 9),
        };

        panel.AddChild(new CandideIcon(IconFlag.Tiny)
        {
            Icon = "ui:citizen",
        });

        // The building icon is added only when a home id is present and GameState still knows that
        // building; otherwise column 1 has no child and the text follows the citizen icon.
        if (homeBuildingId.HasValue &&
            GameState.TryGetBuilding(homeBuildingId.Value, out var homeBuilding))
        {
            // GetConstructionOrMissing still yields an icon id for an unknown construction id, so
            // the row is built in either case.
            var construction = ConstructionDataBase.GetConstructionOrMissing(homeBuilding.Model.ConstructionId);
            panel.AddChild(new CandideIcon(IconFlag.Small)
            {
                GridColumn = 1,
                Icon = construction.IconId,
                Scale = new Microsoft.Xna.Framework.Vector2(0.75f),
            });
        }

        panel.AddChild(new CandideTextLabel
        {
            Text = text,
            Wrap = true,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 2,
        });

        return panel;
    }
}
