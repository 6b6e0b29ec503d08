/*
 * Two window buttons. WindowButtonBase draws a nine-slice frame from the window sprite sheet
 * around a single child, with 5 pixels of padding. WindowExitButton adds an exit image and a click
 * callback. The image frame follows the input mode: frame 3 while a controller is enabled,
 * otherwise frame 0, and frame 1 while the mouse is over the button.
 */
using Microsoft.Xna.Framework;
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using static DorleZa.Shared.Content;

namespace Calratec.CandideUI.Windows
{
    public class WindowButtonBase : CandideUiContainerSingleItem
    {
        private const int tileSize = 5;

        public WindowButtonBase()
        {
            Padding = new CandideThickness(tileSize);
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            var width = BorderBounds.Width;
            var height = BorderBounds.Height;

            Vector2 borderLocation = BorderBounds.Location.ToVector2();
            // The frame covers the full border bounds and is drawn before the child, so the child
            // is drawn over it.
            context.DrawSprite9Box(width, height, CandideWindow.WindowSpriteSheet, borderLocation, Vector2.One);

            base.InternalDraw(context);
        }
    }
    public class WindowExitButton : WindowButtonBase
    {
        private const int tileSize = 5;
        private const int exitButtonSize = 7;

        /// <summary>
        /// A sheet of 7x7 pixel frames. The image's frame index is chosen from the mouse and
        /// controller state.
        /// </summary>
        public static readonly SpriteSheet ButtonExitSheet = Content.SpriteSheet("media/interface/button_exit", exitButtonSize, exitButtonSize, Vector2.Zero);

        /// <summary>
        /// Invoked after the base handling on each full mouse click. When null, a click does
        /// nothing extra.
        /// </summary>
        public Action? OnClickAction;

        private readonly CandideImage _image = new CandideImage() { SpriteSheet = ButtonExitSheet, Frame = 0 };

        public WindowExitButton()
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                _image.Frame = 3;
            }
            Padding = new CandideThickness(tileSize);

            //General interactions
            MouseEntered += (sender, args) =>
            {
                // Hover frame; MouseLeft restores frame 0.
                _image.Frame = 1;
            };
            MouseLeft += (sender, args) =>
            {
                _image.Frame = 0;
            };

            SetChild(_image);
        }

        public override void OnMouseFullClick()
        {
            base.OnMouseFullClick();
            OnClickAction?.Invoke();
        }

        protected override void InternalDraw(UiRenderContext context)
        {
            var width = BorderBounds.Width;
            var height = BorderBounds.Height;

            Vector2 borderLocation = BorderBounds.Location.ToVector2();
            context.DrawSprite9Box(width, height, CandideWindow.WindowSpriteSheet, borderLocation, Vector2.One);

            base.InternalDraw(context);
        }

        public override void Update(GameTime gameTime)
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                _image.Frame = 3;
            }
            else
            {
                // Keeps the hover frame set by MouseEntered. Any other frame, such as a 3 left
                // over from controller mode, falls back to 0.
                if (_image.Frame != 1)
                {
                    _image.Frame = 0;
                }
            }
            base.Update(gameTime);
        }
    }
}
