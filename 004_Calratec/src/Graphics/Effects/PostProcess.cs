using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Effects;

/// <summary>
/// Screen effects (blinding, darkness, fades, transitions) over a finished image: Render draws
/// the image through the shader of each active effect in the order they were added, into
/// PostProcessRender, the size of the back buffer. An effect stays until it says it is done.
/// </summary>
public class PostProcess
{
    private readonly CandideEngine _game;
    private readonly List<AbstractEffect> _effects = [];
    private RenderTarget2D _ping;
    private RenderTarget2D _pong;

    public RenderTarget2D PostProcessRender { get; private set; }

    public PostProcess(CandideEngine game)
    {
        _game = game;
    }

    /// <summary>
    /// Creates the targets again at the back buffer's size (after a resize).
    /// </summary>
    public void InitRenderTarget()
    {
        var graphics = _game.GraphicsDevice;
        var width = graphics.PresentationParameters.BackBufferWidth;
        var height = graphics.PresentationParameters.BackBufferHeight;
        PostProcessRender?.Dispose();
        _ping?.Dispose();
        _pong?.Dispose();
        PostProcessRender = new RenderTarget2D(graphics, width, height, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        _ping = new RenderTarget2D(graphics, width, height);
        _pong = new RenderTarget2D(graphics, width, height);
    }

    /// <summary>
    /// Adds the effect after the active ones; an effect already active is not added twice.
    /// </summary>
    public void AddEffect(AbstractEffect effect)
    {
        if (!_effects.Contains(effect)) _effects.Add(effect);
    }

    public void Clear()
    {
        _effects.Clear();
    }

    /// <summary>
    /// Advances the effects and drops those that are done.
    /// </summary>
    public void Update(GameTime gameTime)
    {
        var dt = gameTime.ElapsedGameTime.TotalSeconds;
        foreach (var effect in _effects)
        {
            effect.Update(dt);
        }

        _effects.RemoveAll(effect => effect.IsDone());
    }

    /// <summary>
    /// Draws source into PostProcessRender at destination scaled by scale (an interface drawn at
    /// a reduced size fills the screen), through every active effect. editorTransforms draws it
    /// as it is, without the effects, as the interface and the editor are not blinded or faded.
    /// </summary>
    public void Render(SpriteBatch batch, Texture2D source, Rectangle destination, GameTime gameTime, float scale, bool editorTransforms = false)
    {
        if (PostProcessRender == null) InitRenderTarget();

        var graphics = _game.GraphicsDevice;
        var scaled = new Rectangle((int)(destination.X * scale), (int)(destination.Y * scale), (int)(destination.Width * scale), (int)(destination.Height * scale));

        if (editorTransforms || _effects.Count == 0)
        {
            DrawInto(graphics, batch, PostProcessRender, source, scaled, null);
            return;
        }

        // The image goes into ping at its place, then through each effect, alternating targets,
        // the last effect drawing into the output.
        DrawInto(graphics, batch, _ping, source, scaled, null);
        var input = _ping;
        for (var i = 0; i < _effects.Count; i++)
        {
            var output = i == _effects.Count - 1 ? PostProcessRender : input == _ping ? _pong : _ping;
            DrawInto(graphics, batch, output, input, new Rectangle(0, 0, output.Width, output.Height), _effects[i].GetEffect(_game, gameTime));
            input = output;
        }
    }

    private static void DrawInto(GraphicsDevice graphics, SpriteBatch batch, RenderTarget2D target, Texture2D source, Rectangle destination, Effect effect)
    {
        graphics.SetRenderTarget(target);
        graphics.Clear(Color.Transparent);
        batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone, effect);
        batch.Draw(source, destination, Color.White);
        batch.End();
    }
}
