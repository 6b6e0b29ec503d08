/*
 * Shows the tracked quest in a compact stack: title, translated description, one progress bar per
 * objective, a claim button and the rewards. SetQuest rebuilds these only for a new quest id and
 * otherwise pushes new amounts into the existing bars by index. It then chooses between showing
 * the objectives and showing the claim button, based on completion and quest type, and sets the
 * parent's IsHud flag to match. While mounted, it listens for world and personal quest changes and
 * reruns SetQuest with the stored instance, looking the quest data up again by id.
 */
using System;
using Calratec.CalratecUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.Graphics;
using Calratec.CalratecUI.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using ObteRa.MessageModels.Quests;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;
using Shared.Text;
using HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment;
using Calratec.CandideUI.ObjectivesUi;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.ObjectivesUi
{
    public class QuestDisplayTrackingController : CandideVerticalStackPanel
    {
        /// <summary>
        /// Null until the first SetQuest; the click handler and the change handlers do nothing
        /// while it is null.
        /// </summary>
        private QuestInstanceModel _questInstance;
        private readonly CandideVerticalStackPanel _mainGrid = new()
        { HorizontalAlignment = HorizontalAlignment.Stretch, DefaultColumnProportion = Proportion.Fill };

        private readonly TranslationCenteredTextLayout _titleLabel = new()
        {
            TextStyle = CandideTextStyle.Title,
            GridRow = 0,
            Padding = new(0, 6, 0, 16)
        };
        /// <summary>
        /// A panel rather than a label, because the description is parsed into UI elements that are
        /// added as its child.
        /// </summary>
        private readonly CandidePanel _descriptionLabel = new() { GridRow = 1, Padding = new(0, 0, 0, 6) };

        private readonly CandideVerticalStackPanel _objectivesPanel = new()
        { GridRow = 2, HorizontalAlignment = HorizontalAlignment.Stretch, DefaultColumnProportion = Proportion.Fill };

        /// <summary>
        /// Hidden by default; only SetQuest shows it, for a Personal quest whose objectives are all
        /// complete.
        /// </summary>
        private readonly CandideLabelButton _turnInButton = new(160)
        {
            StringId = (StringId)"Quests_ClaimReward",
            Visible = false,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new(24, 4, 24, 0),
            Padding = new(6),
            OnClickedSoundEvent = "event:/interface/navigate",
        };

        private readonly QuestRewardsDisplay _rewardDisplay =
            new QuestRewardsDisplay() { Margin = new(0, 12, 0, 0) };

        public QuestDisplayTrackingController()
        {
            this.DefaultColumnProportion = Proportion.Fill;
            // Looks the quest data up by the instance's quest id at click time; if no entry is
            // found, nothing is sent.
            this._turnInButton.OnClickAction = () =>
            {
                if (this._questInstance is null)
                    return;

                var questData = QuestsDataBase.GetQuestOrNull(this._questInstance.QuestId);
                if (questData is null)
                    return;

                QuestsService.SendTryFinishQuest(new FinishQuestMessage() { Type = questData.QuestType, QuestId = questData.Id });
            };
            this._mainGrid.AddChild(this._titleLabel);
            this._mainGrid.AddChild(this._descriptionLabel);
            this._mainGrid.AddChild(this._objectivesPanel);
            this._mainGrid.AddChild(this._turnInButton);
            this._mainGrid.AddChild(this._rewardDisplay);
            this.AddChild(this._mainGrid);
        }

        protected override void OnMount()
        {
            base.OnMount();
            QuestsManager.PersonalQuestsChanged += this.QuestsManagerOnPersonalQuestsChanged;
            QuestsManager.WorldQuestsChanged += this.QuestsManagerOnWorldQuestsChanged;
        }

        private void QuestsManagerOnWorldQuestsChanged(GameStateWorldQuestsChangedArgs args)
        {
            this.OnQuestsUpdated();
        }

        private void QuestsManagerOnPersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args)
        {
            this.OnQuestsUpdated();
        }

        protected override void OnDismount()
        {
            base.OnDismount();
            QuestsManager.PersonalQuestsChanged -= this.QuestsManagerOnPersonalQuestsChanged;
            QuestsManager.WorldQuestsChanged -= this.QuestsManagerOnWorldQuestsChanged;
        }

        private void OnQuestsUpdated()
        {
            if (this._questInstance is not null)
            {
                // Passes the stored instance back in, so the id check in SetQuest matches and only
                // amounts and turn-in visibility are refreshed.
                this.SetQuest(QuestsDataBase.GetQuestOrMissing(this._questInstance.QuestId),  this._questInstance);
            }
        }

        public void SetQuest(QuestData questData, QuestInstanceModel quest)
        {
            // The layout is rebuilt only when a different quest id arrives. The same id only
            // refreshes progress from the new instance object.
            if (this._questInstance is null || quest.QuestId != this._questInstance.QuestId)
            {
                this._questInstance = quest;
                this._titleLabel.Text = questData.Name.GetTranslation();
                this._descriptionLabel.ClearChildren();
                if (questData.Description is { } description)
                {
                    // Parsed with an explicit main text style and normal text colour.
                    this._descriptionLabel.AddChild(TextToUiElementsHelper.ParseString(description.GetTranslation(), new UiArgs()
                        { TextStyle = CandideTextStyle.Main, TextColor = StyleHelper.TextNormalColor }));
                }

                this._objectivesPanel.ClearChildren();

                foreach (var (_, objective) in questData.Objectives)
                {
                    this._objectivesPanel.AddChild(new QuestObjectiveProgressBar(objective)
                    { Padding = new(0,2,0,2), HorizontalAlignment = HorizontalAlignment.Stretch });
                }

                this._rewardDisplay.SetQuest(questData);
            }

            this._questInstance = quest;

            // Counts objectives whose amount has reached its target; amounts above the target also
            // count as finished.
            var finishedObjectives = 0;
            for (var index = 0; index < questData.Objectives.Count; index++)
            {
                var (key,value) = questData.Objectives[index];
                // Progress is read from the stored instance, which is the latest one passed in for
                // this quest id.
                var amount = value.GetAmount(this._questInstance, key);
                ((QuestObjectiveProgressBar)this._objectivesPanel.GetChild(index)).UpdateData(value, amount);

                if (amount >= value.TargetAmount)
                    finishedObjectives++;
            }

            // Example: three objectives at 5 of 5, 2 of 2 and 1 of 4 give finishedObjectives 2,
            // which is not 3. The else branch then keeps the objectives visible and the button
            // hidden.
            if (finishedObjectives == questData.Objectives.Count)
            {
                switch (questData.QuestType)
                {
                    // Finished quests of these types keep showing their objectives with no claim
                    // button, and the parent stays marked as HUD.
                    case QuestType.WorldNpc:
                    case QuestType.WorldDirectOrRemote:
                    case QuestType.CitizenQuest:
                        this._objectivesPanel.Visible = true;
                        this._turnInButton.Visible = false;
                        if (this.Parent is not null)
                            this.Parent.IsHud = true;
                        break;
                    // A finished Personal quest swaps its objectives for the claim button and
                    // clears the parent's IsHud flag. The null check skips the flag while no
                    // parent is attached.
                    case QuestType.Personal:
                        this._objectivesPanel.Visible = false;
                        this._turnInButton.Visible = true;
                        if (this.Parent is not null)
                            this.Parent.IsHud = false;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                this._objectivesPanel.Visible = true;
                this._turnInButton.Visible = false;
                if (this.Parent is not null)
                    this.Parent.IsHud = true;
            }
        }
    }
}
