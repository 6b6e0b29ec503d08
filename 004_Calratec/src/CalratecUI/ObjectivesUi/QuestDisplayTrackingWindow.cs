/*
 * A semi-transparent, 230-wide window that follows the player's tracked quest. Setting
 * TrackedQuestId resolves the quest data and its live instance and passes them to the tracking
 * controller. A null id, an unknown quest or a missing instance hides the window. FindNewQuest
 * reads the tracked id from player state and clears it when that quest is already finished. It
 * runs on the first Update and on every personal quest change.
 */
using Calratec.CandideUI.Containers;
using Calratec.Graphics;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Models.Quests;

namespace Calratec.CalratecUI.ObjectivesUi
{
    public class QuestDisplayTrackingWindow : CandideWindow
    {
        private readonly QuestDisplayTrackingController _trackingController = new();
        /// <summary>
        /// False until the first Update, which runs the lookup once so a tracked quest appears
        /// without waiting for a personal quest change event.
        /// </summary>
        private bool _firstUpdate;

        private string _trackedQuestId;
        
        public string TrackedQuestId
        {
            get => this._trackedQuestId;
            set
            {
                if (value is null)
                {
                    this.SetNoTrackingQuest();
                    return;
                }

                // Setting the same id again returns early, so repeated FindNewQuest calls do not
                // rerun SetQuest; the controller refreshes progress through its own event
                // handlers.
                if (this._trackedQuestId == value)
                    return;

                this._trackedQuestId = value;

                var quest = Shared.Data.QuestsDataBase.GetQuestOrNull(this._trackedQuestId);

                if (quest is null)
                {
                    DorleZa.Shared.Helpers.WarningHelper.Warning("Failed to find tracked quest with ID " + this._trackedQuestId);
                    this.SetNoTrackingQuest();
                    return;
                }

                QuestInstanceModel instance;
                
                
                // Personal quests come from the local character's active list and WorldNpc quests
                // from the active world quests. WorldDirectOrRemote tries world quests first and
                // falls back to the personal list. If no instance is found, the window is hidden.
                switch (quest.QuestType)
                {
                    case QuestType.Personal:
                        if (!GameState.LocalPlayer.Character.Character.ActivePersonalQuest.TryGetValue(this._trackedQuestId, out instance))
                        {
                            this.SetNoTrackingQuest();
                            return;
                        }
                        break;
                    case QuestType.WorldNpc:
                        if (!GameState.ActiveWorldQuests.TryGetValue(this._trackedQuestId,  out instance))
                        {
                            this.SetNoTrackingQuest();
                            return;
                        }
                        break;
                    case QuestType.WorldDirectOrRemote:
                        if (!GameState.ActiveWorldQuests.TryGetValue(this._trackedQuestId, out instance))
                        {
                            if (!GameState.LocalPlayer.Character.Character.ActivePersonalQuest.TryGetValue(this._trackedQuestId, out instance))
                            {
                                this.SetNoTrackingQuest();
                                return;
                            }
                        }
                        break;
                    // Citizen quests and unknown types throw instead of hiding the window.
                    case QuestType.CitizenQuest:
                        throw new System.NotSupportedException("We should not have citizen quests yet");
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
                
                
                this.Visible = true;

                this._trackingController.SetQuest(quest, instance);
            }
        }

        /// <summary>
        /// Clearing the id also means a later set of the same id is treated as new and resolved
        /// again.
        /// </summary>
        public void SetNoTrackingQuest()
        {
            this._trackedQuestId = null;
            this.Visible = false;
        }
        
        public QuestDisplayTrackingWindow(WindowGraphics graphics) : base(graphics)
        {
            this.Background = new Color(Color.Black, 0.75f);
            this.Width = 230;

            this.SetChild(this._trackingController);
            // Starts hidden with no tracked quest until the first lookup.
            this.SetNoTrackingQuest();
        }

        protected override void OnMount()
        {
            base.OnMount();
            QuestsManager.PersonalQuestsChanged += this.QuestsManagerOnPersonalQuestsChanged;
        }

        private void QuestsManagerOnPersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args)
        {
            this.FindNewQuest();
        }

        protected override void OnDismount()
        {
            base.OnDismount();
            QuestsManager.PersonalQuestsChanged -= this.QuestsManagerOnPersonalQuestsChanged;
        }

        private void FindNewQuest()
        {
            // A tracked id found in either finished set clears tracking, so completed quests are
            // not shown even while player state still names them.
            if (PlayerGameState.TrackedQuestId is null)
            {
                this.TrackedQuestId = null;
                return;
            }

            if (GameState.FinishedWorldQuests.Contains(PlayerGameState.TrackedQuestId))
            {
                this.TrackedQuestId = null;
                return;
            }

            if (GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Contains(PlayerGameState.TrackedQuestId))
            {
                this.TrackedQuestId = null;
                return;
            }
            
            this.TrackedQuestId = PlayerGameState.TrackedQuestId;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);
            if (!this._firstUpdate)
            {
                // Passes null args, which the handler does not read.
                this.QuestsManagerOnPersonalQuestsChanged(null);
                this._firstUpdate = true;
            }
        }
    }
}
