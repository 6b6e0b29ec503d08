/*
 * Draws one character skill as a slot: the skill icon, then a fixed-size progress bar with the
 * level number written over it. The skill's data is looked up once by SkillId, and both the bar
 * and the text are set only at construction. A tooltip is built on demand from the skill and its
 * data. In debug builds, holding Left Alt shows a "+5" button that adds enough experience for
 * about five levels to the local player's character.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Analytics;
using Shared.Data;
using Shared.Models.Skill;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class SkillDisplay : CandideHolderBase
{
    public SkillDisplay(CharacterSkill characterSkill)
    {
        Padding = new CandideThickness(3, 3, 4, 3);

        _skillData = SkillsDataBase.GetSkillOrMissing(characterSkill.SkillId);

        // The debug button's handler adds up five steps of the curve 100 × 1.1^(Level + i),
        // starting at the level when it runs. For example, at level 0 this gives 100 × (1 + 1.1 +
        // 1.21 + 1.331 + 1.4641) = 610.51, and adding 1 makes 611.51.
        _debugLevelUpButton.OnClickAction = () =>
            {
                var dummyExp = 0f;
                // The total is multiplied by 1 / ExperienceGainFactor. For example, a factor of 2
                // turns 611.51 into about 305.76 before it is passed to SkillsManager.
                var expRatio = 1f / characterSkill.ExperienceGainFactor;
                for (var i = 0; i < 5; i++)
                {
                    dummyExp += 100f * MathF.Pow(1.1f, characterSkill.Level + i);
                }

                dummyExp += 1;
                SkillsManager.AddExperienceToSkillType(GameState.LocalPlayer.Character.Character, characterSkill.SkillId, dummyExp * expRatio);
            };

        // Column 0 sizes itself to the icon, and column 1 takes the remaining width for the bar.
        var stackPanel = new CandideGrid()
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill,
            },
        };
        stackPanel.AddChild(new CandideIcon(IconFlag.HudA)
        {
            GridColumn = 0,
            Icon = _skillData.Icon,
            Margin = new CandideThickness(0, 0, 2, 0),
        });

        var bar = new CandidePanel
        {
            GridColumn = 1,
        };
        var progressBar = new CandideHorizontalProgressBar
        {
            Progress = characterSkill.Level >= 100
                           ? 1
                           : characterSkill.CurrentExperience / characterSkill.ExperienceRequiredToLevelUp,
            Height = 24,
            Width = 100,
        };
        var levelText = new CandideTextLabel
        {
            Text = characterSkill.Level.ToString(),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        bar.AddChild(progressBar);
        bar.AddChild(levelText);
        // The debug button is the last child of the bar panel, so it is drawn over the right edge
        // of the bar.
        bar.AddChild(_debugLevelUpButton);
        stackPanel.AddChild(bar);

        // The tooltip is built each time it is requested, so it reads characterSkill's values at
        // that moment rather than at construction.
        GetTooltipContent = () => CandideTooltipHelper.BuildSkillTooltip(characterSkill, _skillData);

        SetChild(stackPanel);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // Outside debug builds the button stays hidden, because Update never changes its initial
        // Visible = false.
        if (Globals.Debug)
        {
            _debugLevelUpButton.Visible = InputManager.Down(Keys.LeftAlt);
            // Visibility can change every frame, so the layout size is invalidated each time to
            // account for the button appearing or disappearing.
            _debugLevelUpButton.InvalidateMeasure();
        }
    }

    private readonly SkillData _skillData;
    private readonly CandideLabelButton _debugLevelUpButton = new(26)
    {
        Text = "+5",
        Visible = false,
        HorizontalAlignment = HorizontalAlignment.Right,
    };
}
