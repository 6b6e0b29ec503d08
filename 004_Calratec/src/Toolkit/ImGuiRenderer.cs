/*
 * Bridges ImGui and MonoGame. The constructor creates and selects an ImGui context and forwards
 * typed characters, and RebuildFontAtlas uploads the font pixels under an id in the texture table.
 * Each frame, BeforeLayout feeds the display size, time and input and calls NewFrame. After the
 * windows are built, AfterLayout copies every draw list into one shared vertex and index buffer
 * and issues a scissored indexed draw per command. The device state is saved before this and
 * restored after.
 */
using System.Runtime.InteropServices;
using ImGuiNET;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NumericsVector2 = System.Numerics.Vector2;

namespace Calratec.Toolkit;

/// <summary>
/// Runs the ImGui debug windows on MonoGame. BeforeLayout hands ImGui the window size, the frame
/// time and (while the game window is active) the mouse, keys and typed text, and starts a frame;
/// the windows are then laid out; AfterLayout draws what they produced over the back buffer.
/// </summary>
public class ImGuiRenderer
{
    /// <summary>
    /// Only these keys reach ImGui as key events. The letters cover the usual Ctrl shortcuts; other
    /// text arrives through TextInput.
    /// </summary>
    private static readonly (Keys Key, ImGuiKey ImGuiKey)[] KeyMap =
    [
        (Keys.Tab, ImGuiKey.Tab), (Keys.Left, ImGuiKey.LeftArrow), (Keys.Right, ImGuiKey.RightArrow),
        (Keys.Up, ImGuiKey.UpArrow), (Keys.Down, ImGuiKey.DownArrow), (Keys.PageUp, ImGuiKey.PageUp),
        (Keys.PageDown, ImGuiKey.PageDown), (Keys.Home, ImGuiKey.Home), (Keys.End, ImGuiKey.End),
        (Keys.Insert, ImGuiKey.Insert), (Keys.Delete, ImGuiKey.Delete), (Keys.Back, ImGuiKey.Backspace),
        (Keys.Space, ImGuiKey.Space), (Keys.Enter, ImGuiKey.Enter), (Keys.Escape, ImGuiKey.Escape),
        (Keys.A, ImGuiKey.A), (Keys.C, ImGuiKey.C), (Keys.V, ImGuiKey.V), (Keys.X, ImGuiKey.X),
        (Keys.Y, ImGuiKey.Y), (Keys.Z, ImGuiKey.Z),
    ];

    private readonly GraphicsDevice _device;
    private readonly BasicEffect _effect;
    /// <summary>
    /// Culling is off and scissoring is on, so each draw command is clipped to its own rectangle
    /// through ScissorRectangle.
    /// </summary>
    private readonly RasterizerState _rasterizerState = new()
    {
        CullMode = CullMode.None,
        FillMode = FillMode.Solid,
        ScissorTestEnable = true,
    };
    /// <summary>
    /// Maps the ids that ImGui stores in draw commands to textures. A command whose id is missing
    /// here is skipped when drawing.
    /// </summary>
    private readonly Dictionary<IntPtr, Texture2D> _textures = [];
    /// <summary>
    /// Ids are handed out from 1 upward and never reused, so each rebuild of the font atlas gets a
    /// fresh id.
    /// </summary>
    private int _nextTextureId = 1;
    private IntPtr? _fontTextureId;

    /// <summary>
    /// Null until the first frame that has something to draw. The byte arrays are staging copies
    /// sized to match the buffers.
    /// </summary>
    private DynamicVertexBuffer? _vertexBuffer;
    private byte[] _vertexData = [];
    private DynamicIndexBuffer? _indexBuffer;
    private byte[] _indexData = [];
    /// <summary>
    /// MonoGame reports the wheel as a running total, so the last total is kept to turn it into a
    /// per-frame change.
    /// </summary>
    private int _scrollWheelValue;

    public ImGuiRenderer(Game game)
    {
        ImGui.SetCurrentContext(ImGui.CreateContext());
        _device = game.GraphicsDevice;
        _effect = new BasicEffect(_device) { TextureEnabled = true, VertexColorEnabled = true };
        // Tab is left out here because it already reaches ImGui as a key event through KeyMap.
        game.Window.TextInput += (_, e) =>
        {
            if (e.Character != '\t')
            {
                ImGui.GetIO().AddInputCharacter(e.Character);
            }
        };
    }

    /// <summary>
    /// Builds the texture of ImGui's fonts and hands its id to ImGui.
    /// </summary>
    public unsafe void RebuildFontAtlas()
    {
        ImGuiIOPtr io = ImGui.GetIO();
        // RGBA32 gives four bytes per pixel, matching SurfaceFormat.Color, so the native pixels
        // are copied byte for byte into the texture.
        io.Fonts.GetTexDataAsRGBA32(out byte* pixels, out int width, out int height, out int bytesPerPixel);
        byte[] data = new byte[width * height * bytesPerPixel];
        Marshal.Copy(new IntPtr(pixels), data, 0, data.Length);

        Texture2D texture = new(_device, width, height, false, SurfaceFormat.Color);
        texture.SetData(data);

        // The old atlas is removed from the table, so its id no longer resolves to a texture.
        if (_fontTextureId.HasValue)
        {
            _textures.Remove(_fontTextureId.Value);
        }
        _fontTextureId = new IntPtr(_nextTextureId++);
        _textures[_fontTextureId.Value] = texture;

        // The id is handed to ImGui only after the texture is in the table. ImGui's CPU copy of
        // the pixels is then cleared, since the texture holds them.
        io.Fonts.SetTexID(_fontTextureId.Value);
        io.Fonts.ClearTexData();
    }

    public void BeforeLayout(GameTime gameTime, bool isActive)
    {
        ImGuiIOPtr io = ImGui.GetIO();
        // ImGui refuses a frame time of zero.
        io.DeltaTime = Math.Max((float)gameTime.ElapsedGameTime.TotalSeconds, 1f / 10000f);
        io.DisplaySize = new NumericsVector2(_device.PresentationParameters.BackBufferWidth, _device.PresentationParameters.BackBufferHeight);
        io.DisplayFramebufferScale = NumericsVector2.One;

        // While the window is inactive no input events are sent, so ImGui keeps the last mouse and
        // key states it saw.
        if (isActive)
        {
            UpdateInput(io);
        }

        // NewFrame must follow the IO updates above, and the windows must be laid out between this
        // call and AfterLayout.
        ImGui.NewFrame();
    }

    public void AfterLayout()
    {
        ImGui.Render();
        RenderDrawData(ImGui.GetDrawData());
    }

    private void UpdateInput(ImGuiIOPtr io)
    {
        MouseState mouse = Mouse.GetState();
        KeyboardState keyboard = Keyboard.GetState();

        io.AddMousePosEvent(mouse.X, mouse.Y);
        io.AddMouseButtonEvent(0, mouse.LeftButton == ButtonState.Pressed);
        io.AddMouseButtonEvent(1, mouse.RightButton == ButtonState.Pressed);
        io.AddMouseButtonEvent(2, mouse.MiddleButton == ButtonState.Pressed);
        // One notch is 120 units, so a change of 240 becomes 2. The total is updated only while
        // active, so scrolling done while inactive arrives later as one jump.
        io.AddMouseWheelEvent(0, (mouse.ScrollWheelValue - _scrollWheelValue) / 120f);
        _scrollWheelValue = mouse.ScrollWheelValue;

        foreach ((Keys key, ImGuiKey imGuiKey) in KeyMap)
        {
            io.AddKeyEvent(imGuiKey, keyboard.IsKeyDown(key));
        }
        // Modifiers go in as ImGui's mod keys, each true when either the left or the right key is
        // down.
        io.AddKeyEvent(ImGuiKey.ImGuiMod_Ctrl, keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl));
        io.AddKeyEvent(ImGuiKey.ImGuiMod_Shift, keyboard.IsKeyDown(Keys.LeftShift) || keyboard.IsKeyDown(Keys.RightShift));
        io.AddKeyEvent(ImGuiKey.ImGuiMod_Alt, keyboard.IsKeyDown(Keys.LeftAlt) || keyboard.IsKeyDown(Keys.RightAlt));
    }

    private void RenderDrawData(ImDrawDataPtr drawData)
    {
        if (drawData.CmdListsCount == 0 || drawData.TotalVtxCount == 0)
        {
            return;
        }

        // The device state is saved here and restored after drawing, so the settings below do not
        // leak into the game's own rendering.
        Viewport lastViewport = _device.Viewport;
        Rectangle lastScissor = _device.ScissorRectangle;
        RasterizerState lastRasterizer = _device.RasterizerState;
        BlendState lastBlend = _device.BlendState;
        DepthStencilState lastDepth = _device.DepthStencilState;
        SamplerState lastSampler = _device.SamplerStates[0];

        _device.BlendFactor = Color.White;
        // Non-premultiplied blending for ImGui's vertex colours, depth read without writing, and
        // point sampling with clamping.
        _device.BlendState = BlendState.NonPremultiplied;
        _device.RasterizerState = _rasterizerState;
        _device.DepthStencilState = DepthStencilState.DepthRead;
        _device.SamplerStates[0] = SamplerState.PointClamp;
        _device.Viewport = new Viewport(0, 0, _device.PresentationParameters.BackBufferWidth, _device.PresentationParameters.BackBufferHeight);

        UpdateBuffers(drawData);
        DrawCommandLists(drawData);

        _device.Viewport = lastViewport;
        _device.ScissorRectangle = lastScissor;
        _device.RasterizerState = lastRasterizer;
        _device.BlendState = lastBlend;
        _device.DepthStencilState = lastDepth;
        _device.SamplerStates[0] = lastSampler;
    }

    private unsafe void UpdateBuffers(ImDrawDataPtr drawData)
    {
        int vertexBytes = drawData.TotalVtxCount * DrawVertDeclaration.Size;
        int indexBytes = drawData.TotalIdxCount * sizeof(ushort);

        // Buffers grow by half again when too small, so they are seldom rebuilt.
        if (_vertexBuffer == null || _vertexBuffer.VertexCount < drawData.TotalVtxCount)
        {
            _vertexBuffer?.Dispose();
            // With 1000 vertices needed, the new buffer holds 1500, so later frames needing up to
            // 1500 reuse it.
            int count = (int)(drawData.TotalVtxCount * 1.5f);
            _vertexBuffer = new DynamicVertexBuffer(_device, DrawVertDeclaration.Declaration, count, BufferUsage.None);
            _vertexData = new byte[count * DrawVertDeclaration.Size];
        }
        if (_indexBuffer == null || _indexBuffer.IndexCount < drawData.TotalIdxCount)
        {
            _indexBuffer?.Dispose();
            int count = (int)(drawData.TotalIdxCount * 1.5f);
            _indexBuffer = new DynamicIndexBuffer(_device, IndexElementSize.SixteenBits, count, BufferUsage.None);
            _indexData = new byte[count * sizeof(ushort)];
        }

        int vertexOffset = 0;
        int indexOffset = 0;
        // Lists are packed back to back. The running offsets here are in bytes, while
        // DrawCommandLists repeats the same walk counting elements.
        for (int n = 0; n < drawData.CmdListsCount; n++)
        {
            ImDrawListPtr cmdList = drawData.CmdListsRange[n];
            int listVertexBytes = cmdList.VtxBuffer.Size * DrawVertDeclaration.Size;
            int listIndexBytes = cmdList.IdxBuffer.Size * sizeof(ushort);
            Marshal.Copy(cmdList.VtxBuffer.Data, _vertexData, vertexOffset, listVertexBytes);
            Marshal.Copy(cmdList.IdxBuffer.Data, _indexData, indexOffset, listIndexBytes);
            vertexOffset += listVertexBytes;
            indexOffset += listIndexBytes;
        }

        _vertexBuffer.SetData(_vertexData, 0, vertexBytes);
        _indexBuffer.SetData(_indexData, 0, indexBytes);
    }

    private void DrawCommandLists(ImDrawDataPtr drawData)
    {
        _device.SetVertexBuffer(_vertexBuffer);
        _device.Indices = _indexBuffer;

        ImGuiIOPtr io = ImGui.GetIO();
        _effect.World = Matrix.Identity;
        _effect.View = Matrix.Identity;
        // Maps pixel coordinates with the origin at the top-left and y pointing down, so a vertex
        // at (0, DisplaySize.Y) lands at the bottom-left.
        _effect.Projection = Matrix.CreateOrthographicOffCenter(0f, io.DisplaySize.X, io.DisplaySize.Y, 0f, -1f, 1f);

        int vertexOffset = 0;
        int indexOffset = 0;
        for (int n = 0; n < drawData.CmdListsCount; n++)
        {
            ImDrawListPtr cmdList = drawData.CmdListsRange[n];
            for (int i = 0; i < cmdList.CmdBuffer.Size; i++)
            {
                ImDrawCmdPtr drawCmd = cmdList.CmdBuffer[i];
                // An unregistered texture id means nothing is drawn for that command, rather than
                // drawing it untextured.
                if (drawCmd.ElemCount == 0 || !_textures.TryGetValue(drawCmd.TextureId, out Texture2D? texture))
                {
                    continue;
                }

                // ClipRect holds two corners, so a clip of (10, 20, 110, 70) becomes a 100 by 50
                // rectangle at (10, 20).
                _device.ScissorRectangle = new Rectangle(
                    (int)drawCmd.ClipRect.X,
                    (int)drawCmd.ClipRect.Y,
                    (int)(drawCmd.ClipRect.Z - drawCmd.ClipRect.X),
                    (int)(drawCmd.ClipRect.W - drawCmd.ClipRect.Y));
                _effect.Texture = texture;

                foreach (EffectPass pass in _effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Each list's indices start at zero, so the list's position in the shared
                    // vertex buffer is added as the base vertex. ElemCount counts indices, three
                    // per triangle.
                    _device.DrawIndexedPrimitives(
                        PrimitiveType.TriangleList,
                        (int)drawCmd.VtxOffset + vertexOffset,
                        (int)drawCmd.IdxOffset + indexOffset,
                        (int)drawCmd.ElemCount / 3);
                }
            }
            // Advancing by element counts makes the next list's offsets point past this one in the
            // shared buffers.
            vertexOffset += cmdList.VtxBuffer.Size;
            indexOffset += cmdList.IdxBuffer.Size;
        }
    }
}
