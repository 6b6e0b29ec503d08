using FontStashSharp.RichText;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI.Text.Renderables;

/// <summary>
/// A whole texture inline in rich text, at the interface scale.
/// </summary>
public class RenderableCandideTexture : IRenderable
{
    private readonly Texture2D _texture;

    public RenderableCandideTexture(Texture2D texture)
    {
        _texture = texture;
    }

    public Point Size => new(_texture.Width * CandideUiSystem.Scale, _texture.Height * CandideUiSystem.Scale);

    public void Draw(FSRenderContext context, Vector2 position, Color color)
    {
        context.DrawImage(_texture, _texture.Bounds, position, new Vector2(CandideUiSystem.Scale), color);
    }
}
