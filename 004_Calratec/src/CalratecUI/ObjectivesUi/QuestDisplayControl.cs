/*
 * A list entry for one quest. It shows the quest's optional icon and translated name in a
 * two-column grid. A status icon gets a check mark once the instance can be ended. A
 * magnifying-glass icon on the label is shown only while this quest is the player's tracked quest.
 * The entry subscribes to world and personal quest change events while mounted and re-checks
 * tracking every frame in Update. When Globals.Debug is set, holding Left Alt reveals a button
 * that sends a cheat finish request for the quest.
 */
using System;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using Calratec;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Helpers;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Quests;
using Microsoft.Xna.Framework.Input;
using Shared.Models.Quests;
using Shared.Text;
using HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using VerticalAlignment = Calratec.CandideUI.VerticalAlignment;

namespace Calratec.CalratecUI.ObjectivesUi
{
    public class QuestDisplayControl : CalratecListBase
    {
        /// <summary>
        /// Protected, so derived types can reach it; this class only ever assigns it the check
        /// mark.
        /// </summary>
        protected readonly CandideIcon ExtraIcon = new(IconFlag.IconRightOfText);
        private readonly QuestData _questData;
        /// <summary>
        /// Captured at construction and never replaced, so every state check reads this same
        /// object.
        /// </summary>
        private readonly QuestInstanceModel _questInstance;
        private readonly TranslationCenteredIconLabel _label = 
            new(IconFlag.IconRightOfText, null, true) { GridColumn = 1 , Padding = new(6, 6, 6, 6), VerticalAlignment = VerticalAlignment.Stretch, HideIcon = true, Icon = "magnifying_glass" };

        private readonly CandideGrid _grid = new CandideGrid { ColumnsProportions = { Proportion.Auto, Proportion.Fill }, HorizontalAlignment = HorizontalAlignment.Stretch};

        private readonly CandideIcon _icon = new(IconFlag.DoubleHeight) { GridColumn = 0 };
        protected readonly CandidePanel MainPanel;
        private readonly CalratecHorizontalStackPanel _iconStatusPanel = new() { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Top = -1};
        private readonly YesButton _debugTurnInButton = new YesButton(100) { Text = "Force finish" ,  Visible = false, HorizontalAlignment = HorizontalAlignment.Right};

        /// <summary>
        /// Disabling dims only the quest icon to half opacity; enabling restores full opacity.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                if (value)
                {
                    this._icon.Opacity = 1f;
                }
                else
                {
                    this._icon.Opacity = 0.5f;
                }
            }
        }

        public QuestDisplayControl(QuestData questData, QuestInstanceModel questInstance)
        {
            this._label.Text = questData.Name.GetTranslation();

            this._questData = questData;
            this._questInstance = questInstance;
            // The tag holds the quest id, so an owner of the list can tell entries apart by quest.
            this.Tag = questData.Id;

            // Grid height is fixed to the height of a double-height icon, so entries keep the same
            // row height whether or not an icon is shown.
            this._grid.Height = (int)CandideIcon.GetIconSizeForFlags(IconFlag.DoubleHeight).Y;

            this.Padding = new(2, 2, 6, 3);
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.LockWhenToggledOn = true;

            this.MainPanel = new CandidePanel() { HorizontalAlignment = HorizontalAlignment.Stretch };
            
            this._iconStatusPanel.AddChild(ExtraIcon);

            this._grid.AddChild(this._icon);
            this._grid.AddChild(this._label);

            // A null or empty icon id hides the icon; a god portrait is scaled to one third with
            // its own flag, and any other icon is drawn at full scale.
            if (string.IsNullOrEmpty(questData.IconId))
            {
                this._icon.Visible = false;
            }
            else
            {
                if (IconHelper.IsIconGodPortrait(questData.IconId))
                {
                    this._icon.Scale = new Vector2(0.33333f);
                    this._icon.IconFlags = IconFlag.GodPortrait;
                }
                else
                {
                    this._icon.Scale = Vector2.One;
                    this._icon.IconFlags = IconFlag.IconRightOfText;
                }

                this._icon.Icon = questData.IconId;
            }

            this.MainPanel.AddChild(_grid);
            this.MainPanel.AddChild(_iconStatusPanel);
            
            this.SetChild(this.MainPanel);
            this.ExtraIcon.Top = 6;
            this.ExtraIcon.Left = 3;

            this._debugTurnInButton.OnClickAction = () =>
            {
                // The lambda captures questData, so the request names this entry's quest.
                QuestsService.SendCheatFinishQuest(new FinishQuestMessage(){QuestId = questData.Id, Type = questData.QuestType});
            };
            this.MainPanel.AddChild(this._debugTurnInButton);
            
            // Runs once at construction, so the tracking marker and check mark are set before any
            // quest event fires.
            this.OnQuestsUpdated();
        }

        private void QuestsManagerOnPersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args)
        {
            this.OnQuestsUpdated();
        }

        private void QuestsManagerOnWorldQuestsChanged(GameStateWorldQuestsChangedArgs args)
        {
            this.OnQuestsUpdated();
        }

        private void OnQuestsUpdated()
        {
            this._label.HideIcon = PlayerGameState.TrackedQuestId != this._questData.Id;

            if (this._questInstance.State == QuestState.CanBeEnded)
            {
                this.ExtraIcon.Icon = "ui:yes";
            }
        }

        protected override void OnMount()
        {
            base.OnMount();
            // Handlers are attached on mount and removed on dismount with the same method
            // references, so a detached entry receives no quest events.
            QuestsManager.WorldQuestsChanged += this.QuestsManagerOnWorldQuestsChanged;
            QuestsManager.PersonalQuestsChanged += this.QuestsManagerOnPersonalQuestsChanged;
        }

        protected override void OnDismount()
        {
            base.OnDismount();
            QuestsManager.WorldQuestsChanged -= this.QuestsManagerOnWorldQuestsChanged;
            QuestsManager.PersonalQuestsChanged -= this.QuestsManagerOnPersonalQuestsChanged;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Globals.Debug)
            {
                // Only evaluated while Globals.Debug is set; otherwise the button keeps its
                // initial hidden state.
                this._debugTurnInButton.Visible = InputManager.Down(Keys.LeftAlt);
            }
            // Repeating the tracked-quest check every frame picks up tracking changes that raise
            // no quest event.
            this._label.HideIcon = PlayerGameState.TrackedQuestId != this._questData.Id;

        }
    }
}
