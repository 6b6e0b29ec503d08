using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics;

public static class TextureRectangleFrameHelper
{
    /// <summary>
    /// The frame as the shaders take it: its top left corner in X and Y and its size in Z and W,
    /// as fractions of the texture. A 16 by 16 frame at (16, 0) of a 64 by 32 texture gives
    /// (0.25, 0, 0.25, 0.5).
    /// </summary>
    public static Vector4 GetVectorFrame(this Texture2D texture, Rectangle frame)
    {
        return new Vector4(
            (float)frame.X / texture.Width,
            (float)frame.Y / texture.Height,
            (float)frame.Width / texture.Width,
            (float)frame.Height / texture.Height);
    }
}
