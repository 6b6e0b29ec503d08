/*
 * Shows a town's icon in a holder that can be picked up but not dropped onto. Setting TownId
 * refreshes the icon from the game state, and an unknown town gets a fallback icon and an ERROR
 * tooltip. While Highlight is set, the holder draws the shared map animation frame over itself and
 * is disabled.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using System;

namespace Calratec.CandideUI.TradingPost.Components
{
    public class TownHolder : CandideHolderBase
    {
        private readonly TradingPostMapUserControl _mapUserControl;
        private Guid _townId;
        /// <summary>
        /// Refreshes only when the id changes. Because _townId starts as Guid.Empty, constructing
        /// with Guid.Empty never runs OnTownChanged, and the icon stays unset.
        /// </summary>
        public Guid TownId
        {
            get => _townId;
            set
            {
                if (value == _townId)
                    return;

                _townId = value;
                OnTownChanged();
            }
        }

        private readonly CandideIcon _icon;
        private readonly CandidePanel _panel;
        public bool Highlight = false;

        public TownHolder(Guid townId, TradingPostMapUserControl mapUserControl)
        {
            _mapUserControl = mapUserControl;

            AcceptsPickup = true;
            AcceptsDrop = false;

            _icon = new CandideIcon();
            var iconSize = CandideIcon.GetIconSizeForFlags();
            _panel = new CandidePanel
            {
                Width = (int)iconSize.X,
                Height = (int)iconSize.Y,
                Padding = new CandideThickness(2)
            };

            _panel.AddChild(_icon);

            SetChild(_panel);
            TownId = townId;
        }

        private void OnTownChanged()
        {
            if (GameState.TryGetTown(_townId, out var towmModel))
            {
                _icon.Icon = towmModel.Model.IconId;
            }
            else
            {
                _icon.Icon = "sam";

                GetTooltipContent = () => [new CandideTextLabel { Text = "ERROR" }];
            }
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            base.InternalDraw(context);

            if (Highlight)
            {
                var pos = BorderBounds.Location.ToVector2();

                // The frame comes from the static animation on TradingPostMapUserControl, so every
                // highlighted holder shows the same frame. It is drawn at the top-left of the
                // border bounds at scale 1.
                context.DrawSprite(CandideInventorySlot.ActiveAnimationSpriteSheet, TradingPostMapUserControl.ActiveAnimation.CurrentFrame,
                    pos, Vector2.One, 0, false);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Set before base.Update, so the enabled state follows Highlight within the same
            // frame.
            Enabled = !Highlight;

            base.Update(gameTime);
        }
    }
}
