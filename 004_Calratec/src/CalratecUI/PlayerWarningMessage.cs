/*
 * Shows up to four timed warning lines near the top of the screen, stacking each newer one above
 * the previous and cycling through a fixed four-slot ring. Add fills a slot with the full duration
 * and a precomputed offset, Update counts every live slot down by the frame time and keeps a count
 * of live slots, and Draw renders each slot with a black shadow. Opacity and scale come from the
 * remaining time. Update must run every frame or messages never expire.
 */
using Calratec.CalratecUI.Containers;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using FontStashSharp;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Text;

namespace Calratec.CalratecUI
{
    public static class PlayerWarningMessage
    {
        private const float WarningMessageDuration = 3; // seconds

        private const float WarningMessageFadeout = 1;

        /// <summary>
        /// Each tuple holds the text, the seconds left and the offset from the screen anchor. A
        /// time at or below zero marks the slot as free.
        /// </summary>
        private static readonly (string, float, Vector2)[] WarningMessages = new (string, float, Vector2)[4]
        {
            ("", 0, Vector2.Zero),
            ("", 0, Vector2.Zero),
            ("", 0, Vector2.Zero),
            ("", 0, Vector2.Zero),
        };
        /// <summary>
        /// Slot the next message goes into. It wraps modulo the array length, so a fifth message
        /// overwrites slot 0.
        /// </summary>
        private static int _wmIndex = 0;

        /// <summary>
        /// Number of slots with time left, kept between 0 and 4. Update and Draw return early when
        /// it is zero.
        /// </summary>
        private static int _activeMessages;

        /// <summary>
        /// Adds a message to the game UI. can display up to 4 messages, after which the oldest one will be replaced.
        /// </summary>
        public static void Add(string msg)
        {
            if (Globals.DisableGui)
                return;

            // If every slot has expired, writing restarts at slot 0, so a new burst begins on the
            // bottom row instead of partway up the stack.
            bool previouslyUsed = false;
            foreach ((string s, float t, Vector2 p) in WarningMessages)
            {
                if (t <= 0)
                    continue;

                previouslyUsed = true;
                break;
            }

            if (!previouslyUsed) // Reset the index back to 0 so we don't display out of order messages
                _wmIndex = 0;

            Vector2 textSize = Font.MeasureString(msg, new Vector2(Scale));
            float x = -textSize.X / 2;
            // Each slot sits one text height plus 2 pixels higher than the one before it. For
            // example, text 20 pixels tall in slot 2 gives y = -(22) * 2 = -44. The x value
            // centres the text on the anchor.
            float y = -(textSize.Y + 2) * _wmIndex;

            WarningMessages[_wmIndex] = (msg, WarningMessageDuration, new Vector2(x, y));

            _wmIndex++;
            _wmIndex %= WarningMessages.Length;

            // Overwriting a slot that is still live adds no new message, so the count stops at the
            // array length.
            if (_activeMessages < WarningMessages.Length)
                _activeMessages++;
        }

        private static SpriteFontBase Font => FontManager.Oculi.RenderFont;

        private static float Scale => 1;

        public static void Update(float dt)
        {
            if (_activeMessages == 0)
                return;

            for (int i = 0; i < WarningMessages.Length; i++)
            {
                if (WarningMessages[i].Item2 <= 0)
                    continue;

                // Only live slots are decremented, so the slot that crosses zero lowers the count
                // exactly once.
                WarningMessages[i].Item2 -= dt;

                if (WarningMessages[i].Item2 <= 0)
                    _activeMessages--;
            }
        }

        public static void Draw(SpriteBatch batch)
        {
            if (Globals.DisableGui)
                return;

            if (_activeMessages == 0)
                return;

            // The anchor is the horizontal centre, one sixth of the way down the viewport.
            Vector2 center = new Vector2(
                Globals.GraphicsDevice.Viewport.Width / 2f,
                Globals.GraphicsDevice.Viewport.Height / 6f
            );

            SpriteFontBase font = Font;

            foreach ((string text, float timeLeft, Vector2 pos) in WarningMessages)
            {
                if (timeLeft < 0)
                    continue;

                // Opacity depends on the time left within the last WarningMessageFadeout second.
                // Scale depends on the first 0.15 seconds of the lifetime, eased and mapped
                // between 1.15 and 1.
                float opacity = CandideMathHelper.From1To0Between(timeLeft, WarningMessageFadeout, 0);
                float scale = CandideMathHelper.From0To1Between(timeLeft, WarningMessageDuration, WarningMessageDuration - 0.15f)
                            .QuadIn()
                            .InterpolateBetween(1.15f, 1);

                Vector2 s = new Vector2(Scale * scale);
                // The offset is scaled together with the glyphs, so the stack grows away from the
                // anchor. The result is rounded to whole pixels.
                Vector2 p = center + (pos * scale);
                p.Round();

                // The shadow is drawn first, one pixel right and down, so the coloured text lands
                // on top of it.
                font.DrawText(batch, text, p + Vector2.One, new Color(Color.Black, opacity), 0, default, s);
                font.DrawText(batch, text, p, new Color(Calratec.Graphics.StyleHelper.RedWarningText, opacity), 0, default, s);
            }
        }
    }
}
