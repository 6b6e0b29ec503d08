/*
 * Builds a grid of favour holders from the shared favour grid data and draws connecting lines
 * between each position and its next unlock positions. A position whose favour id has no favour
 * data gets an icon placeholder that cannot be clicked. Clicking a real holder checks that the
 * favour can be unlocked and that a point is available, then asks for confirmation. It then sends
 * an unlock request behind a loading modal and syncs the returned favours and points into
 * FavourManager. OnFavoursChanged refreshes the holders' states, and dismounting drops any pending
 * request handler.
 */
using System.Collections.Generic;
using DorleZa.Shared.Graphics;
using ObteRa.MessageModels.Favour;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.SkillsAndFavourUi;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Player;
using Shared.Text;

namespace Calratec.CandideUI.UserControls
{
    public class NewFavoursUserControl : CandidePanel
    {
        private readonly PlayerCharacterModel _characterModel;
        public readonly CandideGrid Grid = new();
        /// <summary>
        /// Holds only the real favour holders, not placeholders, so OnFavoursChanged refreshes just
        /// those.
        /// </summary>
        private readonly List<NewFavourHolder> _favours = [];
        private readonly CandideLinesFavourPanel _linesPanel = new();

        /// <summary>
        /// Holds the handler for the outstanding unlock request so it can be removed before a new
        /// request or on dismount.
        /// </summary>
        private GetResponseHandler _getResponseHandler;
        private CandideModalWindow _loadingModal;

        public NewFavoursUserControl(PlayerCharacterModel characterModel)
        {
            _characterModel = characterModel;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;

            Setup();

            // The lines panel is added before the grid.
            AddChild(_linesPanel);
            AddChild(Grid);
        }

        private void Setup()
        {
            Grid.ClearChildren();

            foreach (var favourTreeData in SharedDataSetup.FavourGrid.Values)
            {
                var favourData = FavourDataBase.GetFavourOrNull(favourTreeData.FavourId);

                // Favour ids without data still occupy their grid cell, so the tree layout keeps
                // its shape.
                if (favourData == null)
                {
                    var holder = new CandideHolderBase
                    {
                        GridColumn = favourTreeData.Position.X,
                        GridRow = favourTreeData.Position.Y,
                        Padding = new CandideThickness(2, 2, 3, 3),
                        Margin = new CandideThickness(16, 16),
                    };

                    holder.SetChild(new CandideIcon(IconFlag.Icon)
                    {
                        Icon = "sam",
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Scale = new Vector2(0.75f)
                    });

                    Grid.AddChild(holder);
                    continue;
                }

                var favourHolder = new NewFavourHolder(favourData, FavourHolder_OnClicked)
                {
                    GridColumn = favourTreeData.Position.X,
                    GridRow = favourTreeData.Position.Y,
                    Margin = new CandideThickness(16, 16),
                    Tag = favourData.Id
                };

                _favours.Add(favourHolder);
                Grid.AddChild(favourHolder);
            }

            float scale = 0.75f;

            // Line endpoints are the offset plus grid position times this spacing, both scaled by
            // the UI scale and 0.75. For example, at UI scale 1, position (2,1) maps to (27.75 +
            // 122.625, 27.75 + 61.3125) = (150.375, 89.0625). The scale is read once here.
            float margin = 81.75f * CandideUiSystem.Scale * scale;
            Vector2 offsetInHolder = new Vector2(37 * CandideUiSystem.Scale) * scale;

            _linesPanel.Lines.Clear();

            foreach (var favourTreeData in SharedDataSetup.FavourGrid.Values)
            {
                // One line is added per edge, from a position to each position it unlocks.
                foreach (var nextUnlockPosition in favourTreeData.NextUnlockPositions)
                {
                    _linesPanel.Lines.Add((offsetInHolder + (favourTreeData.Position.ToVector2() * margin), offsetInHolder + (nextUnlockPosition.ToVector2() * margin)));
                }
            }
        }

        private void FavourHolder_OnClicked(object sender)
        {
            // The confirmation modal needs a desktop, so clicks are ignored while detached.
            if (Desktop == null) return;
            if (sender is not CandideUiElement baseEle) return;
            var favourId = baseEle.Tag;
            if (string.IsNullOrEmpty(favourId))
                return;

            // Unlocking costs one point, matching the 1 shown in the confirmation text.
            if (!FavourManager.CanUnlockFavour(favourId)
                || _characterModel.Skills.CurrentFavourPoints < 1)
            {
                return;
            }

            if (!FavourDataBase.TryGetFavour(favourId, out var favourData))
            {
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/interface/navigate");

            CandideModalWindow.ShowConfirmationModal(
                Desktop,
                StringDefinitions.GetFormatString("Gods_BuyFavourConfirmation", favourData.Name.GetTranslation(), 1.ToString()),
                () =>
                {
                    // This is rechecked inside the confirmation callback because the favour state
                    // may change while the dialog is open.
                    if (!FavourManager.CanUnlockFavour(favourId)) return;

                    _loadingModal = CandideModalWindow.ShowLoadingModal(Desktop, 2);
                    // Removing the previous handler means a response to an earlier request no
                    // longer closes the modal or syncs state.
                    _getResponseHandler?.Remove();
                    _getResponseHandler = FavourService.Get_UnlockFavour(
                        msg: new GetUnlockFavourRequest
                        {
                            FavourId = favourId,
                        },
                        onResponse: response =>
                        {
                            _loadingModal?.Close();
                            // The server's updated favours and point total are applied through
                            // FavourManager. Nothing here refreshes the holders directly.
                            FavourManager.SynchUpdateFavoursAndCurrentFavourPoints(response.CharacterId, response.UpdatedFavours, response.NewCurrentFavourPoints);
                        },
                        onError: _ =>
                        {
                            _loadingModal?.Close();
                        }, timeOut: 2);
                },
                null);
        }

        /// <summary>
        /// Refreshes every real holder's displayed state.
        /// </summary>
        public void OnFavoursChanged()
        {
            foreach (var favour in _favours)
            {
                favour.UpdateState();
            }
        }

        protected override void OnDismount()
        {
            // Removing the handler keeps response callbacks from touching this control after it
            // leaves the UI.
            _getResponseHandler?.Remove();
            _getResponseHandler = null;
            base.OnDismount();
        }
    }
}
