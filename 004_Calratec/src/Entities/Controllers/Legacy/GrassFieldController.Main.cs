/*
 * Grass field entity controller that keeps a per-pixel grass height map over a 512 by 512 square
 * centred on the entity, flattens it wherever objects press into it, and animates trampled pixels
 * back up. EntityInitialize sizes the field, picks a sprite and straw emitter from the biome, and
 * fills the map from seeded noise. Each Update moves regrowing straws, ticks shared footstep-sound
 * timers, and flattens grass under moving entities, which it also slows. Projectile hits carve
 * holes and throw straw particles. Every edit widens one dirty rectangle, and BeforeRender uploads
 * only that region to a float render target before handing the field to the deferred renderer.
 */
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat.Projectiles;
using Shared.Entity.Base;
using System;
using System.Collections.Generic;
using Calratec.Graphics;
using Calratec.World;
using Calratec.GameModels;
using System.Security.Cryptography;
using XnaRectangle = Microsoft.Xna.Framework.Rectangle;
using Shared.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat.Spells.Casting;
using Calratec.Particles;
using Calratec.Database;
using Calratec.Sound;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Calratec.GameModels.Systems.Weather;
using Shared.Entity.Components;
using Shared.Entity;
using DorleZa.Shared.Models;
using NoiseHelper = ObteRa.Helpers.PerlinNoiseHelper;

namespace Calratec.Entities.Controllers.Legacy
{
    public class GrassFieldController : AbstractController
    {
        /// <summary>
        /// Pool of straw records shared by all grass fields. Straws that finish regrowing in Update
        /// are enqueued here, and GetStraw dequeues them before allocating a new one.
        /// </summary>
        private static readonly Queue<GrassFieldStraw> StrawPool = new();
        /// <summary>
        /// Regrowth animation for one flattened pixel. Update lerps the pixel from Start to End
        /// over half a second, measured by Timer.
        /// </summary>
        public class GrassFieldStraw
        {
            public float Start;
            public float End;
            public float Timer;
        }


        /// <summary>
        /// Footstep sound accumulator per entity id, shared by all fields. Positive values build up
        /// while an entity tramples grass. A negative value is a cooldown after a footstep, which
        /// Update counts back up and then removes.
        /// </summary>
        private static readonly Dictionary<Guid, float> SoundDict = new Dictionary<Guid, float>();
        /// <summary>
        /// Scratch list shared by all instances. It is cleared before every area query, so its
        /// contents are only valid inside the method that filled it.
        /// </summary>
        private static readonly List<EntityWrapper> EntityReuseList = new List<EntityWrapper>();

        /// <summary>
        /// World-space bounds of the field. HeightMap, Straws and the Change* bounds use
        /// coordinates relative to its top-left corner.
        /// </summary>
        public XnaRectangle FieldArea;
        /// <summary>
        /// One float per height-map pixel, matching SurfaceFormat.Single. It is created with
        /// PreserveContents so that partial SetData uploads keep the pixels outside the uploaded
        /// rectangle.
        /// </summary>
        public RenderTarget2D Texture;
        public float FieldHeight;
        public SpriteSheet GrassSprite;
        /// <summary>
        /// Row-major grass heights, indexed x + y * FieldArea.Width. Generated values fall between
        /// 0 and 1, and 0 means no grass.
        /// </summary>
        public float[] HeightMap;
        /// <summary>
        /// Staging array that UpdateTexture packs the dirty rectangle into, row after row, before a
        /// partial upload.
        /// </summary>
        public float[] UpdateBuffer;
        public bool HeightMapHasChanges;
        /// <summary>
        /// Dirty rectangle in field pixels, with Right and Bottom exclusive. It only has meaning
        /// while HeightMapHasChanges is true. The first change replaces it, and later changes
        /// extend it.
        /// </summary>
        public int ChangeLeft;
        public int ChangeTop;
        public int ChangeRight;
        public int ChangeBottom;
        public WindSway WindSway;
        /// <summary>
        /// Emitter for straw particles, chosen by biome in EntityInitialize. SpawnParticle skips
        /// spawning when it is null.
        /// </summary>
        [Unmanaged]
        public ParticleEmitter StrawParticleEmitter;
        /// <summary>
        /// Regrowing pixels keyed by field-local pixel. A pixel with no entry keeps whatever height
        /// the map holds.
        /// </summary>
        public Dictionary<Point, GrassFieldStraw> Straws = null!;





        /// <summary>
        /// Static gate so that only one field ticks SoundDict per frame. The first Update after a
        /// BeforeRender runs the tick and sets it. Because SoundDict is shared, ticking it once per
        /// field would speed up cooldowns.
        /// </summary>
        private static bool _soundDictUpdatedThisFrame;



        /// <summary>
        /// Does nothing in creator mode, which leaves the field without a map or texture. Update,
        /// BeforeRender and OnProjectileHit return early in that mode for the same reason.
        /// </summary>
        public override void EntityInitialize()
        {
            if (Globals.CreatorMode) return;

            FieldHeight = 16;
            Entity.Visible = false;
            // Snaps the entity to whole pixels so that field pixels line up with world pixels.
            var pos = Entity.Position2.ToPoint().ToVector2();
            Entity.Position2 = pos;
            // Builds a zero-sized rectangle at the entity position, using Empty.Location as the
            // size. Inflating it by 256 on each side gives a 512 by 512 area centred on the
            // entity.
            FieldArea = new XnaRectangle(pos.ToPoint(), XnaRectangle.Empty.Location);
            FieldArea.Inflate(256, 256);
            Entity.MaskRef.SetFlag(Component.Collision);
            // Gives the field a collision footprint as large as its area, with entity and terrain
            // collision turned off, so the field does not push or block anything.
            Entity.System.CollisionComponent[Entity.Eid] = new CollisionComponent
            {
                NoEntityCollision = true,
                NoTerrainCollision = true,
                Shape = new CollisionRectangle(FieldArea.Width, FieldArea.Height)
                {
                    Height3D = FieldHeight,
                },
            };

            Straws = new();
            // The biome is read from the tile under the entity. The two plains biomes get the
            // wheat sprite and emitter, and every other biome gets grass.
            var (x, y) = WorldTileHelper.GetTilePosition(Entity.PositionX, Entity.PositionY);
            string biomeId = GameState.BiomeIds[x, y];
            if (biomeId == "biome:plains_dry" || biomeId == "biome:plains")
            {
                GrassSprite = Content.SpriteSheet("media/sprites/flora/wheatfield3", 16, 16);
                this.StrawParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("wheat_straw_emitter");
            }
            else
            {
                GrassSprite = Content.SpriteSheet("media/sprites/flora/grassfield", 16, 16);
                this.StrawParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("grass_straw_emitter");
            }


            Texture = new RenderTarget2D(
                Globals.GraphicsDevice,
                FieldArea.Width,
                FieldArea.Height,
                false,
                SurfaceFormat.Single,
                DepthFormat.None,
                0,
                RenderTargetUsage.PreserveContents);
            var device = Globals.GraphicsDevice;
            // A 512 by 512 field gives 262,144 floats. The staging buffer has the same length, so
            // even a full-area partial copy fits.
            HeightMap = new float[FieldArea.Width * FieldArea.Height];
            UpdateBuffer = new float[HeightMap.Length];

            // Filling the map here needs Straws, HeightMap and FieldArea, which are all set above.
            GenerateNoisySquare();

            WindSway = new WindSway()
            {
                SwaySpeed = 0.0216f,
            };
        }

        public override void Update(GameTime gameTime)
        {
            if (Globals.CreatorMode) return;

            // The sway speed is reset every frame before advancing the wind sway by the entity's
            // frame delta.
            WindSway.SwaySpeed = 0.0216f;
            WindSway.Update(Entity.Fdt);

            float fdt = Entity.Fdt;
            float resetTime = 0.5f;

            // Straw entries are removed from the dictionary inside this loop once they finish.
            foreach (var (p, straw) in Straws)
            {
                straw.Timer += fdt;
                // Finished straws (0.5 s or older) snap to their End height and go back to the
                // pool. Others follow a sine-out ease. At Timer 0.25, t is 0.5, so the height is
                // Lerp(Start, End, SineOut(0.5)).
                if (straw.Timer >= resetTime)
                {
                    HeightMap[p.X + p.Y * FieldArea.Width] = straw.End;
                    Straws.Remove(p);
                    StrawPool.Enqueue(straw);
                }
                else
                {
                    HeightMap[p.X + p.Y * FieldArea.Width] =
                        MathHelper.Lerp(straw.Start, straw.End, InterpolationHelper.SineOut(straw.Timer / resetTime));
                }
                // Each animated pixel adds a 1 by 1 cell to the dirty rectangle, so the next
                // BeforeRender uploads it.
                if (!HeightMapHasChanges)
                {
                    ChangeLeft = p.X;
                    ChangeTop = p.Y;
                    ChangeRight = p.X + 1;
                    ChangeBottom = p.Y + 1;
                }
                else
                {
                    ChangeLeft = Math.Min(ChangeLeft, p.X);
                    ChangeTop = Math.Min(ChangeTop, p.Y);
                    ChangeRight = Math.Max(ChangeRight, p.X + 1);
                    ChangeBottom = Math.Max(ChangeBottom, p.Y + 1);
                }
                HeightMapHasChanges = true;
            }

            // Globally update all sound effect timers
            if (!_soundDictUpdatedThisFrame)
            {
                _soundDictUpdatedThisFrame = true;
                foreach (var (id, time) in SoundDict)
                {
                    float newTime = time;
                    if (newTime < 0)
                        newTime += fdt;

                    // Only negative timers (cooldowns) advance. Once one reaches 0 or more, it is
                    // removed, so the next footstep accumulation starts from the default of 0.
                    // Non-negative values are kept unchanged.
                    if (time < 0 && newTime >= 0)
                        SoundDict.Remove(id);
                    else
                        SoundDict[id] = newTime;
                }
            }

            EntityReuseList.Clear();
            Entity.System.GetEntitiesInRectangleArea(FieldArea.ToRectangleF(), EntityReuseList);
            foreach (var ew in EntityReuseList)
            {
                // Only collidable, non-immovable entities are counted. They must not be in a
                // collision rest state and must be no higher than the 16-unit grass.
                if (ew.Mask.HasFlags(Component.Collision) && ew.CollisionInRest <= 0 && ew.PositionZ <= FieldHeight && ew.Immovable == false)
                {
                    // Target height scales with altitude. At Z 0 it is 0.1, so grass is pressed
                    // nearly flat. At Z 8 it is 0.6. From Z 14.4 upwards it clamps to 1.
                    float heightOffset = MathHelper.Clamp(ew.PositionZ / FieldHeight + 0.1f, 0.1f, 1);

                    float removedHeight = 0;
                    if (ew.Shape is CollisionCircle circle)
                    {
                        // reRaise true means the flattened pixels get straws and grow back, unlike
                        // projectile holes.
                        removedHeight = FillCircle(ew.Position2.X, ew.Position2.Y, circle.Radius, heightOffset, true);
                    }
                    else if (ew.Shape is CollisionRectangle rect)
                    {
                        removedHeight = FillRectangle(ew.Position2.X + rect.Offset.X, ew.Position2.Y + rect.Offset.Y, rect.Width, rect.Height, heightOffset, true);
                    }

                    // only if significant
                    if (removedHeight >= 2f)
                    {
                        // Slowdown grows with trampled height. At 2 the factor is 1 (no slowdown).
                        // At 8.5 it is Lerp(1, 0.1, 0.5) = 0.55. At 15 or more it is 0.1.
                        var sCoeff = MathHelper.Lerp(1, 0.1f,
                            MathHelper.Clamp((removedHeight - 2f) / 13f, 0, 1));

                        ew.VelocityX *= sCoeff;
                        ew.VelocityY *= sCoeff;

                        float soundTimeout = SoundDict.GetValueOrDefault(ew.Id, 0);
                        // Accumulation rises as the slowdown grows. When it passes 0.1, a footstep
                        // plays and 0.51 to 0.66 is subtracted. The resulting negative value acts
                        // as a cooldown that Update counts back toward 0.
                        soundTimeout += 0.75f * (1 - sCoeff.QuadIn()) * fdt;
                        if (soundTimeout > 0.1f)
                        {
                            ew.EmitSoundOneShot("event:/player/footsteps/fields/footsteps_field", 1, 1);
                            soundTimeout -= Globals.ParticleRandom!.NextFloat(0.51f, 0.66f);
                        }

                        SoundDict[ew.Id] = soundTimeout;
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates the whole height map and clears all regrowth. It marks the full area dirty
        /// and then cuts out holes for static colliders. Every draw comes from a generator seeded
        /// by the hash of the entity id.
        /// </summary>
        public void GenerateNoisySquare()
        {
            Straws.Clear();

            int hashSeed = Entity.Id.GetHashCode();
            var random = new Random(hashSeed);

            // The full field is dirty because every pixel is rewritten below.
            ChangeLeft = 0;
            ChangeTop = 0;
            ChangeRight = FieldArea.Width;
            ChangeBottom = FieldArea.Height;

            // The fill rectangle is the field inset by 8 pixels, and the easing area is inset 3
            // more. Neither is used by the noise branch that runs, which relies on its own sine
            // falloff.
            XnaRectangle fill = new XnaRectangle(0, 0, FieldArea.Width, FieldArea.Height);
            fill.Inflate(-8, -8);
            int easingAreaSize = 3;
            XnaRectangle easingArea = fill;
            easingArea.Inflate(-easingAreaSize, -easingAreaSize);
            int minX = easingArea.Left;
            int minY = easingArea.Top;
            int maxX = easingArea.Right - 1;
            int maxY = easingArea.Bottom - 1;

            int selectedMethod = 2;
            if (selectedMethod == 0) // noise
            {

                for (int y = 0; y < FieldArea.Height; y++)
                {
                    for (int x = 0; x < FieldArea.Width; x++)
                    {
                        int i = x + y * FieldArea.Width;
                        if (!fill.Contains(x, y))
                        {
                            HeightMap[i] = 0;
                        }
                        else if (!easingArea.Contains(x, y))
                        {
                            var pos = new Vector2(System.Math.Clamp(x, minX, maxX), System.Math.Clamp(y, minY, maxY));
                            var dis = Vector2.Distance(new Vector2(x, y), pos);
                            var easing = 1.5f / (1 + dis);
                            if (random.NextSingle() > easing)
                            {
                                HeightMap[i] = 0;
                                continue;
                            }
                            else
                            {
                                HeightMap[i] = random.NextFloat(0.5f, 1f);
                            }
                        }
                        else
                        {
                            HeightMap[i] = random.NextFloat(0.5f, 1f);
                        }
                    }
                }
            }
            else if (selectedMethod == 1) // beziers
            {
                Vector2 center = fill.Center.ToVector2();
                int easingRange = fill.Width / 2;
                float range = fill.Width / 8f;
                Vector2 bezierPointA = center + (random.NextPointInHollowCircle(0.7f) + new Vector2(-1f, -1f)).NormalizeReturnSafe() * easingRange * random.NextFloat(0.3f, 0.6f);
                Vector2 bezierPointB = center + (random.NextPointInHollowCircle(0.7f) + new Vector2(1f, 0.3f)).NormalizeReturnSafe() * easingRange * random.NextFloat(0.3f, 0.6f);
                Vector2 bezierPointC = center + (random.NextPointInHollowCircle(0.7f) + new Vector2(-0.2f, 1f)).NormalizeReturnSafe() * easingRange * random.NextFloat(0.3f, 0.6f);

                for (int y = 0; y < FieldArea.Height; y++)
                {
                    for (int x = 0; x < FieldArea.Width; x++)
                    {
                        int i = x + y * FieldArea.Width;
                        if (!fill.Contains(x, y))
                        {
                            HeightMap[i] = 0;
                        }
                        else
                        {
                            var pos = new Vector2(x, y);
                            var tile = (new Vector2(FieldArea.X + x, FieldArea.Y + y) / SharedGlobals.TileSize).ToPoint();
                            if (GameState.TileHeights[tile.X, tile.Y] < 0) // we have a house
                            {
                                var z = WorldHandler.HeightAtPoint(new Vector2(FieldArea.X + x, FieldArea.Y + y), 0);
                                if (z != 0)
                                {
                                    HeightMap[i] = 0;
                                    continue;
                                }
                                else if (random.NextSingle() > 0.5f)
                                {
                                    HeightMap[i] = 0;
                                    continue;
                                }
                            }

                            float easing = 1 / (1 / Vector2.Distance(pos, bezierPointA)
                                + 1 / Vector2.Distance(pos, bezierPointB)
                                + 1 / Vector2.Distance(pos, bezierPointC));
                            if (easing > range)
                            {
                                HeightMap[i] = 0;
                            }
                            else
                            {
                                float grassEasing = 1 - (easing) / range;
                                grassEasing = InterpolationHelper.ExpoOut(grassEasing);
                                if (random.NextSingle() * 0.3f > grassEasing)
                                {
                                    HeightMap[i] = 0;
                                }
                                else
                                {
                                    HeightMap[i] = random.NextFloat(Math.Max(0.375f, grassEasing - 0.5f), Math.Max(0.875f, grassEasing));
                                }
                            }
                        }
                    }
                }
            }
            else if (selectedMethod == 2) // opensimplex noise
            {
                // Six octaves of uniform-grid noise are summed. The frequency starts at 1/width
                // and doubles each octave (minAmp is the factor 2). Octave i has amplitude 1/(2 <<
                // i), that is 1/2, 1/4 and so on down to 1/64. These sum to 63/64 in currMaxAmp.
                const int octaves = 6;
                var gg = new Point(FieldArea.Width, FieldArea.Height);

                float[] n0 = GC.AllocateUninitializedArray<float>(gg.X * gg.Y, false),
                    heightMap = GC.AllocateUninitializedArray<float>(gg.X * gg.Y, false);
                NoiseHelper hee = new NoiseHelper();

                // The accumulation buffer is allocated uninitialized, so it must be zeroed before
                // the octaves are added into it.
                Array.Clear(heightMap);
                float minAmp = 2, maxFreq = 0, currFreq = 1f / gg.X, currMaxAmp = 0;
                for (int i = 0; i < octaves; i++)
                {
                    currFreq *= minAmp;
                    hee.GenUniformGrid2D(n0, 0, 0, gg.X, gg.Y, currFreq, random.Next());
                    float myMaximum = 1f / (2 << i);
                    currMaxAmp += myMaximum;
                    for (int j = 0; j < heightMap.Length; j++)
                    {
                        heightMap[j] += n0[j] * myMaximum;
                    }
                }

                // Shifts the sum up by 1 and scales it by 0.5 / currMaxAmp, about 0.508. A summed
                // value of 0 becomes about 0.508. A summed value of 63/64 becomes about 1.008.
                maxFreq = 0.5f / currMaxAmp;
                for (int i = 0; i < heightMap.Length; i++)
                {
                    heightMap[i] = (heightMap[i] + 1) * maxFreq;
                }

                // Fades the noise toward the border by subtracting 1 - sin(pi*x/W)*sin(pi*y/H),
                // floored at 0. At the centre nothing is subtracted, and on the edges a full 1 is
                // taken. At x 128, y 256 in a 512 field, the product is about 0.707, so about
                // 0.293 is subtracted.
                for (int y = 0; y < gg.Y; y++)
                {
                    float yVal = MathF.Sin(y / (float)gg.Y * MathHelper.Pi);
                    for (int x = 0; x < gg.X; x++)
                    {
                        float xVal = MathF.Sin(x / (float)gg.X * MathHelper.Pi);
                        int i = x + y * gg.X;
                        heightMap[i] = Math.Max(0, heightMap[i] - (1 - (yVal * xVal)));
                    }
                }

                // The range is (512 - 16) / 8 = 62 for the default size. Normalised noise values
                // around 0 to 1 stay well under it.
                float range = fill.Width / 8f;
                // cellIndex advances once per pixel in row-major order, so it equals x + y *
                // FieldArea.Width.
                int cellIndex = -1;
                for (int y = 0; y < FieldArea.Height; y++)
                {
                    for (int x = 0; x < FieldArea.Width; x++)
                    {
                        cellIndex++;
                        var tile = (new Vector2(FieldArea.X + x, FieldArea.Y + y) / SharedGlobals.TileSize).ToPoint();
                        // On tiles with negative tile height, the world height is sampled at the
                        // pixel centre. Any nonzero height clears grass there.
                        if (GameState.TileHeights[tile.X, tile.Y] < 0) // we have a house
                        {
                            float centreHeight = WorldHandler.HeightAtPoint(new Vector2(FieldArea.X + x + 0.5f, FieldArea.Y + y + 0.5f), 0);
                            if (centreHeight != 0)
                            {
                                HeightMap[cellIndex] = 0;
                                continue;
                            }
                        }
                        // Pixels faded to exactly 0 by the sine falloff get no grass.
                        float easing = heightMap[cellIndex];
                        if (easing == 0)
                        {
                            HeightMap[cellIndex] = 0;
                        }
                        else if (easing > range)
                        {
                            HeightMap[cellIndex] = 0;
                        }
                        else
                        {
                            // A small value over 62 gives grassEasing near 1, so the height is
                            // drawn from about 0.5 to 1. The lower bound of 0.375 and upper bound
                            // of 0.875 keep every grown pixel at least that tall.
                            float grassEasing = 1 - (easing) / range;
                            grassEasing = InterpolationHelper.ExpoOut(grassEasing);
                            // This discarded draw still advances the seeded generator, so removing
                            // it would change every later height for the same seed.
                            random.NextSingle();
                            HeightMap[cellIndex] = random.NextFloat(Math.Max(0.375f, grassEasing - 0.5f), Math.Max(0.875f, grassEasing));
                        }
                    }
                }
            }
            else if (selectedMethod == 3) // all the same
            {
                for (int y = 0; y < FieldArea.Height; y++)
                {
                    for (int x = 0; x < FieldArea.Width; x++)
                    {
                        int i = x + y * FieldArea.Width;
                        if (!fill.Contains(x, y))
                        {
                            HeightMap[i] = 0;
                        }
                        else
                        {
                            HeightMap[i] = 1 - random.NextSingle() * 0.5f;

                        }
                    }
                }
            }
            else if (selectedMethod == 4)
            {
                Array.Clear(HeightMap);
                var points0 = new List<(Vector2 Location, float Radius)>();
                BlueNoiseGenerator.Generate4(512, 512, [16f, 12f, 13f, 14f], points0, hashSeed);
                foreach (var point in points0)
                {
                    var pi = point.Location;
                    FillStaticCircleWithStraws(pi.X, pi.Y, point.Radius - 2f, 1f);
                }
            }

            // Holes are cut after generation so that static colliders overwrite the new grass.
            HeightMapHasChanges = true;
            MakeHolesForStaticEntities();
        }

        /// <summary>
        /// Extends the dirty rectangle to cover the area, or replaces it if nothing was dirty.
        /// UpdateTexture later clamps it to the field.
        /// </summary>
        public void AddChanges(XnaRectangle area)
        {
            if (!HeightMapHasChanges)
            {
                ChangeLeft = area.Left;
                ChangeTop = area.Top;
                ChangeRight = area.Right;
                ChangeBottom = area.Bottom;
            }
            else
            {
                ChangeLeft = Math.Min(ChangeLeft, area.Left);
                ChangeTop = Math.Min(ChangeTop, area.Top);
                ChangeRight = Math.Max(ChangeRight, area.Right);
                ChangeBottom = Math.Max(ChangeBottom, area.Bottom);
            }
            HeightMapHasChanges = true;
        }


        /// <summary>
        /// Lowers every pixel within the radius to the given height and returns the total height
        /// removed, summed over pixels. With reRaise, each lowered pixel gets a straw that regrows
        /// it. Without reRaise, straws in the circle are dropped, so the hole stays. Example: an
        /// old value of 0.8 pressed to 0.1 removes 0.7 and regrows toward 0.72.
        /// </summary>
        public float FillCircle(float cx, float cy, float radius, float height, bool reRaise)
        {
            float removedHeight = 0;

            // The input is in world space and is converted to field-local pixels. The bounding box
            // is then clipped to the field, so circles partly or fully outside are handled without
            // indexing out of range.
            cx -= FieldArea.X;
            cy -= FieldArea.Y;
            float dd = radius * radius;
            // loop over bounding box
            int x_min = (int)(cx - radius), y_min = (int)(cy - radius);
            int x_max = (int)(cx + radius + 1), y_max = (int)(cy + radius + 1);
            if (x_min < 0) x_min = 0;
            if (y_min < 0) y_min = 0;
            if (x_max > FieldArea.Width) x_max = FieldArea.Width;
            if (y_max > FieldArea.Height) y_max = FieldArea.Height;
            for (int y = y_min; y < y_max; y++)
            {
                for (int x = x_min; x < x_max; x++)
                {
                    if ((cx - x) * (cx - x) + (cy - y) * (cy - y) <= dd)
                    {
                        float h = height;
                        float old = HeightMap[x + y * FieldArea.Width];
                        // Pixels already at or below the target height are not touched. Without
                        // reRaise, their straw is still dropped, so a pending regrowth cannot lift
                        // them above the hole.
                        if (old <= h)
                        {
                            if (!reRaise) Straws.Remove(new Point(x, y));
                            continue;
                        }
                        HeightMap[x + y * FieldArea.Width] = h;
                        removedHeight += old - h;
                        if (reRaise)
                        {
                            var point = new Point(x, y);
                            if (Straws.TryGetValue(point, out var straw))
                            {
                                // Pressing an already regrowing pixel restarts it from h and
                                // lowers its target by 3%. Update animates straws before trampling
                                // each frame, so an entity standing still shrinks the target by 3%
                                // per frame. After ten frames it is about 0.74 of the first
                                // target.
                                straw.Start = h;
                                straw.End = straw.End * 0.97f;
                                straw.Timer = 0;
                            }
                            else
                            {
                                straw = GetStraw();
                                straw.Start = h;
                                // A freshly pressed pixel regrows to 90% of the height it had
                                // before being pressed.
                                straw.End = old * 0.9f;
                                straw.Timer = 0;
                                Straws.Add(point, straw);
                            }
                        }
                        else
                        {
                            Straws.Remove(new Point(x, y));
                        }
                    }
                }
            }
            // The whole clipped bounding box is marked dirty, but only when some height was
            // actually removed.
            if (removedHeight > 0)
            {
                AddChanges(new XnaRectangle(x_min, y_min, x_max - x_min, y_max - y_min));
            }
            return removedHeight;
        }
        /// <summary>
        /// Same flattening and straw rules as FillCircle, over an axis-aligned rectangle whose
        /// top-left is in world space. Position and size are rounded by adding 0.5 and truncating,
        /// then clipped to the field.
        /// </summary>
        public float FillRectangle(float rx, float ry, float width, float height2d, float height, bool reRaise)
        {
            float removedHeight = 0;

            rx -= FieldArea.X;
            ry -= FieldArea.Y;

            var area = new XnaRectangle(
                (int)(rx + 0.5f),
                (int)(ry + 0.5f),
                (int)(width + 0.5f),
                (int)(height2d + 0.5f));
            // Clipping on the left or top shrinks the size by the overhang, so the right and
            // bottom edges stay where they were.
            if (area.X < 0)
            {
                area.Width += area.X;
                area.X = 0;
            }
            if (area.Y < 0)
            {
                area.Height += area.Y;
                area.Y = 0;
            }
            if (area.Right > FieldArea.Width)
            {
                area.Width = FieldArea.Width - area.X;
            }
            if (area.Bottom > FieldArea.Height)
            {
                area.Height = FieldArea.Height - area.Y;
            }
            int x_max = area.Right;
            int y_max = area.Bottom;

            for (int y = area.Y; y < y_max; y++)
            {
                for (int x = area.X; x < x_max; x++)
                {
                    float h = height;
                    float old = HeightMap[x + y * FieldArea.Width];
                    if (old <= h)
                    {
                        if (!reRaise) Straws.Remove(new Point(x, y));
                        continue;
                    }
                    HeightMap[x + y * FieldArea.Width] = h;
                    removedHeight += old - h;
                    if (reRaise)
                    {
                        var point = new Point(x, y);
                        if (Straws.TryGetValue(point, out var straw))
                        {
                            straw.Start = h;
                            straw.End = straw.End * 0.97f;
                            straw.Timer = 0;
                        }
                        else
                        {
                            straw = GetStraw();
                            straw.Start = h;
                            straw.End = old * 0.9f;
                            straw.Timer = 0;
                            Straws.Add(point, straw);
                        }
                    }
                    else
                    {
                        Straws.Remove(new Point(x, y));
                    }
                }
            }

            if (removedHeight > 0)
            {
                AddChanges(area);
            }
            return removedHeight;
        }

        /// <summary>
        /// Used while generating the map. It lowers grass inside a circle, widened by 4 pixels and
        /// shifted 2 pixels down, to the given height. It does not touch Straws or the dirty
        /// rectangle, since the caller has already marked the full field dirty.
        /// </summary>
        public void FillStaticCircle(float cx, float cy, float radius, float height)
        {
            // The edge scatter uses the shared particle generator rather than the field's seeded
            // one, so the ragged border differs between regenerations.
            var random = Globals.ParticleRandom!;

            float originalRadius = radius;
            radius += 4f;

            cy += 2f;
            cx -= FieldArea.X;
            cy -= FieldArea.Y;
            float dd = radius * radius;
            // loop over bounding box
            int x_min = (int)(cx - radius), y_min = (int)(cy - radius);
            int x_max = (int)(cx + radius + 1), y_max = (int)(cy + radius + 1);
            if (x_min < 0) x_min = 0;
            if (y_min < 0) y_min = 0;
            if (x_max > FieldArea.Width) x_max = FieldArea.Width;
            if (y_max > FieldArea.Height) y_max = FieldArea.Height;
            for (int y = y_min; y < y_max; y++)
            {
                for (int x = x_min; x < x_max; x++)
                {
                    float dv = (cx - x) * (cx - x) + (cy - y) * (cy - y);
                    if (dv <= dd)
                    {
                        float distance = MathF.Sqrt(dv);

                        // In the extra 4-pixel ring, a pixel is skipped with probability (d - r +
                        // 1) / 6. For radius 10, a pixel at distance 12 is skipped half the time,
                        // and one at distance 14 five times out of six.
                        if (distance > originalRadius)
                        {
                            float easingFactor = (distance - originalRadius + 1f) / 6f;
                            if (random.NextSingle() < easingFactor)
                            {
                                continue;
                            }
                        }

                        // The pixel is only lowered, never raised. The negated comparison also
                        // replaces a NaN height.
                        if (!(HeightMap[x + y * FieldArea.Width] <= height)) HeightMap[x + y * FieldArea.Width] = height;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every pixel within the circle to the given height, whether that is higher or lower.
        /// The centre is taken as already field-local with no FieldArea offset, and no straw
        /// records are created.
        /// </summary>
        public void FillStaticCircleWithStraws(float cx, float cy, float radius, float height)
        {
            var random = Globals.ParticleRandom!;

            float dd = radius * radius;
            // loop over bounding box
            int x_min = (int)(cx - radius), y_min = (int)(cy - radius);
            int x_max = (int)(cx + radius + 1), y_max = (int)(cy + radius + 1);
            if (x_min < 0) x_min = 0;
            if (y_min < 0) y_min = 0;
            if (x_max > FieldArea.Width) x_max = FieldArea.Width;
            if (y_max > FieldArea.Height) y_max = FieldArea.Height;
            for (int y = y_min; y < y_max; y++)
            {
                for (int x = x_min; x < x_max; x++)
                {
                    if ((cx - x) * (cx - x) + (cy - y) * (cy - y) <= dd)
                    {
                        HeightMap[x + y * FieldArea.Width] = height;
                    }
                }
            }
        }

        /// <summary>
        /// Reuses a pooled straw when one is available. Callers overwrite Start, End and Timer, so
        /// stale values from a previous use do not leak through.
        /// </summary>
        public GrassFieldStraw GetStraw()
        {
            if (StrawPool.TryDequeue(out var straw))
            {
                return straw;
            }
            else
            {
                return new();
            }
        }

        /// <summary>
        /// Clears grass to 0 under every collidable circle-shaped entity that reaches no higher
        /// than the grass. Immovable entities are included. Entities with other shapes are left
        /// alone.
        /// </summary>
        public void MakeHolesForStaticEntities()
        {
            EntityReuseList.Clear();
            Entity.System.GetEntitiesInRectangleArea(FieldArea.ToRectangleF(), EntityReuseList);
            foreach (var ew in EntityReuseList)
            {
                if (ew.Mask.HasFlags(Component.Collision) && ew.PositionZ <= FieldHeight)
                {
                    if (ew.Shape is CollisionCircle circle)
                    {
                        FillStaticCircle(ew.Position2.X, ew.Position2.Y, circle.Radius, 0);
                        continue;
                    }
                }
            }
        }

        public override void BeforeRender()
        {
            if (Globals.CreatorMode) return;

            // Re-arms the once-per-frame SoundDict tick for the next round of Update calls.
            _soundDictUpdatedThisFrame = false;

            if (HeightMapHasChanges)
            {
                // The flag is cleared before uploading, so changes made after this point start a
                // fresh dirty rectangle.
                HeightMapHasChanges = false;
                UpdateTexture();
            }

            // The field is registered with the deferred renderer every frame, whether or not its
            // texture changed.
            DeferredRenderer.GrassFields.Add(this);
        }

        private void UpdateTexture()
        {
            // Straw and fill updates can extend the dirty bounds outside the field, so they are
            // clamped before building the upload rectangle.
            ChangeLeft = Math.Max(0, ChangeLeft);
            ChangeTop = Math.Max(0, ChangeTop);
            ChangeRight = Math.Min(ChangeRight, FieldArea.Width);
            ChangeBottom = Math.Min(ChangeBottom, FieldArea.Height);
            var changeBounds = new Microsoft.Xna.Framework.Rectangle(ChangeLeft, ChangeTop,
                ChangeRight - ChangeLeft, ChangeBottom - ChangeTop);

            // Full-width rows are contiguous in HeightMap. The whole field is uploaded directly. A
            // horizontal band is copied in one Array.Copy starting at its top row.
            if (ChangeLeft == 0 && ChangeRight == FieldArea.Width)
            {
                if (ChangeTop == 0 && ChangeBottom == FieldArea.Height)
                {
                    Texture.SetData(HeightMap);
                    return;
                }
                else Array.Copy(HeightMap, ChangeLeft + ChangeTop * FieldArea.Width, UpdateBuffer, 0, changeBounds.Width * changeBounds.Height);
            }
            else
            {
                // For narrower regions, each row is copied into UpdateBuffer packed at stride
                // changeBounds.Width. Example: bounds x 10 to 20, y 5 to 8 copies 10 floats per
                // row, and row 6 comes from index 10 + 6 * 512 into buffer offset 10.
                for (int y = ChangeTop; y < ChangeBottom; y++)
                {
                    Array.Copy(HeightMap, ChangeLeft + y * FieldArea.Width, UpdateBuffer, changeBounds.Width * (y - ChangeTop), changeBounds.Width);
                }
            }
            Texture.SetData(0, changeBounds, UpdateBuffer, 0, changeBounds.Width * changeBounds.Height);
        }

        /// <summary>
        /// Handles projectile impacts and always returns false after calling the base handler.
        /// Colliding damage projectiles carve holes at their own height. Area damage flattens a
        /// disc to 0. Neither regrows, because both use reRaise false.
        /// </summary>
        public override bool OnProjectileHit(int id, CastSpell spell)
        {
            if (Globals.CreatorMode) return false;

            base.OnProjectileHit(id, spell);
            var projectileSystem = GameState.ProjectileSystem;
            var mask = projectileSystem.Mask[id];
            if (mask.HasFlags(ProjectileMask.Collision | ProjectileMask.Damage))
            {
                var coll = projectileSystem.Collision[id];
                var pos = projectileSystem.Position[id].Vector;
                if (coll.ExtraCollisions == null)
                {
                    // A single shape throws particles with no preferred direction. Multi-part
                    // shapes carve each part at its offset and throw particles outward along that
                    // offset.
                    MakeParticleHole(coll.Shape, pos, Vector3.Zero);
                }
                else
                {
                    foreach (var (loc, shape) in coll.ExtraCollisions)
                    {
                        MakeParticleHole(shape, pos + loc, loc.NormalizeReturnSafe());
                    }
                }
            }
            else if (mask.HasFlags(ProjectileMask.Aoe | ProjectileMask.Damage))
            {
                var aoe = projectileSystem.AoE[id];
                var pos = projectileSystem.Position[id].Vector;
                float explosionKnockback = 0;

                // Without explosive knockback the speed scale stays 0, and that scale multiplies
                // the particle direction in SpawnParticle.
                if (aoe.ExplosiveKnockback)
                {
                    explosionKnockback = projectileSystem.Cast[id].Spell.CastSpellArgs.SnapShotData.Knockback;
                }

                // Flatten area first
                float removedHeight = FillCircle(pos.X, pos.Y, aoe.Radius + 0.5f, 0, false);

                // Spawn straw particles
                float multiplier = 0.125f;

                // We should only spawn particles if we push attack the grass at all
                if (removedHeight * multiplier > Globals.ParticleRandom!.NextSingle())
                {
                    pos.Z = 0;
                    for (int i = 0; i < removedHeight * multiplier; i++)
                    {
                        // Burst points are scattered over the blast disc and aimed outward from
                        // its centre. Speed is knockback divided by distance, so points near the
                        // centre fly faster. A zero distance is replaced by 0.01 to avoid dividing
                        // by zero.
                        var direction = Globals.ParticleRandom.NextPointInCircle() * aoe.Radius;
                        var directionDistance = direction.Length();
                        if (directionDistance == 0) // avoid division by 0
                        {
                            directionDistance = 0.010f;
                        }
                        float speedScale = explosionKnockback / directionDistance;
                        SpawnParticle(pos + direction.ToVector3Xy(), direction.NormalizeReturnSafe().ToVector3Xy(), speedScale);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Carves the grass covered by a projectile shape down to the projectile's relative height
        /// (Z / 16, floored at 0) and spawns straw particles in proportion to the height removed.
        /// Circles are padded by 1.5 pixels. Rectangles apply their offset. Polygons are rasterised
        /// by testing pixel centres.
        /// </summary>
        public void MakeParticleHole(CollisionShape shape, Vector3 pos, Vector3 particleDirection)
        {
            float multiplier = 0.125f;
            float heightT = pos.Z / FieldHeight;
            if (heightT < 0) heightT = 0;
            if (shape is CollisionCircle circle)
            {
                float removedHeight = FillCircle(pos.X, pos.Y, circle.Radius + 1.5f, heightT, false);
                if (removedHeight * multiplier > Globals.ParticleRandom!.NextSingle())
                {
                    pos += shape.Offset.ToVector3Xy();
                    for (int i = 0; i < removedHeight * multiplier; i++)
                    {
                        SpawnParticle(pos, particleDirection);
                    }
                }
            }
            else if (shape is CollisionRectangle rect)
            {
                float removedHeight = FillRectangle(pos.X + rect.Offset.X, pos.Y + rect.Offset.Y, rect.Width, rect.Height, heightT, false);
                if (removedHeight * multiplier > Globals.ParticleRandom!.NextSingle())
                {
                    for (int i = 0; i < removedHeight * multiplier; i++)
                    {
                        SpawnParticle(pos, particleDirection);
                    }
                }
            }
            else if (shape is CollisionPolyLine)
            {
            }
            else if (shape is CollisionPolygon polygon)
            {
                // posXy is the projectile origin in field-local pixels. The vertices are relative
                // to it, so adding posXy gives their field-local positions for the bounding box.
                var posXy = pos.ToVector2() - FieldArea.Location.ToVector2();
                var points = polygon.Points;
                // The box starts at the first vertex and grows to take in each further vertex,
                // each rounded to the nearest pixel.
                var area = new XnaRectangle((int)(points[0] + posXy).X, (int)(points[0] + posXy).Y, 1, 1);
                // First calculate the required area
                for (int i = 1; i < points.Length; i++)
                {
                    var p = points[i] + posXy;
                    int x = (int)(p.X + 0.5f);
                    int y = (int)(p.Y + 0.5f);

                    if (x < area.X)
                    {
                        area.Width += area.X - x;
                        area.X = x;
                    }
                    if (y < area.Y)
                    {
                        area.Height += area.Y - y;
                        area.Y = y;
                    }
                    if (x > area.Right)
                    {
                        area.Width = x - area.X;
                    }
                    if (y > area.Bottom)
                    {
                        area.Height = y - area.Y;
                    }
                }

                // The box is clipped to the field the same way as in FillRectangle before any
                // pixel is indexed.
                if (area.X < 0)
                {
                    area.Width += area.X;
                    area.X = 0;
                }
                if (area.Y < 0)
                {
                    area.Height += area.Y;
                    area.Y = 0;
                }
                if (area.Right > FieldArea.Width)
                {
                    area.Width = FieldArea.Width - area.X;
                }
                if (area.Bottom > FieldArea.Height)
                {
                    area.Height = FieldArea.Height - area.Y;
                }

                int right = area.Right; 
                int bottom = area.Bottom;

                // Second pass now fill everything
                float removedHeight = 0;
                float multiAdder = 0;
                for (int y = area.Y; y < bottom; y++)
                {
                    for (int x = area.X; x < right; x++)
                    {
                        // Each pixel centre is converted back into the polygon's local space
                        // before the point-in-polygon test.
                        var p = new Vector2(x + 0.5f, y + 0.5f) - posXy;
                        if (LinearAlgebra.PointInPolygon(p, polygon.Points))
                        {
                            // Straws are dropped for every covered pixel, even one that is not
                            // lowered, so no regrowth lifts grass inside the hole.
                            Straws.Remove(new Point(x, y));
                            float h = heightT;
                            float old = HeightMap[x + y * FieldArea.Width];
                            if (old <= h) continue;

                            HeightMap[x + y * FieldArea.Width] = h;
                            float removedS = old - h;
                            removedHeight += removedS;

                            // The fractional accumulator spawns one particle per 8 units of
                            // removed height across the whole polygon. Each particle is placed at
                            // its pixel and aimed away from the shape origin.
                            multiAdder += removedS * multiplier;
                            if (multiAdder >= 1)
                            {
                                multiAdder -= 1;
                                SpawnParticle(pos + p.ToVector3Xy(), p.NormalizeReturnSafe().ToVector3Xy());
                            }
                        }
                    }
                }
                if (removedHeight > 0)
                {
                    AddChanges(area);
                }
            }
        }

        /// <summary>
        /// Frees the GPU texture and releases the height map when the entity is removed.
        /// </summary>
        public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
        {
            Texture?.Dispose();
            HeightMap = null!;
        }

        /// <summary>
        /// Fires the emitter's configured number of straw particles from one point. Each particle's
        /// direction is a random vector plus twice the given direction, normalised and then scaled
        /// by speedScale, which biases particles along that direction. The loop stops early when
        /// the emitter returns a negative index.
        /// </summary>
        private void SpawnParticle(Vector3 pos, Vector3 dir, float speedScale = 1)
        {
            if (this.StrawParticleEmitter != null)
            {
                // Velocity and time-scale ranges are set on every call, because the emitter object
                // is reused for every spawn.
                StrawParticleEmitter.VelocitySpan.MaxVelocity = 60f;
                StrawParticleEmitter.VelocitySpan.MinVelocity = 10f;
                StrawParticleEmitter.Position = pos;
                StrawParticleEmitter.TimeScaleSpan.MinTimeScale = 1.4f;
                StrawParticleEmitter.TimeScaleSpan.MaxTimeScale = 1.9f;

                for (int i = 0; i < StrawParticleEmitter.AmountSpawned; i++)
                {
                    int particleIndex = StrawParticleEmitter.SpawnParticle();
                    if (particleIndex < 0) break;
                    var s = Shared.SharedGlobals.Random.NextVector2().ToVector3Xy();
                    s += dir * 2f;
                    s = s.NormalizeReturnSafe();
                    StrawParticleEmitter.VelocitySpan.Direction = s * speedScale;
                    StrawParticleEmitter.SetParticleProperties(particleIndex);

                    // Randomize frame
                    ParticleSystem.Animation[particleIndex].FrameAnimation.RandomIndex(Globals.ParticleRandom!);
                    // Each particle gets a random frame of the straw animation and a slow
                    // animation time scale of 0.06.
                    ParticleSystem.Animation[particleIndex].TimeScale = 0.06f;
                }
            }
        }
    }
}
