/*
 * Shows floating pickup texts in world space that drift, fade out over five seconds and are then
 * recycled. AddNewText takes a pooled PickupText, merges it with recent texts of the same stack
 * id, and moves it down until it no longer overlaps another text. Update ages and moves every text
 * and removes finished ones, while Draw renders the texts near the camera with a drop shadow. All
 * access to the shared set happens under a lock on Text, and removed or cleared entries go back to
 * the pool.
 */
using System.Collections.Generic;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.LegacyUI
{
    public static class PickupTextManager
    {
        /// <summary>
        /// Set of live texts, also used as the lock object by every method that touches them.
        /// </summary>
        public static readonly HashSet<PickupText> Text = new();
        /// <summary>
        /// Pool of PickupText objects, so texts are reused rather than created for each pickup.
        /// </summary>
        private static readonly ObjectPool<PickupText> TextPool = new(32);

        public static void Update(float dt)
        {
            lock (Text)
            {
                foreach (var text in Text)
                {
                    text.Timer += dt;
                    // Y decreases by 4 units per second.
                    text.Position.Y -= (dt) * 4;
                }

                // Runs inside the held lock; Remove takes the same lock again, which C# allows on
                // the same thread.
                RemoveDoneEntries();
            }
        }

        public static void Draw(SpriteBatch batch, Matrix cameraMatrix)
        {
            var uiScale = Globals.InterfaceScale;
            var cameraCenter = Globals.Game.Camera.CurrentPositionCenter;
            // Texts farther than 80% of the viewport width from the camera centre are skipped;
            // comparing squared distances avoids a square root.
            var maxRange = batch.GraphicsDevice.Viewport.Width * 0.8f;
            var maxSqrDistance = maxRange * maxRange;
            lock (Text)
            {
                foreach (var text in Text)
                {
                    if (Vector2.DistanceSquared(text.Position, cameraCenter) > maxSqrDistance)
                        continue;

                    var color = text.Color;
                    // Alpha falls linearly from 255 to 0 over the five-second life; at 2.5 s it is
                    // 127.
                    color.A = (byte)(255f - (255f * (text.Timer / 5f)));

                    var shadowColor = color;
                    shadowColor.R = 0;
                    shadowColor.G = 0;
                    shadowColor.B = 0;
                    // The black shadow, with the same alpha, is drawn one pixel down and right
                    // first, so the text is drawn over it.
                    PixelSpriteFont.ArialPixel.DrawHorizontallyCentered(batch, text.Text,
                        Vector2.Transform(text.Position, cameraMatrix) + new Vector2(1, 1),
                        uiScale,
                        shadowColor);
                    PixelSpriteFont.ArialPixel.DrawHorizontallyCentered(batch, text.Text,
                        Vector2.Transform(text.Position, cameraMatrix), uiScale,
                        color);
                }
            }
        }

        private static void RemoveDoneEntries()
        {
            foreach (var text in Text)
            {
                if (text.Done)
                {
                    Remove(text);
                }
            }
        }

        public static void Remove(PickupText text)
        {
            lock (Text)
            {
                // The object returns to the pool as it leaves the set, so callers must not keep
                // using it afterwards.
                TextPool.Return(text);
                Text.Remove(text);
            }
        }

        public static void AddNewText(string baseText, Vector2 position, Color color, string stackId = null,
            int stackCount = 1, float timer = 0)
        {
            lock (Text)
            {
                // Pooled objects keep their old values, so every field is assigned here.
                var text = TextPool.GetObject();
                text.BaseText = baseText;
                text.Position = position;
                text.Color = color;
                text.Timer = timer;
                text.StackId = stackId;
                text.StackCount = stackCount;
                text.UpdateText();
                // Bounds are measured at positions divided by the ratio of interface scale to
                // camera scale.
                var uiScale = Vector2.One * (Globals.InterfaceScale / Globals.CameraScale);
                var textBounds = PixelSpriteFont.ArialPixel.TextBounds(text.Text,
                    text.Position / uiScale, uiScale);
                if (text.StackId != null)
                {
                    foreach (var pickupText in Text)
                    {
                        if (pickupText.StackId != text.StackId)
                            continue;
                        // A text with the same id is merged when it is younger than one second or
                        // within 80 units. A text of 3 plus a new one of 2 becomes a single text
                        // showing (5).
                        if (pickupText.Timer >= 1
                            && Vector2.Distance(text.Position, pickupText.Position) >= 80)
                            continue;
                        text.StackCount += pickupText.StackCount;
                        Remove(pickupText);
                    }

                    // The label is rebuilt so that it shows the merged count.
                    text.UpdateText();
                }

                var notFree = true;
                // Repeats full passes until one finds no overlap; each overlap moves the new text
                // down to the bottom edge of the text it hit.
                while (notFree)
                {
                    notFree = false;
                    foreach (var pickupText in Text)
                    {
                        var freeSpace = PixelSpriteFont.ArialPixel.TextBounds(
                            pickupText.Text, pickupText.Position / uiScale, uiScale);
                        if (textBounds.X < freeSpace.X2 &&
                            textBounds.X2 > freeSpace.X &&
                            textBounds.Y < freeSpace.Y2 &&
                            textBounds.Y2 > freeSpace.Y)
                        {
                            notFree = true;
                            text.Position.Y = freeSpace.Y2;
                            textBounds = PixelSpriteFont.ArialPixel.TextBounds(text.Text, text.Position / uiScale, uiScale);
                        }
                    }
                }

                Text.Add(text);
            }
        }
        
        public static void Clear()
        {
            lock (Text)
            {
                foreach (var text in Text)
                {
                    // Every live text goes back to the pool before the set is emptied.
                    TextPool.Return(text);
                }

                Text.Clear();
            }
        }
    }
    
    /// <summary>
    /// One pickup label with its world position, colour, age and stack data, reused through the
    /// pool.
    /// </summary>
    public class PickupText
    {
        public string Text;
        public Vector2 Position;
        public Color Color;
        public float Timer;
        public int StackCount;
        public string StackId;
        public string BaseText;

        /// <summary>
        /// A text is finished after five seconds, matching the alpha fade in Draw.
        /// </summary>
        public bool Done => Timer >= 5;

        public void UpdateText()
        {
            // A count of 1 shows the plain text. Any other count, zero included, is added in
            // parentheses, as in BaseText (5).
            if (StackCount == 1)
            {
                Text = BaseText;
            }
            else
            {
                Text = $"{BaseText} ({StackCount})";
            }
        }
    }
}
