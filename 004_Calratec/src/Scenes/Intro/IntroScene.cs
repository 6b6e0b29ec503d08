using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.Scene;
using Calratec.Scenes.LoadingScreen;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Calratec.Scenes.Intro;

public class IntroScene : GameScene
{
    private Dictionary<int, List<IntroLayer>> _sceneLayers = new();
    private Dictionary<int, List<IntroText>> _sceneTexts = new();
    private int _currentScene = 1;
    private float _sceneTimer = 0f;
    private float _bobTimer = 0f;
    private float _animationTimer = 0f;
    private float _baseAnimationTime = 0.3f;
    private bool _paused = false;

    private const int TextFont = 0;
    private const int DisplayFont = 1;

    SpriteBatch SpriteBatch => Globals.SpriteBatch;

    public override void Initialize()
    {
    }

    public override void OnSceneActivated()
    {
        SetScene(1);
        base.OnSceneActivated();
    }

    public override void OnSceneDeactivated()
    {
        SoundPlayer.StopAllEvents();
        base.OnSceneDeactivated();
    }

    public override void LoadContent()
    {
        LoadScene1("media/pictures/intros/scene 1", 10, 11f);
        LoadScene2("media/pictures/intros/scene 2");
        LoadScene3("media/pictures/intros/scene 3");
        LoadScene4("media/pictures/intros/scene 4");
        SetupTexts();
    }

    public void SetupTexts()
    {
        const float scale = 11;
        const float startingHeight = 80;

        _sceneTexts[1] =
        [
            new IntroText(2, new Vector2(0, startingHeight + scale * -0.7f), 4, DisplayFont, "Intro_1"),
            new IntroText(3.3f, new Vector2(0, startingHeight + scale * 1f), 4, TextFont, "Intro_2"),
            new IntroText(6.8f, new Vector2(0, startingHeight + scale * 2.5f), 4, TextFont, "Intro_3"),
            new IntroText(9, new Vector2(0, startingHeight + scale * 4f), 3, TextFont, "Intro_4"),
        ];

        _sceneTexts[2] =
        [
            new IntroText(0f, new Vector2(0, startingHeight + scale * 0f),4, TextFont,  "Intro_5"),
            new IntroText(3.5f, new Vector2(0, startingHeight + scale * 1f), 4, DisplayFont,"Intro_6"),
            new IntroText(5.5f, new Vector2(0, startingHeight + scale * 2.5f), 4, TextFont, "Intro_7"),
            new IntroText(8, new Vector2(0, startingHeight + scale * 3.5f), 4, TextFont, "Intro_8"),
        ];

        var scene3Pos = new Vector2(-85, 60);
        _sceneTexts[3] =
        [
            new IntroText(0.5f, scene3Pos + new Vector2(0, scale * 0f),4, TextFont,  "Intro_9"),
            new IntroText(2.9f, scene3Pos + new Vector2(0, scale * 1.1f), 4, TextFont,  "Intro_10"),
            new IntroText(7f, scene3Pos + new Vector2(0, scale * 2.2f), 4, TextFont,  "Intro_11"),
        ];

        var scene4Pos = new Vector2(80, 60);
        _sceneTexts[4] =
        [
            new IntroText(0f, scene4Pos + new Vector2(0, scale * 0f),3f, TextFont,  "Intro_12"),
            new IntroText(2.5f, scene4Pos + new Vector2(0, scale * 1), 3, TextFont,  "Intro_13"),
            new IntroText(5f, scene4Pos + new Vector2(0, scale * 2), 4f, TextFont,  "Intro_14"),
            new IntroText(8f, scene4Pos + new Vector2(0, scale * 4), 4, TextFont,  "Intro_15"),
        ];
    }

    public void LoadScene1(string path, int numberedLayers, float depthMax)
    {
        var layers = new List<IntroLayer>();
        for (var i = 1; i <= numberedLayers; i++)
        {
            var depth = (depthMax - i) / depthMax;
            if (i == 8)
                continue;
            layers.Add(new IntroLayer
            {
                Depth = depth,
                Texture = Content.Texture($"{path}/{i}")
            });
        }

        layers.Add(new IntroLayer
        {
            Depth = (depthMax - 8) / depthMax,
            Texture = Content.Texture(path + "/8"),
            AnimationFrames = 3,
            AnimationFrameTime = 0.3f,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(8.25f, 1, depthMax),
            Texture = Content.Texture(path + "/bunting1"),
            AnimationFrames = 2,
            AnimationFrameTime = 1f,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(9.25f, 1, depthMax),
            Texture = Content.Texture(path + "/bunting2"),
            AnimationFrames = 3,
            AnimationFrameTime = 0.6f,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(6.5f, 1, depthMax),
            Texture = Content.Texture(path + "/people1"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(8.5f, 1, depthMax),
            Texture = Content.Texture(path + "/people2"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(10.5f, 1, depthMax),
            Texture = Content.Texture(path + "/people3"),
        });

        _sceneLayers[1] = layers.OrderByDescending(layer => layer.Depth).ToList();
    }

    public void LoadScene2(string path)
    {
        var layers = new List<IntroLayer>();
        var numberedLayers = 12;
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(1, 1, numberedLayers),
            Texture = Content.Texture(path + "/1-sky"),
        });
        
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(2, 1, numberedLayers),
            Texture = Content.Texture(path + "/2-rear_buildings"),
        });

        var smallFrameSpeed = 0.2f;
        var mediumFrameSpeed = 0.5f;

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(3, 1, numberedLayers),
            Texture = Content.Texture(path + "/3-smoke_1"),
            AnimationFrames = 3,
            AnimationFrameTime = mediumFrameSpeed,
        });
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(4, 1, numberedLayers),
            Texture = Content.Texture(path + "/4-ground"),
        });
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(5, 1, numberedLayers),
            Texture = Content.Texture(path + "/5-temple"),
            AnimationFrames = 3,
            AnimationFrameTime = smallFrameSpeed,
        });
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(6, 1, numberedLayers),
            Texture = Content.Texture(path + "/6-pillars"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(7, 1, numberedLayers),
            Texture = Content.Texture(path + "/7-smoke_2"),
            AnimationFrames = 3,
            AnimationFrameTime = mediumFrameSpeed,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(8, 1, numberedLayers),
            Texture = Content.Texture(path + "/8-building_1"),
            AnimationFrames = 3,
            AnimationFrameTime = smallFrameSpeed,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(9, 1, numberedLayers),
            Texture = Content.Texture(path + "/9-building_2"),
            AnimationFrames = 3,
            AnimationFrameTime = smallFrameSpeed,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(10, 1, numberedLayers),
            Texture = Content.Texture(path + "/10-building_3"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(11, 1, numberedLayers),
            Texture = Content.Texture(path + "/11-building_4"),
        });

        _sceneLayers[2] = layers.OrderByDescending(layer => layer.Depth).ToList();
    }

    public void LoadScene3(string path)
    {
        var layers = new List<IntroLayer>();
        var numberedLayers = 10;
        const float smallFrameSpeed = 1f / 3f;

        layers.Add(new IntroLayer
        {
            Depth = 1,
            Texture = Content.Texture(path + "/bg"),
        });
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(1.5f, 1, numberedLayers),
            Texture = Content.Texture(path + "/bg_path2"),
        });
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(2, 1, numberedLayers),
            Texture = Content.Texture(path + "/bgpillars"),
        });
        layers.Add(new IntroLayer
        {
            Depth =CandideMathHelper.From1To0Between(3, 1, numberedLayers),
            Texture = Content.Texture(path + "/trees"),
        });
        layers.Add(new IntroLayer
        {
            Depth =CandideMathHelper.From1To0Between(3.5f, 1, numberedLayers),
            Texture = Content.Texture(path + "/pillars"),
        });
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(4.5f, 1, numberedLayers),
            Texture = Content.Texture(path + "/bg_path"),
        });
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(4.75f, 1, numberedLayers),
            Texture = Content.Texture(path + "/bushes"),
        });

        layers.Add(new IntroLayer
        {
            Depth =CandideMathHelper.From1To0Between(5, 1, numberedLayers),
            Texture = Content.Texture(path + "/zombies1"),
            Tag = 1
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(6, 1, numberedLayers),
            Texture = Content.Texture(path + "/fog2"),
            AnimationFrames = 3,
            AnimationFrameTime = smallFrameSpeed,
            Tag = 2
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(6.01f, 1, numberedLayers),
            Texture = Content.Texture(path + "/zombies2"),
            Tag = 1
        });

        layers.Add(new IntroLayer
        {
            Depth =CandideMathHelper.From1To0Between(7, 1, numberedLayers),
            Texture = Content.Texture(path + "/zombies3"),
            Tag = 1
        });

        layers.Add(new IntroLayer
        {
            Depth =CandideMathHelper.From1To0Between(8, 1, numberedLayers),
            Texture = Content.Texture(path + "/zombies4"),
            Tag = 1
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(9, 1, numberedLayers),
            Texture = Content.Texture(path + "/fog"),
            AnimationFrames = 3,
            AnimationFrameTime = smallFrameSpeed,
            Tag = 3
        });

        _sceneLayers[3] = layers.OrderByDescending(layer => layer.Depth).ToList();
    }

    public void LoadScene4(string path)
    {
        var layers = new List<IntroLayer>();
        var numberedLayers = 10;
        var smallFrameSpeed = 0.2f;

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(1, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_bg"),
        });
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(2, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_sky"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(3, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_hills1"),
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(4, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_hills2"),
        });
        
        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(8, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_foreground"),
            AnimationFrames = 4,
            AnimationFrameTime = smallFrameSpeed,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(9, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_person1"),
            AnimationFrames = 4,
            AnimationFrameTime = _baseAnimationTime,
        });

        layers.Add(new IntroLayer
        {
            Depth = CandideMathHelper.From1To0Between(9.2f, 1, numberedLayers),
            Texture = Content.Texture(path + "/scene4_person2"),
            AnimationFrames = 4,
            AnimationFrameTime = _baseAnimationTime,
        });

        _sceneLayers[4] = layers.OrderByDescending(layer => layer.Depth).ToList();
    }

    struct IntroText
    {
        public float ShowAtTime;
        public float ShowForTime;
        public string Text;
        public Vector2 Position;
        public int FontStyle;

        public IntroText(float showAtTime, Vector2 position, float showForTime, int fontStyle, string stringId)
        {
            ShowAtTime = showAtTime;
            Position = position;
            ShowForTime = showForTime;
            Text = Shared.Text.StringDefinitions.GetString(stringId);
            FontStyle = fontStyle;
        }
    }

    struct IntroLayer
    {
        public float Depth;
        public Texture2D Texture;
        public int Tag;
        public int AnimationFrames;
        public float AnimationFrameTime;
    }

    public override void Update(GameTime gameTime)
    {
        float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
        SoundPlayer.Update(0,0,0);
        InputManager.Update(gameTime);

        if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.Escape)
            || InputManager.Pressed(Microsoft.Xna.Framework.Input.Buttons.B))
        {
            GameSceneManager.SetCurrentScene<LoadingScreen.LoadingScreen>();
        }

        if (IsActive 
            && (InputManager.Down(Microsoft.Xna.Framework.Input.Keys.LeftAlt) 
            || InputManager.Down(Microsoft.Xna.Framework.Input.Keys.RightAlt))
            && InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.F4))
        {
            Game.Exit();
            return;
        }

        _animationTimer += elapsedTime;

        if(_paused)
            return;        
        
        _sceneTimer += elapsedTime;
        _bobTimer += elapsedTime;

        if (_sceneTimer >= 12)
            SetScene(_currentScene + 1);
    }

    public void SetScene(int sceneNumber)
    {
        _currentScene = sceneNumber;
        _sceneTimer = 0;

        if (_currentScene > 4)
        {
            GameSceneManager.SetCurrentScene<LoadingScreen.LoadingScreen>();
        }

        if (_currentScene == 1)
        {
            _bobTimer = 0;
            _animationTimer = 0;
            SoundPlayer.StopAllEvents();
            SoundPlayer.PlayEventOneShot("event:/music/main_menu/cinematic_intro_music", 1, 1);
            SoundPlayer.PlayEventOneShot("event:/interface/cinematic intro/sfx_cinematic_intro", 1, 1);
            SoundPlayer.PlayEventOneShot("event:/voiceovers/vx_cinematic_intro", 1, 1);
        }
    }

    public override void Draw(GameTime gameTime)
    {
        GraphicsDevice.Clear(Color.Black);
        var viewportSize = GraphicsDevice.Viewport;
        var virtualSize = new Vector2(512, 224);
        var virtualToPhysicalRatio = System.MathF.Min((viewportSize.Width) / virtualSize.X, viewportSize.Height / virtualSize.Y);
        var virtualViewportSize = new Vector2(viewportSize.Width, viewportSize.Height) / virtualToPhysicalRatio;

        bool centerX = false;
        bool centerY = true;

        var layers = _sceneLayers[_currentScene];
        SpriteBatch.Begin(sortMode: SpriteSortMode.FrontToBack, blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.PointClamp);
        foreach (var layer in layers)
        {
            var frames = layer.AnimationFrames > 1 ? layer.AnimationFrames : 1;
            var textureSize = new Point(layer.Texture.Width / frames, layer.Texture.Height);
            Vector4 multiplyColor = Vector4.One;
            Vector2 bobOffset = Vector2.Zero;

            float layerBobTimer = _bobTimer + 931; // offset
            bobOffset.Y = System.MathF.Sin(layerBobTimer * layer.Depth) * InterpolationHelperExtemsion.QuadIn(CandideMathHelper.From0To1Between(layer.Depth, 1, 0)) * 4; // max 4f offset

            if (_currentScene == 1)
            {
                var animationLengthSeconds = 10f;
                if (layer.Depth < 0.8f && _sceneTimer < animationLengthSeconds)
                {
                    float layerDepth = layer.Depth;
                    if (MathF.Abs(layer.Depth - (1f - (5.999f / 11f))) < 0.01f)
                    {
                        layerDepth = 3f / 11f;
                    }
                    var interpolation = 1f - InterpolationHelperExtemsion.SineInOut(_sceneTimer / animationLengthSeconds);
                    var offset = CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.QuadIn(layerDepth), 36f, 280f);
                    bobOffset.Y += offset * interpolation;
                }
            }
            else if (_currentScene == 3)
            {
                var animationLengthSeconds = 10f;

                // test height
                if (layer.Tag == 1)
                {
                    var delay = 2.85f + (1 - layer.Depth) * 2f; // seconds delay based on depth
                    // delay the alpha a little
                    var layerTime = delay - (_sceneTimer / 2f);
                    layerTime = CandideMathHelper.From0To1Between(layerTime, 0.25f, 0);
                    layerTime = InterpolationHelperExtemsion.QuadIn(layerTime);
                    bobOffset.Y += InterpolationHelperExtemsion.CubeIn(1 - layerTime) * 16f;
                    multiplyColor.W = layerTime;
                }

                // swipe movement
                if (layer.Depth < 1.1f)
                {
                    float layerDepth = layer.Depth;

                    var interpolation = 1f - InterpolationHelperExtemsion.SineInOut(CandideMathHelper.Limit0To1(_sceneTimer / animationLengthSeconds));
                    var offset = CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.QuadIn(layerDepth), 8f, 32f);
                    bobOffset.Y += offset * interpolation;
                }

                // side x movements
                var fogTestTime2 = 16f;
                var moveInIner = 1 - InterpolationHelperExtemsion.QuadOut(CandideMathHelper.Limit0To1(_sceneTimer / fogTestTime2));
                if (layer.Tag == 2)
                {
                    var offsetX = 160;
                    bobOffset.X += offsetX * moveInIner;
                }
                if (layer.Tag == 3)
                {
                    var offsetX = 80;
                    bobOffset.X -= offsetX * moveInIner;
                }
            }
            else if (_currentScene == 4)
            {
                bobOffset.Y *= 0.66f;

                if (layer.Depth < 0.25f)
                    bobOffset.Y -= 10f;

                // bg
                var animationLengthSeconds = 10f;
                if (layer.Depth < 1f)
                {
                    float layerDepth = layer.Depth;
                    if (MathF.Abs(layer.Depth - (1f - (7.999f / 11f))) < 0.01f)
                    {
                        layerDepth = 8f / 11f;
                    }

                    var interpolation = 1f - InterpolationHelperExtemsion.SineInOut(CandideMathHelper.Limit0To1(_sceneTimer / animationLengthSeconds));
                    var offset = CandideMathHelper.InterpolateBetween(InterpolationHelperExtemsion.QuadIn(layerDepth), 24f, 180f);
                    bobOffset.Y += offset * interpolation;
                }

                bobOffset.X += MathF.Cos((_sceneTimer + 9112) * layer.Depth) * InterpolationHelperExtemsion.QuadIn(CandideMathHelper.From0To1Between(layer.Depth, 0.5f, 0)) * 3f;
            }

            var worldOffset = bobOffset;

            if (centerX)
            {
                worldOffset.X += (virtualViewportSize.X - textureSize.X) / 2f;
            }

            if (centerY)
            {
                worldOffset.Y += (virtualViewportSize.Y - textureSize.Y) / 2f;
            }

            worldOffset *= virtualToPhysicalRatio;

            var srcRef = 0;
            if (frames > 1)
            {
                var frameIndex = (int)(_animationTimer / layer.AnimationFrameTime) % frames;
                srcRef = textureSize.X * frameIndex;
            }

            SpriteBatch.Draw(layer.Texture, worldOffset, new Rectangle(srcRef, 0, textureSize.X, textureSize.Y), multiplyColor.ToColor(), 0, Vector2.Zero, new Vector2(virtualToPhysicalRatio), SpriteEffects.None, 0);
        }

        // draw second collection of temple layers
        {
            float faderTime = 0.5f;
            if (_currentScene == 2 && _sceneTimer < 5 + faderTime)
            {
                foreach (var layer in _sceneLayers[1])
                {
                    var frames = layer.AnimationFrames > 1 ? layer.AnimationFrames : 1;
                    var textureSize = new Point(layer.Texture.Width / frames, layer.Texture.Height);
                    Vector4 multiplyColor = Vector4.One;
                    Vector2 bobOffset = Vector2.Zero;

                    float layerBobTimer = _bobTimer + 931; // offset
                    bobOffset.Y = System.MathF.Sin(layerBobTimer * layer.Depth) * InterpolationHelperExtemsion.QuadIn(CandideMathHelper.From0To1Between(layer.Depth, 1, 0)) * 4; // max 4f offset

                    // fade time
                    {
                        float layerDepth = layer.Depth;
                        if (layerDepth > 0.8f)
                            layerDepth = 0.8f;

                        if (MathF.Abs(layer.Depth - (1f - (5.999f / 11f))) < 0.01f)
                        {
                            layerDepth = 3f / 11f;
                        }

                        var layerFaderTimer = MathF.Max(0, _sceneTimer - faderTime);
                        layerDepth = 2.5f - InterpolationHelperExtemsion.QuadIn(layerDepth) * 2f - layerFaderTimer * layerFaderTimer * 0.5f;

                        layerDepth = CandideMathHelper.Limit0To1(layerDepth);
                        multiplyColor.W = layerDepth;
                        
                    }

                    if (multiplyColor.W < 0.000001f)
                        continue;

                    var worldOffset = bobOffset;
                    
                    if (centerX)
                    {
                        worldOffset.X += (virtualViewportSize.X - textureSize.X) / 2f;
                    }

                    if (centerY)
                    {
                        worldOffset.Y += (virtualViewportSize.Y - textureSize.Y) / 2f;
                    }

                    worldOffset *= virtualToPhysicalRatio;

                    var srcRef = 0;
                    if (frames > 1)
                    {
                        var frameIndex = (int)(_animationTimer / layer.AnimationFrameTime) % frames;
                        srcRef = textureSize.X * frameIndex;
                    }

                    SpriteBatch.Draw(layer.Texture, worldOffset, new Rectangle(srcRef, 0, textureSize.X, textureSize.Y), multiplyColor.ToColor(), 0, Vector2.Zero, new Vector2(virtualToPhysicalRatio), SpriteEffects.None, 0);
                }

                
            }
        }

        var blackoutHeight = (viewportSize.Height - virtualSize.Y * virtualToPhysicalRatio) * 0.5f;
        SpriteBatch.FillRectangle(Vector2.Zero, new Vector2(viewportSize.Width, blackoutHeight), Color.Black, 0);
        SpriteBatch.FillRectangle(new Vector2(0, viewportSize.Height - blackoutHeight), new Vector2(viewportSize.Width, blackoutHeight), Color.Black, 0);
        
        // black out sides
        if (viewportSize.AspectRatio >= virtualSize.X / virtualSize.Y)
        {
            var blackoutWidth = (viewportSize.Width - viewportSize.Height * (virtualSize.X / virtualSize.Y)) * 0.5f;
            PrimitiveRenderer.DrawRect(SpriteBatch, new Vector2(0, 0), blackoutWidth, viewportSize.Height, Color.Black, 0);
            PrimitiveRenderer.DrawRect(SpriteBatch, new Vector2(viewportSize.Width - blackoutWidth, 0), blackoutWidth, viewportSize.Height, Color.Black, 0);
        }
        
        
        SpriteBatch.End();
        
        SpriteBatch.Begin(samplerState: SamplerState.LinearClamp, blendState: Globals.NonPreMultipliedMaxAlpha);
        float textScale = 0.666f;

        var textSystem = FontManager.OculiOutline;
        var textFont = textSystem.FontProvider.GetRenderFont(virtualToPhysicalRatio * textScale);

        var displaySystem = FontManager.OculiDisplayOutline;
        var displayFont = displaySystem.FontProvider.GetRenderFont(virtualToPhysicalRatio * textScale);



        var textBorder = 1;
        var textFader = 0.6f;

        // text
        {

            var currentTime = _sceneTimer;
            foreach (var text in _sceneTexts[_currentScene])
            {
                if (text.ShowAtTime > currentTime)
                {
                    break;
                }

                if (text.ShowAtTime + text.ShowForTime < currentTime)
                {
                    continue;
                }

                var font = text.FontStyle == 0 ? textFont : displayFont;
                Vector4 multiplyColor = new(0.91f, 0.85f, 0.7f, 1f);
                float alphaMul = 1;
                if (currentTime < text.ShowAtTime + textFader)
                {
                    alphaMul = 1;
                }
                else if (currentTime > text.ShowAtTime + text.ShowForTime - textFader)
                {
                    alphaMul = 1 - ((currentTime - (text.ShowAtTime + text.ShowForTime - textFader)) / textFader);
                }

                var floatingTextTime = 1 + MathF.Max(0, currentTime - text.ShowAtTime - textFader * 0f) * 53f;
            
                multiplyColor.W = InterpolationHelperExtemsion.QuadIn(alphaMul);

                var textOffset = text.Position * virtualToPhysicalRatio;
                var textBounds = font.TextBounds(text.Text, Vector2.Zero, new Vector2(textBorder));

                var alignX = new Vector2(viewportSize.Width / 2f, 0) + new Vector2(textBounds.X - textBounds.X2, 0) / 2;
                var renderPos = textOffset + alignX;

                // render half alpha strength shadow
                var shadowColor = multiplyColor * Vector4.UnitW * 0.5f;
                // The text is typed out: only its first floatingTextTime characters are drawn.
                var shownText = text.Text[..Math.Min(text.Text.Length, (int)floatingTextTime)];
                font.DrawText(SpriteBatch, shownText, renderPos + new Vector2(virtualToPhysicalRatio, virtualToPhysicalRatio) * 0.5f, shadowColor.ToColor(), 0f, default, new Vector2(textBorder));
                font.DrawText(SpriteBatch, shownText, renderPos, multiplyColor.ToColor(), 0f, default, new Vector2(textBorder));
            }

            SpriteBatch.End();
        }
    }
}
