/*
 * Lets an icon's sprite-sheet frame be drawn as an inline rich-text element. It reports its size
 * as one sprite cell multiplied by the UI scale.
 */
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI
{
    public class RenderableIcon : IRenderable
    {
        private readonly Icon _icon;

        public RenderableIcon(Icon icon)
        {
            _icon = icon;
        }

        public Point Size => new(_icon.SpriteSheet.SpriteWidth * CandideUiSystem.Scale, _icon.SpriteSheet.SpriteHeight * CandideUiSystem.Scale);

        public void Draw(FSRenderContext context, Vector2 position, Color color)
        {
            // Draws the icon's frame scaled by the same UI scale that Size uses, so layout and
            // drawing agree.
            context.DrawImage(
                _icon.SpriteSheet.Texture,
                _icon.SpriteSheet.GetFrame(_icon.Frame),
                position,
                new Vector2(CandideUiSystem.Scale),
                color
            );
        }
    }
}
