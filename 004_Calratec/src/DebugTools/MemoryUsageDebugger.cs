using Calratec.Graphics.Fonts;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.DebugTools;

/// <summary>
/// Debug overlay with the managed heap size and the garbage collections so far, drawn over the
/// interface while Enabled.
/// </summary>
public class MemoryUsageDebugger
{
    public static readonly MemoryUsageDebugger Instance = new();

    public bool Enabled;

    public void Draw(SpriteBatch batch)
    {
        if (!Enabled)
        {
            return;
        }

        string text = $"Heap {GC.GetTotalMemory(false) / (1024 * 1024)} MB  GC {GC.CollectionCount(0)}/{GC.CollectionCount(1)}/{GC.CollectionCount(2)}";
        batch.Begin(samplerState: SamplerState.PointClamp);
        PixelSpriteFont.Courier.DrawWithShadow(batch, text, new Vector2(8, 24), Vector2.One, Color.White, Color.Black);
        batch.End();
    }
}
