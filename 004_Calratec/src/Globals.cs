/*
 * Holds process-wide state as public static fields: debug and rendering toggles, scale settings,
 * shared blend states, and references to the engine, content manager, graphics device and
 * batchers. Initialize must run once the engine exists, because it fills in the graphics and
 * content references and loads the fallback textures. Until then those fields are null, so
 * CenterOfScreen, GetIdealCameraScale, IsLocalPlayerDeadOrRemoved and SetLanguageCode cannot be
 * used. SetLanguageCode checks a code against SupportedLanguageCodes, loads that localization and
 * keeps the font glyph flags in step with it. The remaining helpers are small queries over input,
 * entities and the game window.
 */
using System.Windows.Forms;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Toolkit;
using DorleZa.Shared;
using DorleZa.Shared.EditorGameCommunication;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Serialization;
using ObteRa;
using Microsoft.Win32;
using MonoGame.IMEHelper;
using D3D = SharpDX.Direct3D11;
using Shared;
using System;
using System.Diagnostics.CodeAnalysis;
using Calratec.DebugTools;
using Calratec.Entities;
using Calratec.Graphics.Batcher;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Scene;
using Calratec.Sound;
using Calratec.UserSettings;
using Shared.Entity;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Calratec.CandideUI;
using Draw = System.Drawing;
using System.Collections.Generic;
using Calratec.GameModels;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Concurrent;
using DorleZa.Shared.Models;
using Calratec.CandideUI.Text;
using Game = Microsoft.Xna.Framework.Game;
using Array = System.Array;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Shared.Text;
using Shared.Analytics;
using Calratec.Entities.Controllers;
using Color = Microsoft.Xna.Framework.Color;
using Point = Microsoft.Xna.Framework.Point;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec
{
    public static class Globals
    {
        public static bool ImGuiEnabled = false;
        public static bool ZoomedOut = false;
        
        public static bool UnlockHealthBarWindow = false;
        public static bool UnlockChatWindow = false;
        
        public static bool RecordingMode = false;
        /// <summary>
        /// Reads the player through the Game field, so it works only after Initialize has assigned
        /// Game. A player with zero or negative health counts as dead even when not removed.
        /// </summary>
        public static bool IsLocalPlayerDeadOrRemoved => Game.Player.Removed || Game.Player.Health <= 0;
        
        /// <summary>
        /// Loaded localization
        /// </summary>
        public static string LanguageCode { get; private set; } = null;

        /// <summary>
        /// Any code that is not a key of SupportedLanguageCodes falls back to "en", so "it_IT" is
        /// stored as "en". The localization manager loads the stored code, not the argument. It
        /// reads ContentManager.RootDirectory, so this must be called after Initialize.
        /// </summary>
        public static void SetLanguageCode(string languageCode)
        {
            LanguageCode = SupportedLanguageCodes.ContainsKey(languageCode) ? languageCode : "en";

            // Update localization
            LocalizationManager.SetLocalization(LanguageCode, ContentManager.RootDirectory);

            // The three script flags test the argument as given. Every code they match is a
            // supported key, so they agree with the stored LanguageCode.
            bool chineseVersion = languageCode == "zh_CN" || languageCode == "zh_TW";
            bool addJapaneseSupport = languageCode == "ja_JP";
            bool addKoreanSupport = languageCode == "ko_KR";
            // Fonts are rebuilt only when a glyph flag actually changes. Switching from "en" to
            // "de_DE" leaves both flags false and keeps the current fonts, while switching to
            // "ja_JP" sets the Japanese flag and invalidates them.
            if(FontManager.AddJapaneseGlyphSupport != addJapaneseSupport
               || FontManager.AddKoreanGlyphSupport != addKoreanSupport)
            {
                FontManager.AddJapaneseGlyphSupport = addJapaneseSupport;
                FontManager.AddKoreanGlyphSupport = addKoreanSupport;

                FontManager.InvalidateFonts();
            }

            // The Chinese flag is written on every call, whether or not the fonts were rebuilt.
            SharedGlobals.ChineseVersion = chineseVersion;
        }

        /// <summary>
        /// Text of the "scripts/init" asset, loaded by Initialize; it is null before then.
        /// </summary>
        public static string LuaInit = null;
        public static CandideEngine Game = null;
        public static ContentManager ContentManager = null;

        public static GraphicsDevice GraphicsDevice = null;
        public static SpriteBatch SpriteBatch = null;

        public static Batcher Batcher = null;
        public static Batcher BatcherMultiTexture = null;
        public static CustomSpriteBatch CustomSpriteBatch = null;

        public static ImGuiRenderer ImGuiRenderer = null;

        public static bool FmodLiveUpdate = false;

        public static readonly CandideReflection Reflection = new CandideReflection();
        public static FrameStepper FrameStepper = new FrameStepper();

        /// <summary>
        /// Order matters here. The content manager is handed to the shared content helper before
        /// anything loads through it. The graphics device is captured before the sprite batch and
        /// batchers are built on it. The three fallback textures are loaded last, through that same
        /// shared helper.
        /// </summary>
        public static void Initialize(CandideEngine game)
        {
            Game = game;
            ContentManager = game.Content;
            DorleZa.Shared.Content.Init(ContentManager);
            
            GraphicsDevice = game.GraphicsDevice;
            ContentPath = ContentManager.RootDirectory;
            SpriteBatch = new SpriteBatch(GraphicsDevice, 1024);
            // Copies the device's half-pixel offset setting onto the Batcher type's static flag
            // before either batcher instance is constructed.
            Batcher.UseFnaHalfPixelMatrix = GraphicsDevice.UseHalfPixelOffset;
            Batcher = new Batcher(GraphicsDevice);
            // Differs from Batcher only by the extra true constructor argument.
            BatcherMultiTexture = new Batcher(GraphicsDevice, true);
            CustomSpriteBatch = new CustomSpriteBatch();
            ImeHandler = new WinFormsIMEHandler(game.Game, false);
            LuaInit = ContentManager.Load<string>("scripts/init");
            ImGuiRenderer = new ImGuiRenderer(game.Game);
            ImGuiRenderer.RebuildFontAtlas();

            DummyEntity.Position2 = new Vector2(-200, -200);
            NoTexture = DorleZa.Shared.Content.Texture("media/interface/notex");
            NoTexture2 = DorleZa.Shared.Content.Texture("media/interface/notex2");
            BlankTexture = DorleZa.Shared.Content.Texture("media/rendering/white");
        }

        public static MonoGame.IMEHelper.WinFormsIMEHandler ImeHandler = null;

        /// <summary>
        /// The path to the games content 
        /// </summary>
        public static string ContentPath = null;
        

        /// <summary>
        /// Kept separate from ParticleRandom, so frequent particle draws do not advance this
        /// sequence. System.Random is not thread-safe, so concurrent use of either shared instance
        /// from several threads can corrupt its state.
        /// </summary>
        public static readonly System.Random Random = new System.Random();
        
        /// <summary>
        /// Random used for particle effects, because of its frequency of use it is important that it is accessed as fast as possible to reduce lag.
        /// </summary>
        public static readonly System.Random ParticleRandom = new System.Random();

        /// <summary>
        /// Disables all game rendering. 
        /// </summary>
        public static bool DisableGameRendering = false;

        /// <summary>
        /// Disables mouse drawing
        /// </summary>
        public static bool DisableMouseDrawing = false;

        public static bool HardwareCursor = false;

        /// <summary>
        /// Disables gui rendering
        /// </summary>
        public static bool DisableGui = false;

        public static bool CalculateViewAreaBasedOnWindowSize = true;

        public static int LagSmoothMode = 1;

        public static bool WindowDebug = false;

        public static bool SoundDebug = false;

        /// <summary>
        /// Displays rectangles around cropped animations.
        /// </summary>
        public static bool CropDebug = false;

        public static bool TileDebug = false;

        /// <summary>
        /// Displays a rectangle around the players equiped item.
        /// </summary>
        public static bool ActionInProgressDebug = false;

        /// <summary>
        /// Shows the players current movement speed.
        /// </summary>
        public static bool MovementSpeedDebug = false;

        public static bool MemoryDebug = false;

        public static bool Debug = false;

        /// <summary>
        /// Toggles between 4:3 and 16:9
        /// </summary>
        public static bool Widescreen = true;

        /// <summary>
        /// These are starting values only. GetIdealCameraScale computes a resolution-based scale
        /// but does not write this field.
        /// </summary>
        public static float CameraScale = 2f;

        public static float MouseScale = 2f;

        public static float ZoomScale = 4f;

        /// <summary>
        /// UI Scale
        /// </summary>
        public static int InterfaceScale = 2;
        public static float InterfaceOutputScale = 1;

        /// <summary>
        /// Chunk scaling. Also acts as the scale that the geometry is rendered at.
        /// </summary>
        public static int RenderScale = 1;

        public static bool ConsoleMode = false;

        public static bool HotbarEnabled = false;
        
        /// <summary>
        /// Percent patterns of 1 put no space before the sign, so 0.5 formatted with "P0" gives
        /// "50%" and -0.5 gives "-50%", rather than "50 %" under pattern 0. All other settings are
        /// the defaults of a new NumberFormatInfo.
        /// </summary>
        public static readonly IFormatProvider NumberFormat = new System.Globalization.NumberFormatInfo {PercentPositivePattern = 1, PercentNegativePattern = 1};

        public static bool LoadEntitiesFromWorld = true;

        public static bool CreatorMode = false;
        
        public static readonly EntityWrapper DummyEntity = new EntityWrapper(0, new EntitySystem(1));
        
        public static GameTime GameTime = new GameTime();

        public static Color TransparentBlack = new Color(Color.Black, 0.75F);
        /// <summary>
        /// All three textures stay null until Initialize loads them, so readers must handle null
        /// before that.
        /// </summary>
        public static Texture2D? NoTexture = null;
        public static Texture2D? NoTexture2 = null;
        public static Texture2D? BlankTexture = null;
        /// <summary>
        /// Starting values: UI and audio are on, the camera follows the player, and every grid,
        /// hitbox, light-source and lighting override flag is off.
        /// </summary>
        public static GameProperties GameProperties = new GameProperties()
        {
            EnableGameUi = true,
            LockCameraToPlayer = true,
            EnableGameAudio = true,
            DisableGameUi = false,
            OverrideCamera = false,
            DrawPixelGrid = false,
            DrawTileGrid = false,
            ShowHitBoxes = false,
            QuickRender = false,
            NeutraliseLighting = false,
            ShowPointLightSources = false

        };

        /// <summary>
        /// Colour blends like the non-premultiplied preset. For alpha, destination alpha is scaled
        /// by the preset's blend factor instead of by inverse source alpha, and the source term is
        /// added onto it, so the draw does not fade the existing alpha.
        /// </summary>
        public static readonly BlendState NonPreMultipliedAddAlpha = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Add,
            AlphaDestinationBlend = Blend.BlendFactor,
            AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
            BlendFactor = BlendState.NonPremultiplied.BlendFactor,
            ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
            ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
            ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
        };

        /// <summary>
        /// Same colour handling as the additive variant, but the alpha result is the larger of the
        /// two alpha terms instead of their sum.
        /// </summary>
        public static readonly BlendState NonPreMultipliedMaxAlpha = new BlendState
        {
            AlphaBlendFunction = BlendFunction.Max,
            AlphaDestinationBlend = Blend.BlendFactor,
            AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
            BlendFactor = BlendState.NonPremultiplied.BlendFactor,
            ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
            ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
            ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
        };

        /// <summary>
        /// Colour uses ordinary source-alpha over blending. Alpha is source alpha times (1 minus
        /// destination alpha) plus destination alpha, so it grows toward 1 without passing it: a
        /// destination of 0.5 under a source of 0.5 gives 0.5 × 0.5 + 0.5 = 0.75.
        /// </summary>
        public static BlendState CorrectBlend = new BlendState
        {
            ColorSourceBlend = Blend.SourceAlpha,
            ColorDestinationBlend = Blend.InverseSourceAlpha,
            ColorBlendFunction = BlendFunction.Add,

            AlphaSourceBlend = Blend.InverseDestinationAlpha,
            AlphaDestinationBlend = Blend.One,
            AlphaBlendFunction = BlendFunction.Add,
        };

        public static readonly float DefaultKnockbackDuration = 0.1f;
        
        public static int DefaultPrimaryStatValue = 10;

        public static readonly string DiscordUrl = "https://chat.example/invite";
        public static readonly string QqUrl = "https://group.example/join";

        /// <summary>
        /// A dictionary mapping language codes (e.g., "en_US") to their respective display names.
        /// </summary>
        public static readonly Dictionary<string, string> SupportedLanguageCodes = new Dictionary<string, string>
        {
            { "en", "English" },
            { "zh_CN", "简体中文" },
            { "de_DE", "Deutsch" },
            { "es_ES", "Español" },
            { "fr_FR", "Français" },
            { "pl_PL", "Polski" },
            { "pt_BR", "Português (Brasil)" },
            { "ru_RU", "Русский" },
            { "ja_JP", "日本語" },
            { "tr_TR", "Türkçe" },
            { "ko_KR", "한국어" },
            { "zh_TW", "繁體中文" },
            { "<testing>", "<testing>" }
        };
        
        /// <summary>
        /// Both the capabilities query and the current state of player one must report a
        /// connection. Other player indices are not checked.
        /// </summary>
        public static bool IsControllerConnected()
        {
            bool caps = GamePad.GetCapabilities(PlayerIndex.One).IsConnected;
            return caps && GamePad.GetState(PlayerIndex.One).IsConnected;
        }
        
        /// <summary>
        /// Returns true only when the entity is the local player and the entity it carries has a
        /// BucketController. In every other case, including when nothing is carried, bucket is set
        /// to null and false is returned, which matches the MaybeNullWhen(false) contract.
        /// </summary>
        public static bool CheckIsLocalPlayerAndGetBucket(EntityWrapper otherEntity, [MaybeNullWhen(false)] out BucketController bucket)
        {
            if (PlayerHelper.IsLocalPlayer(otherEntity))
            {
                var heldBucket = otherEntity.CarriedEntity?.Controller as BucketController;
                if (heldBucket != null)
                {
                    bucket = heldBucket;
                    return true;
                }
            }

            bucket = null;
            return false;
        }
        
        /// <summary>
        /// The height comes from the saved resolution in windowed mode and from the live viewport
        /// otherwise. Integer division by 360 then gives a whole multiple: 1080 gives 3, 1440 gives
        /// 4, 900 gives 2, and any height under 360 gives 0.
        /// </summary>
        public static float GetIdealCameraScale()
        {
            int screenHeight = GameUserSettings.DisplayUserSettings.DisplayMode == CandideDisplayMode.Window
                ? GameUserSettings.DisplayUserSettings.GameResolution.Y
                : GraphicsDevice.Viewport.Height;
            int idealScale = screenHeight / 360;
            return idealScale;
        }
        
        /// <summary>
        /// Resolves the engine's native window handle to its Windows Forms form and sets the form's
        /// top-most flag. It does nothing before Initialize or without a window, and it swallows
        /// any exception, so the error handlers can call it unconditionally.
        /// </summary>
        public static void ForceTopMostWindow(bool topMost)
        {
            try
            {
                if (Game is null) return;
                if (Game.Window is null) return;
                var ctrl = System.Windows.Forms.Control.FromHandle(Game.Window.Handle);
                var form = ctrl?.FindForm();
                if (form is not null) form.TopMost = topMost;
            }
            catch
            {
                // I don't care
            }
        }
        
        /// <summary>
        /// Float division keeps half pixels: a 1920 by 1080 viewport gives (960, 540), and a width
        /// of 1367 gives 683.5. The value is recomputed from the current viewport on each access.
        /// </summary>
        public static Vector2 CenterOfScreen => new(GraphicsDevice.Viewport.Width / 2f, GraphicsDevice.Viewport.Height / 2f);
    }
}
