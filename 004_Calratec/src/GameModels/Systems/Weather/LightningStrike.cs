/*
 * Plays one lightning strike as a small state machine: Strike resets everything and enters LoadUp,
 * and Update moves it through FadeOut to Done. The two draw methods only read the alpha, timer and
 * flip values that Update writes. Draw shows a fading full-screen flash until Done, and
 * DrawInWorld stacks bolt sprites above WorldPosition while _drawSprites is set. Update must run
 * each frame after Strike for the strike to reach Done.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.Combat;
using Calratec.Graphics;
using Calratec.Sound;

namespace Calratec.GameModels.Systems.Weather;

public class LightningStrike
{
    /// <summary>
    /// These defaults are not read before Strike, because the object starts Done, and Strike
    /// overwrites each of them.
    /// </summary>
    private float _lightningDuration = .58f;
    private LightningStrikeState _state = LightningStrikeState.Done;
    private float _maxAlpha = .6f;
    private float _lightningAliveTimer = .58f;
    private float _explosionTimer = .12f;

    /// <summary>
    /// Settings for the single explosion fired at WorldPosition during FadeOut.
    /// </summary>
    public readonly VisualExplosionData ExplosionData = new VisualExplosionData
    {
        UseLightSource = true,
        ParticleAmount = 8,
        LightColor = new Vector3(1),
        Radius = 0f,
        SpawnDirtParticles = true,
        Speed = 1f,
        Strength = 3,
        LeaveCrack = true,
        CrackLifeLength = 10,
        DrawExplosionSprites = true,
        SpawnSparkParticles = true,
        SparkParticleAmount = 24,
    };

    public bool IsDone => _state == LightningStrikeState.Done;

    /// <summary>
    /// Restarts the strike at pos even if one is running, since every timer and flag is reset here.
    /// With a load-up length of 0, the first Update switches to FadeOut, which then fades from
    /// _maxAlpha.
    /// </summary>
    public void Strike(Vector3 pos)
    {
        WorldPosition = pos;
        _state = LightningStrikeState.LoadUp;
        _timer = 0f;
        Alpha = 0f;
        _lightningLoadUpDuration = 0;
        _lightningDuration = 0.58f;
        _maxAlpha = 0.5f;
        _lightningAliveTimer = 0.58f;
        _explosionTimer = 0.12f;
        _explosionDone = false;
        SoundPlayer.Play3DEventOneShot("event:/biomes/weather/weather effects/lightning_strike", pos);
    }

    /// <summary>
    /// Stretches one texel of the white texture over the whole viewport, tinted by Alpha, so the
    /// screen brightens and dims with the fade.
    /// </summary>
    public void Draw(SpriteBatch batch)
    {
        if (IsDone) return;
        batch.Draw(LightningFlashTexture,
            new Rectangle(0, 0, Globals.GraphicsDevice.Viewport.Width, Globals.GraphicsDevice.Viewport.Height),
            new Rectangle(0, 0, 1, 1), new Color(Color.White, Alpha));
    }

    public float Alpha = 0;
    public Vector3 WorldPosition;

    private float _lightningLoadUpDuration;

    private float _timer;

    private bool _explosionDone = false;

    private bool _drawSprites = false;

    private bool _flip = false;

    /// <summary>
    /// With Strike's values, FadeOut lowers Alpha from 0.5 to 0 over 0.58 s and fires the explosion
    /// once the timer reaches 0.12 s. At 0.58 s the same call hides the sprites and sets Done.
    /// </summary>
    public void Update(float dt)
    {
        switch (_state)
        {
            case LightningStrikeState.LoadUp:
                _timer += dt;
                Alpha = MathHelper.Lerp(0, _maxAlpha, _timer / _lightningLoadUpDuration);
                if (_timer >= _lightningLoadUpDuration)
                {
                    _state = LightningStrikeState.FadeOut;
                    _timer = 0;
                    _drawSprites = true;
                    // Picked once per strike, so every stacked segment mirrors the same way.
                    _flip = RandomHelper.NextBool(Globals.Random);
                }

                break;

            case LightningStrikeState.FadeOut:
                _timer += dt;
                Alpha = MathHelper.Lerp(_maxAlpha, 0, _timer / _lightningDuration);
                // _explosionDone stops the explosion firing again on later frames.
                if (_timer >= _explosionTimer && !_explosionDone)
                {
                    VisualExplosionHelper.DoExplosion(WorldPosition, ExplosionData);
                    _explosionDone = true;
                }

                if (_timer >= _lightningAliveTimer)
                {
                    _drawSprites = false;
                }

                if (_timer >= _lightningDuration)
                {
                    _state = LightningStrikeState.Done;
                }

                break;

            case LightningStrikeState.Done:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private enum LightningStrikeState
    {
        LoadUp,
        FadeOut,
        Done
    }

    private static SpriteSheet _lightning1Sheet = Content.SpriteSheet("media/particles/lightning/lightning1");
    private static SpriteSheet _lightning2Sheet = Content.SpriteSheet("media/particles/lightning/lightning2");
    private static SpriteSheet _lightning3Sheet = Content.SpriteSheet("media/particles/lightning/lightning3");
    private static SpriteSheet _lightning4Sheet = Content.SpriteSheet("media/particles/lightning/lightning4");

    public void DrawInWorld()
    {
        if (!_drawSprites) return;

        // Brightness falls from 3 to 0 along a bounce-out curve of the fade progress, with the
        // same value in all four channels.
        var multi = MathHelper.Lerp(3f, 0, InterpolationHelper.BounceOut(_timer / _lightningDuration));
        var col = new Vector4(multi);
        Vector4? flashCol = null;

        // Sheet 4 sits at the base, and each pass stacks sheets 3, 2 and 1 above it. If every
        // sheet is 16 high, pos, pos2 and pos3 are 16, 32 and 48, and toAdd is 48. Sheet 1 then
        // lands at 48, 96 and 144, so the column is 160 high.
        var pos = new Vector3(0, 0, _lightning4Sheet.SpriteHeight);
        var pos2 = new Vector3(0, 0, _lightning4Sheet.SpriteHeight) + new Vector3(0, 0, _lightning3Sheet.SpriteHeight);
        var pos3 = new Vector3(0, 0, _lightning4Sheet.SpriteHeight) + new Vector3(0, 0, _lightning3Sheet.SpriteHeight) +
                   new Vector3(0, 0, _lightning2Sheet.SpriteHeight);

        var toAdd = new Vector3(0, 0, _lightning3Sheet.SpriteHeight) + new Vector3(0, 0, _lightning2Sheet.SpriteHeight) +
                    new Vector3(0, 0, _lightning1Sheet.SpriteHeight);

        // Every sheet gets the same half-width offset rule, so sprites of different widths line up
        // with each other.
        DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(_lightning4Sheet)
        {
            Position = WorldPosition,
            MeshOffset = new Vector3(_lightning4Sheet.SpriteWidth / 2f, 0, 0),
            Color = col,
            FlashColor = flashCol,
            NoShadow = true,
            Flip = _flip
        });
        for (int i = 0; i < 3; i++)
        {
            DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(_lightning3Sheet)
            {
                Position = WorldPosition + (toAdd * i) + pos,
                MeshOffset = new Vector3(_lightning3Sheet.SpriteWidth / 2f, 0, 0),
                Color = col,
                FlashColor = flashCol,
                NoShadow = true,
                Flip = _flip

            });

            DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(_lightning2Sheet)
            {
                Position = WorldPosition + (toAdd * i) + pos2,
                MeshOffset = new Vector3(_lightning2Sheet.SpriteWidth / 2f, 0, 0),
                Color = col,
                FlashColor = flashCol,
                NoShadow = true,
                Flip = _flip

            });

            DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(_lightning1Sheet)
            {
                Position = WorldPosition + (toAdd * i) + pos3,
                MeshOffset = new Vector3(_lightning1Sheet.SpriteWidth / 2f, 0, 0),
                Color = col,
                FlashColor = flashCol,
                NoShadow = true,
                Flip = _flip

            });
        }
    }

    /// <summary>
    /// One white texture shared by all strikes; Draw samples only its top-left texel.
    /// </summary>
    public static readonly Texture2D LightningFlashTexture = Content.Texture("media/rendering/white");
}
