/*
 * Declares the shared static state of the partial DeferredRenderer. This covers the graphics
 * objects, shapes and batchers, the per-frame lists of sprites, fogs, lights and animated
 * entities, and the public tuning fields with their defaults. Reference fields without an
 * initializer start as null, and value fields start at zero or false, until something assigns
 * them. The frame and light lists are readonly, so they are filled and cleared in place rather
 * than replaced.
 */
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics.Batcher;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;

namespace Calratec.Graphics;

/// <summary>
/// The renderer's state: the device and its render targets, the shaders, the shapes and batch
/// renderers it draws with, what is queued for the current frame, and the settings that the
/// renderer window changes.
/// </summary>
public static partial class DeferredRenderer
{
    private static GraphicsDevice _graphics;
    private static SpriteBatch _spriteBatch;
    private static int _renderWidth;
    private static int _renderHeight;
    private static bool _initialSetupDone;
    private static bool _initialized;

    // G-buffer and the screen-sized passes.
    private static readonly RenderTargetBinding[] DeferredBinding = new RenderTargetBinding[4];
    /// <summary>
    /// Four maps, the same number as the bindings DeferredBinding has room for.
    /// </summary>
    private static RenderTarget2D _albedoMap, _positionMap, _normalMap, _metallicMap;
    private static RenderTarget2D _depthMap, _topDownDepthMap, _topDownPositionMap;
    private static RenderTarget2D _ssaoTexture, _pingTexture, _pongTexture, _lightPassTexture, _tempTexture;
    private static RenderTarget2D _bloomPingTexture, _bloomPongTexture, _bloomPingTexture2, _bloomPongTexture2;
    private static RenderTarget2D _dofPingTexture, _dofPongTexture, _dofPingTexture2, _dofPongTexture2, _dofHqTexture;
    private static RenderTarget2D _floorNoiseRenderTarget;
    private static Texture2D _floorNoiseTexture;
    private static int _pingPongCounter;

    private static Texture2D _cloudTexture, _gridTexture, _laserTexture, _causticsTexture, _waterHeightMapTexture;

    private static Effect _deferredShader, _deferredSpriteBatchedShader, _deferredBatchedEntitiesShader;
    private static Effect _lightShader, _lightBatchedShader, _cloudShader, _pingShader, _ssao2Shader, _fogShader;
    private static Effect _inspectShader, _lavaShader, _grassFieldShader, _floorNoiseShader, _dropShadowBatchedShader;
    /// <summary>
    /// BasicEffect is MonoGame's built-in effect, built from the device alone, unlike the Effect
    /// fields around it.
    /// </summary>
    private static BasicEffect _basicShader;
    /// <summary>
    /// The only effect here that code outside the class can reach.
    /// </summary>
    public static Effect SpriteColorShader;

    private static BlendState _deferredBlendState, _deferredLightPassBlendState, _entityBlendState, _particleBlendState, _fogBlendState;

    // Shapes.
    private static VertexBuffer _verticalCenteredPlaneBuffer, _horizontalCenteredPlaneBuffer, _horizontalLeftCenteredPlaneBuffer;
    private static VertexBuffer _horizontalTopLeftPlaneVBuffer, _entityPlaneVBuffer, _entityPlaneFlipVBuffer;
    private static VertexBuffer _screenQuadBuffer, _screenPolygonBuffer;
    private static VertexBuffer _centeredCircleVertexBuffer, _centeredCylinderVertexBuffer, _aabbCubeVertexBuffer, _coneLightVertexBuffer;
    private static IndexBuffer _centeredCircleIndexBuffer, _centeredCylinderIndexBuffer, _aabbCubeIndexBuffer;
    private static IndexedMesh _entityPlaneVMesh, _entityPlaneFlipVMesh;
    private static IndexedBasePlane _indexedBasePlane;

    // Batch renderers.
    private static RenderBatchedIndexedEntities EntitiesBatchRenderer;
    /// <summary>
    /// Two fields of one batcher type; each instance keeps its own batch.
    /// </summary>
    private static RenderBatchedParticles ParticleBatchRenderer, ConstructionSitesBatchRenderer;
    private static RenderBatchedSpacs SpacsBatchRenderer;
    private static RenderBatchedDropShadows DropShadowBatchRenderer;
    /// <summary>
    /// On submit it binds the position texture of the last fog quad pushed as the effect's
    /// Positions parameter.
    /// </summary>
    private static RenderBatchedFog FogBatchRenderer;

    // Camera.
    public static Matrix Camera = Matrix.Identity;
    public static Matrix Projection = Matrix.Identity;
    /// <summary>
    /// These matrices have no initializers, so they start as all-zero matrices, not identity,
    /// unlike Camera and Projection.
    /// </summary>
    private static Matrix _cameraProjection;
    private static Matrix _world, _normalWorld, _position, _rotation, _scale;

    /// <summary>
    /// How high above the ground the camera looks from; nothing above it is drawn.
    /// </summary>
    public static float Height = 480f;

    /// <summary>
    /// 0 draws the skewed top-down view, 1 the first-person view.
    /// </summary>
    public static int Mode;
    public static Vector3 FpsCameraPos;
    /// <summary>
    /// Vector3.Forward is (0, 0, -1) in MonoGame, so the first-person camera starts facing negative
    /// Z.
    /// </summary>
    private static Vector3 _fpsCameraDirection = Vector3.Forward;
    private static bool _interpolating;
    private static bool _interpolationHotKeysEnabled;
    /// <summary>
    /// Interpolation starts idle: direction 1, progress 0, speed 1, and hot keys off.
    /// </summary>
    private static float _interpolationDirection = 1f;
    private static float _interpolationProgress;
    private static float _interpolationSpeed = 1f;

    /// <summary>
    /// The visible part of the world in screen units, and the tiles under it (those that can
    /// cast a shadow into it reach further).
    /// </summary>
    public static RectangleF ScreenArea;
    public static RectangleF RawScreenArea;
    public static Rectangle TileScreenArea;
    public static Rectangle TileShadowScreenArea;

    public static int SkipEntityId = -1;
    public static bool DrawingShadows;
    public static bool SaveSlotIsLoading;
    public static bool AmdMode;

    // What is drawn this frame.
    public static readonly List<ImmediateSprite> ImmediateSprites = [];
    /// <summary>
    /// Readonly fixes only the list reference, so these lists are cleared and refilled in place.
    /// </summary>
    public static readonly List<FogInstance> ImmediateFogs = [];
    public static readonly List<LineLight> LineLights = [];
    public static readonly List<GrassFieldController> GrassFields = [];
    /// <summary>
    /// Each entry pairs an entity wrapper with its animation state machine. The player list adds
    /// the player state, skins and rendering arguments.
    /// </summary>
    private static readonly List<(EntityWrapper, EntitySpacAnimationStateMachine)> EntitySpacs = [];
    private static readonly List<(EntityWrapper, PlayerSpacState, SpacSkins, SpacRenderingArgs)> PlayerSpacs = [];
    private static readonly List<(CreatureDeathHandler, EntitySpacAnimationStateMachine)> DeathSpacs = [];
    private static readonly List<int> ParticlesSortList = [];
    private static readonly List<int> ProjectilesSortList = [];

    // Lights.
    public static readonly List<DirectionalLight> DirectionalLights = [];
    public static readonly List<PointLight> PointLights = [];
    /// <summary>
    /// A single light built once with a zero position and two unit vectors; readonly keeps this
    /// same instance.
    /// </summary>
    private static readonly PointLight SharedPointLight = new(Vector3.Zero, Vector3.One, Vector3.One);
    public static DirectionalLight Sun, Moon;
    /// <summary>
    /// Blue sits slightly above red and green (0.35 against 0.3), with full alpha.
    /// </summary>
    public static Vector4 AmbientColor = new(0.3f, 0.3f, 0.35f, 1f);
    public static Vector3 SunColor = Vector3.One;
    public static float Metallness = 0.5f;
    public static float Roughness = 0.5f;
    public static float TestLightFallOffDistance = 64f;
    public static float TestLightFallOffTweakDistanceMult = 1f;
    public static float TestLightHardnessFallOffDistance = 16f;
    public static int LightBandingMode;
    public static bool GammaLightMixing;
    /// <summary>
    /// 1 / 2.2, about 0.4545, the inverse of the common 2.2 display gamma.
    /// </summary>
    public static float GammaLightMixingAmount = 1f / 2.2f;
    public static bool PointLightEntityShadowsEnabled = true;
    public static bool NormalizeLight;
    public static int NormalizeMode;

    // Ambient occlusion.
    public static bool EnableAmbientOcclusion = true;
    /// <summary>
    /// Sixteen entries each, all zero until filled.
    /// </summary>
    private static readonly float[] RandomAngle = new float[16];
    private static readonly float[] RandomStep = new float[16];
    private static float _hbaoWorldSpaceRadius = 24f;
    private static float _hbaoBias = 0.1f;
    private static float _hbaoCutOff = 0.5f;
    private static float _hbaoDotScale = 1f;

    // Clouds and fog.
    public static Vector3 CloudWeights;
    public static Vector4 CloudBaseOffset;
    public static float CloudStart = 0.5f;
    public static float CloudWidth = 0.3f;
    public static float CloudStrength = 0.3f;
    public static bool FogEnabled = true;
    public static bool FogVolumetricEnabled;
    public static bool FogForceNightColor;
    public static Vector4 FogNightColor = new(0.1f, 0.1f, 0.2f, 1f);
    public static float FogHeight = 32f;
    public static float FogHeightFade = 16f;
    public static float FogTransparency = 0.5f;
    /// <summary>
    /// PiOver4 is 45 degrees in radians, about 0.785.
    /// </summary>
    public static float FogAngle = MathHelper.PiOver4;
    public static bool FloorNoise = true;
    public static float FloorNoiseMult = 1f;
    public static bool GrassNoiseEnabled = true;
    public static float SubtractTempAmount;

    // Water.
    public static bool OverrideWaterColor;
    public static Vector4 WaterColor = new(0.1f, 0.4f, 0.8f, 0.5f);
    public static Vector4 WaterFoamLine = Vector4.One;
    public static Vector3 WaterColorAbsorption = new(0.4f, 0.2f, 0.1f);
    /// <summary>
    /// Not normalised: (0, 1, 1) has a length of about 1.414.
    /// </summary>
    public static Vector3 WaterViewDirection = new(0, 1, 1);
    public static float WaterHeight = 4f;
    public static int WaterReflectionSamples = 8;
    /// <summary>
    /// Both start at zero; _waterRenderTime starts at TimeSpan.Zero.
    /// </summary>
    private static int _waterShaderMode;
    private static TimeSpan _waterRenderTime;

    // Post processing.
    public static float Exposure = 1f;
    public static bool HdrToneMapping;
    public static bool MultiplyToneMapping;
    public static float MultiplyAmount = 1f;
    public static bool SubtractToneMapping;
    public static float SubtractAmount;
    public static bool GammaCorrection = true;
    public static bool BlackAndWhite;
    public static int BlackAndWhiteMode;
    public static bool OutlinesEnabled;
    public static Vector4 OutlineColor = new(0, 0, 0, 1);
    public static bool BloomEnabled = true;
    public static bool BloomPixelated;
    /// <summary>
    /// Bloom defaults to a render scale of 4, depth of field to 2.
    /// </summary>
    public static float BloomRenderScale = 4f;
    public static float BloomCutOff = 1f;
    public static float BloomStrength = 0.3f;
    public static float BloomDecayStrength = 0.5f;
    public static float BloomStepSize = 1f;
    public static bool DofEnabled;
    public static bool DofPixelated;
    public static float DofRenderScale = 2f;
    public static int DofBlurType;
    public static float DofCutOffLow = 0.2f;
    public static float DofCutOffLowRamp = 0.1f;
    public static float DofCutOffHigh = 0.8f;
    public static float DofCutOffHighRamp = 0.1f;
    public static float DofGamma = 1f;
    public static float DofSampleCount = 32f;
    public static float DofSpeed = 1f;
    public static float DofStepSize = 1f;
    public static float DofStrength = 1f;
    public static bool ChromaticAberrationEnabled;
    public static float ChromaticAberrationStrength = 1f;
    public static bool FilmGrainEnabled;
    public static float FilmGrainStrength = 0.1f;
    public static bool LensDistortionEnabled;
    public static float LensDistortionK = 0.1f;
    public static float LensDistortionKCube;
    public static float LensDistortionS = 1f;

    // Debugging.
    public static bool DebugMode;
    public static bool DebugNormals;
    /// <summary>
    /// The alpha channel starts off, while red, green and blue start on.
    /// </summary>
    public static bool InspectChannelR = true, InspectChannelG = true, InspectChannelB = true, InspectChannelA;
    /// <summary>
    /// Not readonly, unlike the frame lists, so these two lists can be replaced as well as changed.
    /// </summary>
    private static List<Texture2D> DebugTextures = [];
    private static List<string> DebugTextureNames = [];
    private static int _currentTexture;
    private static bool _showDebugTexture;
    private static bool _whiteBackground;
}
