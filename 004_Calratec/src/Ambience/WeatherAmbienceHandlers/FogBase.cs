/*
 * Builds a procedural fog texture of four 1024x256 sprites stacked vertically. Each sprite is
 * white, with per-pixel alpha taken from layered noise that fades out toward the sprite's edges.
 * Initialize generates the texture only on its first call. GenerateTexture can be called again
 * with another seed and reuses the texture when the size matches. The result is exposed as
 * FogSpriteSheet, split into sprite-sized frames.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using System;
using ObteRa.Helpers;
using System.Runtime.CompilerServices;
using NoiseHelper = ObteRa.Helpers.PerlinNoiseHelper;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class FogBase
{
    /// <summary>
    /// Single instance that FogInstance users share.
    /// </summary>
    public static readonly FogBase Shared = new FogBase();

    Texture2D _fogTexture;

    public SpriteSheet FogSpriteSheet;

	bool _initialized;

    public void Initialize(int seed = 46092862)
    {
        if (_initialized) return;

        _initialized = true;

        GenerateTexture(seed);
    }

    public void GenerateTexture(int seed)
    {
        var tiling = new Point(1, 4);
        var spriteSize = new Point(1024, 256);

        var textureSize = tiling * spriteSize;

        if (_fogTexture == null || _fogTexture.Width != textureSize.X || _fogTexture.Height != textureSize.Y)
        {
            _fogTexture?.Dispose();
            _fogTexture = new Texture2D(Globals.GraphicsDevice, textureSize.X, textureSize.Y);
        }

        // Left uninitialized because the four tiles together cover the whole 1024x1024 texture, so
        // every entry is written below.
        Color[] colorData = GC.AllocateUninitializedArray<Color>(textureSize.X * textureSize.Y);

        float[] storage = GC.AllocateUninitializedArray<float>(spriteSize.X * spriteSize.Y);
        float[] data = GC.AllocateUninitializedArray<float>(spriteSize.X * spriteSize.Y);

        Random random = new Random(seed);

        NoiseHelper fastNoise = new NoiseHelper();

        for (int ty = 0; ty < tiling.Y; ty++)
        {
            for (int tx = 0; tx < tiling.X; tx++)
            {
                // data accumulates octaves, so it is cleared for each sprite.
                Array.Clear(data);

                const int iterations = 6;

                const float lacunarity = 2;

                float frequency = 1.0f / spriteSize.X;
                float maxWeight = 0;

                // Six octaves: frequency doubles from 2/1024 to 64/1024 while the weight 1/(2<<i)
                // halves from 1/2 to 1/64, so maxWeight ends at 63/64. Each octave takes its noise
                // seed from random, so a given seed always yields the same sprites.
                for (int i = 0; i < iterations; i++)
                {
                    frequency *= lacunarity;
                    fastNoise.GenUniformGrid2D(storage, 0, 0, spriteSize.X, spriteSize.Y, frequency, random.Next());

                    var weight = 1.0f / (2 << i);
                    maxWeight += (float)weight;

                    for (int j = 0; j < data.Length; j++)
                    {
                        data[j] += storage[j] * (float)weight;
                    }
                }

                // Shifts by 1 and scales by 0.5/maxWeight, about 0.508 with six octaves.
                var normalization = 0.5f / maxWeight;

                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (data[i] + 1) * normalization;
                }

                for (int y = 0; y < spriteSize.Y; y++)
                {
                    // The product of two half sine waves is 1 at the sprite centre and 0 on its
                    // edges. Subtracting one minus that product and clamping at zero fades the
                    // noise toward the border.
                    float downCurve = MathF.Sin(y / (float)spriteSize.Y * MathF.PI);

                    for (int x = 0; x < spriteSize.X; x++)
                    {
                        float horCurve = MathF.Sin(x / (float)spriteSize.X * MathF.PI);

                        int index = x + y * spriteSize.X;

                        data[index] = Math.Max(0, data[index] - (1 - downCurve * horCurve));
                    }
                }

                int storeX = tx * spriteSize.X, storeY = ty * spriteSize.Y;

                for (int i = 0; i < data.Length; i++)
                {
                    // Alpha is the value times 256, truncated; the colour stays white, so the
                    // sheet carries only opacity.
                    byte pixelVal = (byte)(data[i] * 256);

                    // Converts the flat sprite index to x and y, then offsets by the tile origin;
                    // with 1x4 tiling, tile ty starts at row ty*256.
                    int fogY = i / spriteSize.X;
                    int fogX = i - fogY * spriteSize.X + storeX;
                    fogY += storeY;

                    int index = fogX + fogY * textureSize.X;

                    colorData[index] = new Color((byte)255, (byte)255, (byte)255, pixelVal);
                }
            }
        }

        _fogTexture.SetData(colorData);

        FogSpriteSheet = new SpriteSheet(_fogTexture, Content.DefaultNormalMap, Content.DefaultMetalMap, spriteSize.X, spriteSize.Y);
    }
}
