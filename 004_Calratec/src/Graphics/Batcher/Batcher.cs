using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// Draws sprites between Begin and End. A multi-texture batcher also takes a normal map and a
/// metal map with each sprite and writes colour, normals and metal into the three render targets
/// that are bound when End runs (targets 0, 1 and 2), each sprite in the same place in all three.
/// </summary>
public class Batcher
{
    /// <summary>
    /// Copied from the graphics device at start: whether sprites are offset by half a pixel.
    /// </summary>
    public static bool UseFnaHalfPixelMatrix;

    /// <summary>
    /// Destinations given as rectangles are whole pixels already; this is kept for callers that
    /// turn rounding off around tile rendering.
    /// </summary>
    public bool ShouldRoundDestinations = true;

    public GraphicsDevice GraphicsDevice { get; }

    private readonly bool _multiTexture;
    private readonly SpriteBatch _spriteBatch;
    private readonly List<MultiSprite> _multiSprites = new();
    private BlendState? _blendState;
    private SamplerState? _samplerState;
    private DepthStencilState? _depthStencilState;
    private RasterizerState? _rasterizerState;
    private bool _begun;

    private readonly record struct MultiSprite(Texture2D Albedo, Texture2D? Normal, Texture2D? Metal, Rectangle Destination, Rectangle? Source, Color Color, SpriteEffects Effects);

    public Batcher(GraphicsDevice graphicsDevice, bool multiTexture = false)
    {
        GraphicsDevice = graphicsDevice;
        _multiTexture = multiTexture;
        _spriteBatch = new SpriteBatch(graphicsDevice);
    }

    public void Begin(BlendState? blendState, SamplerState? samplerState, DepthStencilState? depthStencilState, RasterizerState? rasterizerState)
    {
        if (_begun) throw new InvalidOperationException("Begin was called twice without End.");
        _begun = true;
        _blendState = blendState;
        _samplerState = samplerState;
        _depthStencilState = depthStencilState;
        _rasterizerState = rasterizerState;
        if (!_multiTexture) _spriteBatch.Begin(SpriteSortMode.Deferred, blendState, samplerState, depthStencilState, rasterizerState);
    }

    public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color, SpriteEffects effects = SpriteEffects.None)
    {
        if (_multiTexture) DrawMulti(texture, null, null, destination, source, color, effects);
        else _spriteBatch.Draw(texture, destination, source, color, 0f, Vector2.Zero, effects, 0f);
    }

    /// <summary>
    /// A single-texture batcher draws only the colour texture.
    /// </summary>
    public void DrawMulti(Texture2D albedo, Texture2D? normal, Texture2D? metal, Rectangle destination, Rectangle? source, Color color, SpriteEffects effects = SpriteEffects.None)
    {
        if (!_begun) throw new InvalidOperationException("Begin must be called before drawing.");
        if (_multiTexture) _multiSprites.Add(new MultiSprite(albedo, normal, metal, destination, source, color, effects));
        else _spriteBatch.Draw(albedo, destination, source, color, 0f, Vector2.Zero, effects, 0f);
    }

    /// <summary>
    /// A multi-texture batcher draws here: each bound target in turn gets every sprite's texture
    /// for that target (colour, then normal, then metal), and the binding is restored afterwards.
    /// A sprite without a texture for a target leaves that target untouched.
    /// </summary>
    public void End()
    {
        if (!_begun) throw new InvalidOperationException("End was called without Begin.");
        _begun = false;
        if (!_multiTexture)
        {
            _spriteBatch.End();
            return;
        }

        var targets = GraphicsDevice.GetRenderTargets();
        if (targets.Length == 0)
        {
            DrawLayer(0);
        }
        else
        {
            for (var layer = 0; layer < targets.Length && layer < 3; layer++)
            {
                GraphicsDevice.SetRenderTarget((RenderTarget2D)targets[layer].RenderTarget);
                DrawLayer(layer);
            }
            GraphicsDevice.SetRenderTargets(targets);
        }
        _multiSprites.Clear();
    }

    private void DrawLayer(int layer)
    {
        _spriteBatch.Begin(SpriteSortMode.Deferred, _blendState, _samplerState, _depthStencilState, _rasterizerState);
        foreach (var sprite in _multiSprites)
        {
            var texture = layer switch
            {
                0 => sprite.Albedo,
                1 => sprite.Normal,
                _ => sprite.Metal,
            };
            if (texture is null) continue;
            _spriteBatch.Draw(texture, sprite.Destination, sprite.Source, layer == 0 ? sprite.Color : Color.White, 0f, Vector2.Zero, sprite.Effects, 0f);
        }
        _spriteBatch.End();
    }
}
