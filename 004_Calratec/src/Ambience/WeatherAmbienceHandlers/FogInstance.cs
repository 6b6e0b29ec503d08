/*
 * Holds one fog area and a pool of parallax clouds. Each cloud lives ParallaxFogTime seconds, then
 * respawns at a random spot with a random sprite frame. Base must be set before Initialize, which
 * makes sure the shared fog texture exists and staggers the cloud timers. Update then counts the
 * timers down and respawns expired clouds. As a struct it is copied on assignment, but copies
 * share the ParallaxClouds array.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Security.Cryptography;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Models;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public struct FogInstance
{
    public struct FogCloud
    {
        public Vector2 Pos;
        public float Timer;
        public int Frame;
        public float ParallaxSpeed;
    }

    public Vector2 Position;
    public FogBase Base;
    public Vector2 Area;

    public FogCloud[] ParallaxClouds;

    public float FogTransparency;
    public Vector4? CustomColor;
    public float? FogFadeDistance;
    public float? FogHeight;

	public const float ParallaxFogTime = 10;

    public void Initialize(int parallaxCloudAmount = 24)
    {
        Base.Initialize();

        ParallaxClouds = new FogCloud[parallaxCloudAmount];
        for (int i = 0; i < ParallaxClouds.Length; i++)
        {
            ref var cloud = ref ParallaxClouds[i];
            SetUpCloud(ref cloud, 1);
            // Staggers lifetimes evenly: with 24 clouds the timers are 0, 0.417, … 9.58 s. Setup
            // passes one frame, so every cloud shows frame 0 until its first respawn.
            cloud.Timer = i / (float)ParallaxClouds.Length * ParallaxFogTime;
        }
    }

    public void Update(float dt)
    {
        var sheet = Base.FogSpriteSheet;
        // Clouds are neither aged nor respawned until the sheet exists.
        if (sheet == null) return;

		int frames = sheet.ColumnCount * sheet.RowCount;

        for (int i = 0; i < ParallaxClouds.Length; i++)
        {
            ref var cloud = ref ParallaxClouds[i];
            cloud.Timer -= dt;

            if (cloud.Timer <= 0)
            {
                SetUpCloud(ref cloud, frames);
            }
        }
    }

    readonly void SetUpCloud(ref FogCloud cloud, int frames)
    {
        // A random point in the unit square, scaled by Area, centred and tripled, so clouds land
        // within ±1.5×Area of the centre.
        cloud.Pos = (new Vector2(Globals.ParticleRandom.NextSingle(), Globals.ParticleRandom.NextSingle()) * Area - Area * 0.5f) * 1.5f * 2;
        cloud.Timer = ParallaxFogTime;
        cloud.Frame = Globals.ParticleRandom.Next(frames);
        cloud.ParallaxSpeed = Globals.ParticleRandom.NextFloat(0.5f, 2);
    }
}
