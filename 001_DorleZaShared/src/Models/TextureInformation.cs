using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Models;

/// <summary>
/// The texture of a doodad, stored with it (the serializer writes the pixels). Without a graphics
/// device the texture reads back as null.
/// </summary>
public sealed class TextureInformation
{
    public Texture2D? Texture;

    public TextureInformation(Texture2D texture)
    {
        Texture = texture;
    }

    /// <summary>
    /// A copy with its own texture holding the same pixels, so either can be disposed alone.
    /// </summary>
    public TextureInformation Clone()
    {
        if (Texture == null)
            return new TextureInformation(null!);

        var pixels = new Color[Texture.Width * Texture.Height];
        Texture.GetData(pixels);
        var copy = new Texture2D(Texture.GraphicsDevice, Texture.Width, Texture.Height) { Name = Texture.Name };
        copy.SetData(pixels);
        return new TextureInformation(copy);
    }

    /// <summary>
    /// Equal when both hold the same texture.
    /// </summary>
    public override bool Equals(object? obj) => obj is TextureInformation other && ReferenceEquals(Texture, other.Texture);

    public override int GetHashCode() => Texture?.GetHashCode() ?? 0;
}
