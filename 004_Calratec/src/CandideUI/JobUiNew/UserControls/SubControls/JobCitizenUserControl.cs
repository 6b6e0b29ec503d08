/*
 * Shows the citizen assigned to a job, or a fixed-size hint panel saying none is assigned. The
 * constructor builds both panels but attaches only the hint. SetState swaps the main panel in when
 * a citizen first resolves and swaps the hint back when none does. Each time, it refreshes the
 * name, job title, portrait, level numeral, hunger icon, experience bar with its label and
 * tooltip, and stats grid from CitizenDisplayData built from the citizen. _citizenId records which
 * panel is attached, so repeated calls for a citizen do not rebuild the children.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;
using Calratec.GameModels;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Text;
using TranslationCenteredTextLayout = Calratec.CandideUI.Components.TranslationCenteredTextLayout;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class JobCitizenUserControl : CandidePanel
{
    /// <summary>
    /// The citizen view is built once and reattached by SetState rather than recreated.
    /// </summary>
    private readonly CandideVerticalStackPanel _mainPanel = new();
        
    private readonly PortraitViewSheet _citizenPortrait;
    private readonly TranslationCenteredTextLayout _nameLabel;
    private readonly TranslationCenteredTextLayout _titleLabel;
    private readonly TooltipHorizontalProgressBar _xpBar;
    private readonly TranslationCenteredTextLayout _xpLabel;
    private readonly RomanNumeral _levelLabel;
    private readonly CandideIcon _hungerIcon;
    private readonly CitizenMinimalStatsGrid _statsPanel;
    /// <summary>
    /// This is null while the hint panel is the child; a value means _mainPanel is attached.
    /// </summary>
    private Guid? _citizenId;
        
    /// <summary>
    /// The hint panel has a fixed 180 by 230 size, and its wrapping labels break lines inside that
    /// width.
    /// </summary>
    private readonly CandidePanel _noCitizenPanel = new()
    {
        Width = 180,
        Height = 230
    };

    public JobCitizenUserControl()
    {
        _citizenPortrait = new PortraitViewSheet(PortraitSize.Big)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 6, 0, 0)
        };

        // The level numeral and hunger icon are children of the portrait, so they draw over it.
        // The negative right and bottom padding pushes the numeral past the portrait's corner.
        _levelLabel = new RomanNumeral(RomanNumeralVariant.Medium)
        {
            Number = 0,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, -5, -5)
        };

        _hungerIcon = new CandideIcon(IconFlag.Cover)
        {
            Icon = "ui:citizen_food_penalty"
        };
            
        _citizenPortrait.AddChild(_levelLabel);
        _citizenPortrait.AddChild(_hungerIcon);

        _nameLabel = new TranslationCenteredTextLayout(expectedSize: new(144, 22))
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            TextStyle = CandideTextStyle.Title,
            TextAlign = TextHorizontalAlignment.Center,
        };

        // This label stays hidden until SetState finds a job name that is not blank.
        _titleLabel = new TranslationCenteredTextLayout()
        {
            Margin = new CandideThickness(2, 0, 2, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            Visible = false,
            TextStyle = CandideTextStyle.Subtitle,
            TextAlign = TextHorizontalAlignment.Center
        };
            
        _xpBar = new TooltipHorizontalProgressBar
        {
            Height = 22,
            Width = 130,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 3, 0, 0)
        };
            
        _xpLabel = new TranslationCenteredTextLayout
        {
            Width = 126,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center
        };
        // The experience label sits inside the bar, so its text is drawn over the progress fill.
        _xpBar.SetChild(_xpLabel);

        _statsPanel = new CitizenMinimalStatsGrid()
        {
            Margin = new CandideThickness(0, 6)
        };

        _mainPanel.AddChild(_nameLabel);
        _mainPanel.AddChild(_titleLabel);
        _mainPanel.AddChild(_citizenPortrait);
        _mainPanel.AddChild(_xpBar);
        _mainPanel.AddChild(_statsPanel);

        var noCitizenStackPanel = new CandideVerticalStackPanel()
        {
            VerticalAlignment = VerticalAlignment.Center,
        };
        noCitizenStackPanel.AddChild(new CandideTextLabel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            TextStyle = CandideTextStyle.Main,
            TextAlign = TextHorizontalAlignment.Center,
            Text = StringDefinitions.GetString("Job_NoCitizenAssigned"),
            Wrap = true,
            Margin = new CandideThickness(0, 0, 0, 12),
        });
        
        noCitizenStackPanel.AddChild(new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Padding = new CandideThickness(6, 0),
            TextStyle = CandideTextStyle.Main,
            VerticalAlignment = VerticalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center,
            Text = StringDefinitions.GetString("Job_AssignCitizen_Tutorial"),
            Wrap = true,
        });
        _noCitizenPanel.AddChild(noCitizenStackPanel);
        AddChild(_noCitizenPanel);
    }

    public void SetState(Guid? citizenId)
    {
        // Without an id, or with an id that resolves to no active citizen, the hint panel is
        // shown. _citizenId is reset here, so a later valid id swaps the main panel back in.
        if (!citizenId.HasValue || !GameState.TryGetActiveCitizen(citizenId.Value, out var citizen))
        {
            _citizenId = null;
            ClearChildren();
            AddChild(_noCitizenPanel);
            return;
        }

        // Only a switch from no citizen to a citizen swaps the children. Moving from one citizen
        // to another keeps _mainPanel attached and just refreshes its contents.
        if (!_citizenId.HasValue)
        {
            ClearChildren();
            AddChild(_mainPanel);
        }
        
        _citizenId = citizenId;
        var displayData = CitizenDisplayData.FromCitizen(citizen);

        _citizenPortrait.SetDisplay(displayData);
        _nameLabel.StringId = displayData.Name;
        if (string.IsNullOrWhiteSpace(displayData.JobName))
        {
            _titleLabel.Visible = false;
        }
        else
        {
            _titleLabel.Visible = true;
            _titleLabel.Text = displayData.JobName;
        }

        _levelLabel.Number = displayData.Level;
        // The hunger icon shows for any positive hunger value.
        _hungerIcon.Visible = citizen.Model.CurrentHunger > 0;

        // When CurrentMaximumJobLevel has no value, this lifted comparison is false, so a citizen
        // with no cap is never treated as maxed.
        var maxedLevel = displayData.Level >= displayData.CurrentMaximumJobLevel;
        
        // For 30 experience out of 120 required, the bar sits at 0.25. A maxed citizen is forced
        // to a full bar whatever the ratio.
        _xpBar.Progress = displayData.CurrentExperience / displayData.ExperienceRequiredToLevelUp;
        _xpBar.TooltipHasBeenUpdated = true;
        if (maxedLevel)
        {
            _xpBar.Progress = 1f;
        }
        
        // With a cap, the label shows level against cap: level 3 with cap 5 formats
        // "Citizens_JobLevelBar" with "3" and "5". Without a cap, experience numbers are shown
        // instead.
        if (displayData.CurrentMaximumJobLevel is { } currentMaximumLevel)
        {
            _xpLabel.Text = StringDefinitions.GetFormatString("Citizens_JobLevelBar", displayData.Level.ToString(), currentMaximumLevel.ToString());
            
            // The lambda captures this call's displayData and maxedLevel, so the tooltip keeps
            // showing those values until a later call replaces it. It picks one of four layouts:
            // maxed with a next cap, maxed without one, not maxed with a next cap, and not maxed
            // without one. The info line ends every layout.
            _xpBar.GetTooltipContent = () =>
            {
                if (maxedLevel)
                {
                    // A higher cap exists, so the upgrade line naming it is added after the yellow
                    // heading.
                    if (displayData.NextMaximumJobLevel is { } nextMaximumLevel)
                    {
                        return
                        [
                            new CandideTextLabel
                            {
                                StringId = "Citizens_MaxLevelForBuilding_Tooltip",
                                TextColor = StyleHelper.TextYellowColor
                            },
                            new CandideTextLabel
                            {
                                Text = StringDefinitions.GetFormatString("Citizens_JobLevelBar_Description_Upgrade", nextMaximumLevel.ToString()),
                                Wrap = true
                            },
                            new CandideTextLabel
                            {
                                StringId = "Citizens_JobLevelBar_Description_Info",
                                Wrap = true
                            }
                        ];
                    }
                
                    return
                    [
                        new CandideTextLabel
                        {
                            StringId = "Citizens_MaxLevelForBuilding_Tooltip",
                            TextColor = StyleHelper.TextYellowColor
                        },
                        new CandideTextLabel
                        {
                            StringId = "Citizens_JobLevelBar_Description_Info",
                            Wrap = true
                        }
                    ];
                }

                // For a citizen who is not maxed, experience progress comes first, in the same
                // yellow as the maxed heading.
                if (displayData.NextMaximumJobLevel is { } nextMaximumJobLevel)
                {
                    return
                    [
                        new CandideTextLabel
                        {
                            // Current experience is rounded by the "0." format, while the
                            // requirement is rounded up first, so a requirement of 119.2 shows as
                            // 120.
                            Text = StringDefinitions.GetFormatString("Citizens_JobLevelBar_Description_Experience", $"{displayData.CurrentExperience:0.}", $"{MathF.Ceiling(displayData.ExperienceRequiredToLevelUp):0.}"),
                            TextColor = StyleHelper.TextYellowColor
                        },
                        new CandideTextLabel
                        {
                            Text = StringDefinitions.GetFormatString("Citizens_JobLevelBar_Description_Upgrade", nextMaximumJobLevel.ToString()),
                            Wrap = true
                        },
                        new CandideTextLabel
                        {
                            StringId = "Citizens_JobLevelBar_Description_Info",
                            Wrap = true
                        }
                    ];
                }

                return
                [
                    new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("Citizens_JobLevelBar_Description_Experience", $"{displayData.CurrentExperience:0.}", $"{MathF.Ceiling(displayData.ExperienceRequiredToLevelUp):0.}"),
                        TextColor = StyleHelper.TextYellowColor
                    },
                    new CandideTextLabel
                    {
                        StringId = "Citizens_JobLevelBar_Description_Info",
                        Wrap = true
                    }
                ];
            };
        }
        else
        {
            // Without a cap, the label itself shows current and required experience, rounded the
            // same way as the tooltip.
            _xpLabel.Text = StringDefinitions.GetFormatString("Citizens_XP", $"{displayData.CurrentExperience:0.}", $"{MathF.Ceiling(displayData.ExperienceRequiredToLevelUp):0.}");
        }
        
        // Stats are refreshed on every call, whether the citizen is the same or new.
        _statsPanel.UpdateStats(displayData.CitizenStats);
    }
}
