/*
 * Shows one quest's details: a title with an optional icon, a separator, and a scroll area holding
 * the translated description, one progress bar per objective and the rewards, with a claim button
 * or status text below. UpdateInstanceData drives everything. It rebuilds the scrolled content
 * only when the quest id changes. On every call it pushes per-objective amounts into the existing
 * bars by index and picks which turn-in control to show from the instance state and quest type.
 * The claim button sends a finish request for the last quest set.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.Helpers;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObteRa.MessageModels.Quests;
using Shared.Models.Quests;
using Shared.Text;
using Calratec;
using Calratec.CalratecUI;
using Calratec.Graphics;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework.Input;
using Shared.Data;
using Shared.Models.Quests.Objectives;
using HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using VerticalAlignment = Calratec.CandideUI.VerticalAlignment;
using Calratec.CandideUI.ObjectivesUi;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.ObjectivesUi
{
    public class QuestDescriptionComponent : CandidePanel
    {
        /// <summary>
        /// When true, WorldNpc quests that can be ended get the claim button instead of the altar
        /// hint; fixed once in the constructor.
        /// </summary>
        private readonly bool _allowAltarTurnIn;

        /// <summary>
        /// Right padding equal to the scrollbar width is repeated on the other parts, so their
        /// right edges line up with the scroll viewer's content.
        /// </summary>
        private readonly TranslationCenteredIconLabel _titleLabel = new(DorleZa.Shared.Graphics.IconFlag.DoubleHeight)
            { GridRow = 0, Padding = new(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0), Label = { TextStyle = CandideTextStyle.Title }, HorizontalAlignment = HorizontalAlignment.Center };

        private readonly CandideVerticalScrollViewer _scrollViewer = new()
            { GridRow = 2 };

        /// <summary>
        /// Its children are rebuilt per quest, one bar per objective in the quest's objective
        /// order, which the progress loop relies on when it fetches bars by index.
        /// </summary>
        private readonly CandideVerticalStackPanel _objectivesPanel = new()
            { GridRow = 3, Margin = new(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Stretch, DefaultColumnProportion = Proportion.Fill, Padding = new(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0)};
        
        private readonly CandideTextLabel _turnInText = new()
            { TextColor = StyleHelper.TextGreenColor, Visible = false, HorizontalAlignment = HorizontalAlignment.Center, Padding = new(6, 6, 6 + CandideVerticalScrollViewer.ScrollbarWidth, 6) };

        /// <summary>
        /// Sits in grid row 4 below the scroll viewer, so the claim button or hint is outside the
        /// scrolled content.
        /// </summary>
        private readonly CandideVerticalStackPanel _rewardAndTurnInPanel = new()
            { GridRow = 4, DefaultColumnProportion = Proportion.Fill, Padding = new(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0)};

        private readonly CandideLabelButton _turnInButton = new(160)
        {
            StringId = (StringId)"Quests_ClaimReward",
            Visible = false,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new(24, 4, 24 + CandideVerticalScrollViewer.ScrollbarWidth, 0),
            Padding = new(6),
            OnClickedSoundEvent = "event:/interface/navigate",
        };

        private readonly CandideVerticalStackPanel _contentPanel = new()
            { Padding = new(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0) };
        private readonly CandideGrid _mainGrid;
        private readonly QuestRewardsDisplay _rewardsDisplay = new QuestRewardsDisplay() { Margin = new(0, 12, CandideVerticalScrollViewer.ScrollbarWidth, 0) };
        
        /// <summary>
        /// Last quest passed to UpdateInstanceData; null until the first call, which forces the
        /// first rebuild.
        /// </summary>
        private QuestData _quest;

        public string TitleText { get => this._titleLabel.Text; set => this._titleLabel.Text = value; }

        public string TitleIcon
        {
            get => this._titleLabel.Icon;
            set
            {
                // Returning early on an unchanged icon skips resetting scale and flags.
                if(this._titleLabel.Icon == value)
                    return;

                // God portraits are drawn at one third scale (0.33333) with their own flag; other
                // icons are drawn at full scale to the right of the text.
                if (IconHelper.IsIconGodPortrait(value))
                {
                    this._titleLabel.CandideIcon.Scale = new Vector2(0.33333f);
                    this._titleLabel.CandideIcon.IconFlags = IconFlag.GodPortrait;
                }
                else
                {
                    this._titleLabel.CandideIcon.Scale = Vector2.One;
                    this._titleLabel.CandideIcon.IconFlags = IconFlag.IconRightOfText;
                }
                
                this._titleLabel.Icon = value;
                // A null value hides the icon slot.
                this._titleLabel.HideIcon = value is null;
            }
        }

        public string SelectedQuestId => this._quest?.Id;

        public QuestDescriptionComponent(bool allowAltarTurnIn = false)
        {
            this._allowAltarTurnIn = allowAltarTurnIn;
            // The handler reads _quest at click time, so it targets the quest most recently shown;
            // before any quest is set it does nothing.
            this._turnInButton.OnClickAction = () =>
            {
                if (this._quest is null)
                    return;

                QuestsService.SendTryFinishQuest(new FinishQuestMessage() { Type = this._quest.QuestType, QuestId = this._quest.Id });
            };
            this._rewardAndTurnInPanel.AddChild(this._turnInButton);
            this._rewardAndTurnInPanel.AddChild(this._turnInText);
            
            // Six rows: title, separator, the scroll viewer as the only Fill row taking the
            // leftover height, then auto rows for the remaining panels.
            this._mainGrid = new CandideGrid() { DefaultColumnProportion = Proportion.Fill, HorizontalAlignment = HorizontalAlignment.Stretch, RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Fill, Proportion.Auto, Proportion.Auto, Proportion.Auto } };
            this._mainGrid.AddChild(this._titleLabel);
            this._mainGrid.AddChild(new CandideHorizontalSeparator()
                { HorizontalAlignment = HorizontalAlignment.Stretch, GridRow = 1, Margin = new(0, 6, CandideVerticalScrollViewer.ScrollbarWidth, 6)});
            this._scrollViewer.SetChild(this._contentPanel);
            this._mainGrid.AddChild(this._scrollViewer);
            this._mainGrid.AddChild(this._rewardAndTurnInPanel);

            this.AddChild(this._mainGrid);
        }

        public void UpdateInstanceData(QuestData quest, QuestInstanceModel questInstance)
        {
            // Rebuild only on first use or a different quest id; repeated calls for the same quest
            // reuse the existing bars and only refresh amounts.
            if (this._quest is null || quest.Id != this._quest.Id)
            {
                this._quest = quest;
                this.TitleText = this._quest.Name.GetTranslation();
                this.TitleIcon = this._quest.IconId;
                
                // Clearing also detaches the objectives panel and rewards display. They are
                // re-added after the description, so the order is description, objectives,
                // rewards.
                this._contentPanel.ClearChildren();
                if (this._quest.Description is { } description)
                {
                    this._contentPanel.AddChild(TextToUiElementsHelper.ParseString(description.GetTranslation()));
                }

                this._rewardsDisplay.SetQuest(quest);

                this._objectivesPanel.ClearChildren();
                foreach (var (_,objective) in this._quest.Objectives)
                {
                    this._objectivesPanel.AddChild(new QuestObjectiveProgressBar(objective)
                        { HorizontalAlignment = HorizontalAlignment.Stretch, Padding = new(0,2,0,2) });
                }

                this._contentPanel.AddChild(this._objectivesPanel);
                this._contentPanel.AddChild(this._rewardsDisplay);

            }

            var finishedObjectives = 0;
            for (var index = 0; index < quest.Objectives.Count; index++)
            {
                var (key, value) = quest.Objectives[index];
                // Without an instance, every objective shows its target amount as progress, so it
                // reads as complete; for example, a target of 10 with no instance gives 10 of 10.
                var amount = questInstance is null ? value.TargetAmount : value.GetAmount(questInstance, key);

                ((QuestObjectiveProgressBar) this._objectivesPanel.GetChild(index)).UpdateData(value, amount);

                if (amount >= value.TargetAmount)
                    finishedObjectives++;
            }

            // Turn-in controls appear only when the instance reports CanBeEnded; any other state
            // or a null instance hides both.
            if (questInstance is { State: QuestState.CanBeEnded })
            {
                switch (quest.QuestType)
                {
                    // WorldNpc shows the button when altar turn-in is allowed and an altar hint
                    // otherwise. Personal always gets the button. WorldDirectOrRemote only shows a
                    // ready-for-turn-in text.
                    case QuestType.WorldNpc:
                        if (this._allowAltarTurnIn)
                        {
                            this.EnableTurnInButton();
                        }
                        else
                        {
                            this.EnableTurnInText((StringId)"Quests_TurnInAtAnAltar");
                        }
                        break;
                    case QuestType.Personal:
                        this.EnableTurnInButton();
                        break;
                    case QuestType.WorldDirectOrRemote:
                        this.EnableTurnInText((StringId)"Quests_NpcReadyForTurnIn");
                        break;
                    // Citizen quests and unknown types throw, so callers must not pass them with a
                    // CanBeEnded instance.
                    case QuestType.CitizenQuest:
                        throw new System.NotSupportedException("No support yet for citizen quests");
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }

            }
            else
            {
                this._turnInText.Visible = false;
                this._turnInButton.Visible = false;
            }
        }

        /// <summary>
        /// The button and the text are exclusive: each helper hides the other control before
        /// showing its own.
        /// </summary>
        private void EnableTurnInButton()
        {
            this._turnInText.Visible = false;
            this._turnInButton.Visible = true;
        }

        private void EnableTurnInText(StringId text)
        {
            this._turnInButton.Visible = false;
            this._turnInText.StringId = text;
            this._turnInText.Visible = true;
        }
    }
}
