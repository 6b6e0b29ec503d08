/*
 * Holds client-side debug hooks and test routines. Update is polled each frame: Ctrl with F1, F2,
 * F8 or F11 flips a draw flag, turns on the frame stepper or switches to the cinematic camera, and
 * left or right clicks fire a test explosion while that helper's debug mode is on. The world, town
 * and resource generation routines fill WorldGeneratorTexture, DrawOnGroundTexture and the
 * blue-noise point lists. DrawTestUI and DrawTestGround draw that data only while DebugDrawToggle
 * or DebugDrawWorldToggle is set. The WorldGenerator field is created by some key handlers and
 * must exist before the handlers that reuse an existing world. Other methods export items and drop
 * tables as JSON, sample random distributions, exercise animations, VFX and pathfinding, or replay
 * a stored network message.
 */
using System.Text.Json;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.SpacSystem;
using ObteRa;
using ObteRa.Database;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Entities.Controllers;
using ObteRa.Game;
using ObteRa.Helpers;
using ObteRa.Models;
using ObteRa.MessageModels.Spell;
using ObteRa.ServerManagers;
using ObteRa.Server;
using ObteRa.World.Generation;
using Calratec.CandideUI.Text;
using Calratec.DebugTools;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using Calratec.Input;
using Calratec.Multiplayer.Network;
using Calratec.PlayerMode.Recording;
using Calratec.World;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.DropTables;
using Shared.Models.Items;
using static DorleZa.Shared.Graphics.VisualDebug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Calratec;

public static class TestAndDebug
{
    /// <summary>
    /// Shared biome generator: TestBiomeGenerator fills it, and DrawTestGround reads its
    /// BiomePlacements to mark each placement.
    /// </summary>
    public static readonly BiomeGenerator BiomeGenerator = new BiomeGenerator(new GameConfig());
    /// <summary>
    /// Scale factor DrawTestUI applies to WorldGeneratorTexture. GhostTownGenTesting keeps it
    /// between 1 and 4. A value of 0 makes DrawTestUI fit the texture to about 1024 pixels wide.
    /// </summary>
    private static int _textureScale = 2;
    /// <summary>
    /// Last generator built by the F4, F5, F9, F10, F11 or F12 handlers. It is set to null by F6 in
    /// WorldGenTesting and by F4 in ResourceGenTesting. The F2, F3 and F7 world handlers and the
    /// ghost-town F3 handler do nothing while it is null.
    /// </summary>
    private static WorldGenerator WorldGenerator;

    /// <summary>
    /// Calls to a method marked Conditional("DEBUG") are left out of builds that do not define
    /// DEBUG, so this per-frame hook only runs in debug builds. Each Ctrl shortcut returns at once,
    /// so at most one Ctrl action happens per frame. The explosion check above the Ctrl block still
    /// runs first.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Update(CandideEngine game)
    {
        if (VisualExplosionHelper.DebugEnabled)
        {
            if (InputManager.Pressed(MouseButtons.Left) || InputManager.Pressed(MouseButtons.Right))
            {
                // The 2D mouse position is lifted to a Vector3 through ToVector3Xy before being
                // passed with the helper's shared explosion data.
                VisualExplosionHelper.DoExplosion(
                    InputManager.MousePosition.ToVector3Xy(),
                    VisualExplosionHelper.Data);
            }
        }

        if (InputManager.Down(Keys.LeftControl))
        {
            if (InputManager.Pressed(Keys.F1))
            {
                // Flips the flag that DrawTestUI checks before drawing anything.
                DebugDrawToggle = !DebugDrawToggle;
                return;
            }

            if (InputManager.Pressed(Keys.F2))
            {
                // Flips the flag that DrawTestGround checks before drawing the ground texture and
                // biome markers.
                DebugDrawWorldToggle = !DebugDrawWorldToggle;
                return;
            }

            if (InputManager.Pressed(Keys.F8))
            {
                Globals.FrameStepper.Enable();
                return;
            }

            if (InputManager.Pressed(Keys.F11))
            {
                game.SetModeManager(CinematicCameraModeManager.Instance);
                return;
            }
        }
        else
        {
            InputManager.Pressed(Keys.F5);
        }
    }

    /// <summary>
    /// Builds indented JSON of every ItemData in the item database and places it on the clipboard.
    /// Nothing is written to disk.
    /// </summary>
    private static void ExportItems()
    {
        var options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true
        };
        List<ItemData> itemDatas = ItemDataBase.DataMap.Values.ToList();
        string text = JsonSerializer.Serialize(itemDatas, options);
        CandideUI.Text.TextCopy.Clipboard.SetText(text);
    }

    /// <summary>
    /// Exports drop tables as one JSON list on the clipboard. The list starts with the server
    /// drop-table map and then gets one extra entry for each doodad entity system that has a drop
    /// table component. Each of those entries is named from the doodad, so a system named Bush gets
    /// an Id of Bush_ followed by its BaseGuid.
    /// </summary>
    private static void ExportDropTables()
    {
        var options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true
        };

        // ToList makes a separate list, so the Add calls below do not change the database map
        // itself.
        List<ServerDropTableData> list = ServerDropTablesDataBase.ServerDropTableDataMap.Values.ToList();
        foreach (EntitySystem system in DoodadDatabaseManager.EntitySystems.Values)
        {
            // Only the first slot of the Mask, DropTableComponent and General arrays is looked at
            // for each system.
            if (system.Mask[0].HasFlags(Component.DropTable))
            {
                DropTableSystem dropTableSystem = system.DropTableComponent[0].DropTable;
                // A doodad can carry the DropTable flag but still have no table; such systems are
                // skipped rather than exported with a null table.
                if (dropTableSystem != null)
                {
                    ServerDropTableData data = new ServerDropTableData
                    {
                        Id = $"{system.General[0].Name}_{system.General[0].BaseGuid}",
                        DropTable = dropTableSystem,
                    };
                    list.Add(data);
                }
            }
        }

        string text = JsonSerializer.Serialize(list, options);
        CandideUI.Text.TextCopy.Clipboard.SetText(text);
    }

    /// <summary>
    /// Plays every animation of the two boar sprite sets on their own. It then runs the body walk
    /// animation alongside each head animation, direction by direction. While the head is in run,
    /// attack or charge, its frame index is forced to the body's index each step, so the two stay
    /// frame-aligned.
    /// </summary>
    private static void TestSpac()
    {
        Spac spaca0 = SpacDataBase.GetSpacOrCrash("boar_body_animations");
        Spac spaca1 = SpacDataBase.GetSpacOrCrash("boar_head_animations");
        TestSpac(spaca0);
        TestSpac(spaca1);

            SpacAnimationState state = new SpacAnimationState(spaca0.GetDirectionsAnimation("walk"), spaca0.Directions, false, false, 1, 1);
            foreach (SpacDirectionsAnimation animation in spaca1.SpritesAnimations)
            {
                SpacAnimationState state1 = new SpacAnimationState(animation, spaca1.Directions, false, false, 1, 1);
                // The direction count comes from the body set and the same index is given to the
                // head state.
                for (int j = 0; j < spaca0.Directions; j++)
                {
                    // Both states are restarted before each direction. Otherwise the body state
                    // would still report progress of at least 1 from the previous direction, and
                    // the while loop below would not run at all.
                    state.Restart();
                    state1.Restart();

                    state.CurrentDirection = j;
                    state1.CurrentDirection = j;
                    // Only the body state's progress ends the loop, so the head animation may wrap
                    // or stop early while the body walk finishes.
                    while (state.GetAnimationProgress() < 1)
                    {
                        // Each iteration advances both states by one 60 fps frame, so an animation
                        // half a second long takes about 30 iterations.
                        state.Update(1f / 60f);
                        state1.Update(1f / 60f);
                        var stateSetFrame = state.GetCurrentFrame();
                        switch (state1.StateName)
                        {
                            case "run":
                            case "attack":
                            case "charge":
                                // Copying the body's frame index into the head state keeps both
                                // layers on the same frame for these three states.
                                state1.SetIndex(state.GetCurrentFrameIndex());
                                var states1Frame0 = state1.GetCurrentFrame();
                                break;
                        }
                    }
                }
            }
    }

    /// <summary>
    /// Runs every animation of one sprite set in every direction to completion in 1/60 s steps,
    /// fetching the current frame at each step.
    /// </summary>
    private static void TestSpac(Spac spac)
    {
        foreach (SpacDirectionsAnimation animation in spac.SpritesAnimations)
        {
            SpacAnimationState state = new SpacAnimationState(animation, spac.Directions, false, false, 1, 1);
            for (int j = 0; j < spac.Directions; j++)
            {
                state.CurrentDirection = j;
                while (state.GetAnimationProgress() < 1)
                {
                    state.Update(1f / 60f);
                    var stateSetFrame = state.GetCurrentFrame();
                }

                // The restart comes after the loop, so the next direction starts from progress 0
                // instead of leaving the while loop at once.
                state.Restart();
            }
        }
    }

    /// <summary>
    /// Empty debug hook. As with Update, its calls are removed from non-DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    public static void UpdateWhileFrameStepperIsActiveToo(CandideEngine game)
    {
    }

    /// <summary>
    /// For each difficulty from 0 to 8, draws 100,000 tiers from GetTierFromDifficulty and tallies
    /// them in counts by the tier's integer value. That value must lie in 0 to 6 to fit the seven
    /// slots.
    /// </summary>
    private static void TestCitizenTierRandomness()
    {
        for (int difficulty = 0; difficulty <= 8; difficulty++)
        {
            int[] counts = new int[7];
            int sampleSize = 100000;

            for (int i = 0; i < sampleSize; i++)
            {
                CitizenTier tier = ServerWildCitizenEntityController.GetTierFromDifficulty(difficulty);
                counts[(int)tier]++;
            }
        }
    }

    /// <summary>
    /// Simulates a binomial roll. At each difficulty the sample is the number of heads in
    /// difficulty + 10 fair coin flips, and that sample is then bucketed into one of six named
    /// tiers, 100,000 times per difficulty.
    /// </summary>
    private static void TestExpertiseRandomness()
    {
        var tiers = new string[]
        {
            "Very Bad",
            "Bad",
            "Normal",
            "Good",
            "Very Good",
            "Legendary"
        };

        // Each value is the highest sample still in that tier: 0 to 5 is Very Bad, 6 to 7 Bad, 8
        // to 10 Normal, 11 to 12 Good, 13 to 15 Very Good, and anything above 15 Legendary.
        float[] tierBoundaries = { 5, 7, 10, 12, 15 };

        Random rand = Globals.Random;

        for (int difficulty = 0; difficulty <= 20; difficulty++)
        {
            int[] counts = new int[tiers.Length];
            int trials = 100_000;

            for (int i = 0; i < trials; i++)
            {
                int sample = 0;
                // More difficulty means more flips and a higher mean. At difficulty 0 there are 10
                // flips, so the sample is at most 10 and Normal is the best possible tier. At
                // difficulty 20 there are 30 flips, with a mean of 15, which sits on the Very Good
                // boundary.
                for (int j = 0; j < difficulty + 10; j++)
                {
                    // Random.Next(2) returns 0 or 1, so each flip adds at most one.
                    sample += rand.Next(2);
                }

                int tierIdx = 0;
                // The loop stops at the first boundary the sample does not exceed. If no boundary
                // stops it, tierIdx ends at 5, the Legendary slot.
                for (int t = 0; t < tierBoundaries.Length; t++)
                {
                    if (sample <= tierBoundaries[t])
                        break;
                    tierIdx++;
                }

                counts[tierIdx]++;
            }
        }
    }

    /// <summary>
    /// Plays the same dagger stab animation three times at the player's position: at scale 1 in
    /// red, 0.5 in green and 0.25 in blue. The first group is flat and the second has Is3D set. A
    /// black circle marks the player's position plus the offset in screen space, as a reference
    /// point for the effects.
    /// </summary>
    private static void VfxTest()
    {
        Vector3 offset = new Vector3(0, 0, 0);
        // The angle equals the total game time in seconds, so it grows by 1 every second and the
        // effect turns steadily while this is called each frame.
        float angle = (float)Globals.GameTime.TotalGameTime.TotalSeconds;

        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 1f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = false, TintColor = new Vector4(1f, 0f, 0f, 0.25f), Offset = offset
        }, 1f);
        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 0.5f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = false, TintColor = new Vector4(0f, 1f, 0f, 0.25f), Offset = offset
        }, 1f);
        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 0.25f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = false, TintColor = new Vector4(0f, 0f, 1f, 0.25f), Offset = offset
        }, 1f);

        offset = new Vector3(0, 0, 0);
        angle = (float)Globals.GameTime.TotalGameTime.TotalSeconds;

        // The 3D group also raises alpha with each smaller scale (0.25, 0.5, 0.75), so the
        // overlapping copies can be told apart.
        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 1f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = true, TintColor = new Vector4(1f, 0f, 0f, 0.25f), Offset = offset
        }, 1f);
        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 0.5f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = true, TintColor = new Vector4(0f, 1f, 0f, 0.5f), Offset = offset
        }, 1f);
        VfxPlayer.PlaySpacAnimation("vfx_dagger", "stab1", Globals.Game.Player.Position, new SpacRenderingArgs
        {
            Angle = angle, Scale = 0.25f, Horizontal3DPlane = true, DepthOffset = 0f, AllowAngleOverride = true,
            Is3D = true, TintColor = new Vector4(0f, 0f, 1f, 0.75f), Offset = offset
        }, 1f);

        Circle((Globals.Game.Player.Position + offset).ToScreenSpace(), 0.2f, Color.Black, 0f);
    }

    /// <summary>
    /// Asks the client pathfinder for a path between the mouse position and the player, on behalf
    /// of the entity named Alpha Wolf. The path is drawn as coloured segments with a faint closing
    /// line back to the mouse.
    /// </summary>
    private static void PathfindingTest()
    {
        List<Vector2> path = new List<Vector2>();
        for (int attempt = 0; attempt < 1; attempt++)
        {
            EntityWrapper player = Globals.Game.Player;
            Vector2 playerPosition = player.Position2;
            EntityWrapper searcher = GameState.EntitySystem.GetEntityByName("Alpha Wolf");
            // If no entity with that name exists, nothing is searched or drawn.
            if (searcher == null)
            {
                return;
            }

            Vector2 mousePosition = InputManager.MousePosition;

            // The target entity and the searching entity are set on the static manager before
            // FindPath runs. FindPath then fills the list that was cleared just above.
            ClientPathFindManager.TargetEntity = player;
            ClientPathFindManager.SetSearchingEntity(searcher);
            path.Clear();
            ClientPathFindManager.FindPath(mousePosition, playerPosition, path);

            if (path.Count > 0)
            {
                Vector2 previous = path[0];
                float index = 0;
                foreach (Vector2 point in path.Skip(1))
                {
                    index++;
                    // The hue steps by 0.1 for each segment and wraps: segment 1 gets 0.1, segment
                    // 9 gets 0.9 and segment 10 wraps to 0, so colours repeat every ten segments.
                    // Alpha is then forced to 0.4.
                    Vector4 color = ColorHelper.Hsl2RgbVector4(index * 0.1f % 1f, 0.7f, 0.5f);
                    color.W = 0.4f;
                    Line(previous, point, color.ToColor(), 2f, 0f);
                    previous = point;
                }

                // The closing line from the last path point to the mouse is white at 50 out of 255
                // alpha, dimmer than the path itself.
                Line(previous, mousePosition, new Color(255, 255, 255, 50), 2f, 0f);
            }
        }
    }

    public static void Draw(CandideEngine game)
    {
    }

    /// <summary>
    /// Ground-layer debug image. It is filled by TestBiomeGenerator and by the F6 handler of
    /// ResourceGenTesting, and drawn by DrawTestGround.
    /// </summary>
    public static Texture2D DrawOnGroundTexture;

    /// <summary>
    /// Draws the ground texture at the world origin, magnified 16 times, and circles each biome
    /// placement. A 1024-pixel texture covers 16384 units. Placement centres are multiplied by the
    /// drawn size, so they are treated as 0 to 1 fractions: a centre of (0.5, 0.5) lands at (8192,
    /// 8192).
    /// </summary>
    public static void DrawTestGround(SpriteBatch batch)
    {
        if (!DebugDrawWorldToggle) return;

        if (DrawOnGroundTexture != null)
        {
            const int zoom = 16;
            int drawSizeX = DrawOnGroundTexture.Width * zoom;
            int drawSizeY = DrawOnGroundTexture.Height * zoom;
            // Despite its name, this is a fixed zero origin added to each marker position.
            Vector2 mousePos = new Vector2(0, 0);

            batch.Draw(
                DrawOnGroundTexture,
                new Rectangle(0, 0, drawSizeX, drawSizeY),
                new Rectangle(0, 0, DrawOnGroundTexture.Width, DrawOnGroundTexture.Height),
                Color.White);

            if (BiomeGenerator.BiomePlacements != null)
            {
                foreach (BiomePlacement biomePlacement in BiomeGenerator.BiomePlacements)
                {
                    // Each marker is a 16-unit-radius circle drawn with 8 sides and 2 units thick.
                    ShapeExtensions.DrawCircle(batch, mousePos + biomePlacement.Center * new Vector2(drawSizeX, drawSizeY),
                        16, 8, Color.White, 2, 0);
                }
            }
        }
    }

    /// <summary>
    /// UI-layer debug image, drawn by DrawTestUI 384 pixels from the left. The ghost-town, resource
    /// and world generation handlers replace or clear it.
    /// </summary>
    public static Texture2D WorldGeneratorTexture;

    /// <summary>
    /// Draws, only while DebugDrawToggle is set, the generator texture and then either blue-noise
    /// point list, all placed 384 pixels from the left.
    /// </summary>
    public static void DrawTestUI(SpriteBatch batch)
    {
        if (!DebugDrawToggle) return;

        if (WorldGeneratorTexture != null)
        {
            var wp = new Vector2(384, 0);

            int scale = _textureScale;
            if (scale == 0)
            {
                // A scale of 0 fits the texture to about 1024 pixels wide. A 256-wide texture gets
                // round(1024 / 256) = 4, and a 300-wide one gets round(3.41) = 3.
                scale = (int)MathF.Round(1024.0f / WorldGeneratorTexture.Width);
            }

            // The drawn size is the texture size times the scale; a 1024 by 1024 texture at scale
            // 2 covers 2048 by 2048 pixels.
            int u = WorldGeneratorTexture.Width * scale;
            int v = WorldGeneratorTexture.Height * scale;

            batch.Draw(
                WorldGeneratorTexture,
                new Rectangle((int)wp.X, 0, u, v),
                new Rectangle(0, 0, WorldGeneratorTexture.Width, WorldGeneratorTexture.Height),
                new Color(1f, 1f, 1f, 1f));
        }

        // These points come from BlueNoisePoints; the F8 handler in WorldGenTesting clears this
        // list and fills ScaledBlueNoisePoints instead.
        if (BlueNoisePoints.Count > 0)
        {
            // Draws a 1024-pixel black square and tiles the same point set into a 4 by 4 grid of
            // 256-pixel cells.
            Vector2 offset = new Vector2(384, 0);
            const int width = 1024;
            const int height = 1024;

            PrimitiveRenderer.DrawRect(batch, offset, width, height, Color.Black, 0);

            const float splitCount = 4f;
            Vector2 viewportSize = new Vector2(width / splitCount, height / splitCount);

            var flipAndOffset = true;
            for (var col = 0; col < splitCount; col++)
            {
                Vector2 xyFlipper = new Vector2(1, 1);
                Vector2 topLeft = new Vector2(col, 0) * viewportSize;
                // Odd columns are mirrored horizontally and shifted one cell right, so mirrored
                // points still land inside their cell. In column 1, a point at x = 10 gets
                // topLeft.X = 512 and ends at -10 + 384 + 512 = 886, 10 pixels left of that cell's
                // right edge at 896.
                if (flipAndOffset && col % 2 == 1)
                {
                    xyFlipper.X = -1;
                    topLeft.X += viewportSize.X;
                }

                for (var row = 0; row < splitCount; row++)
                {
                    // Only Y is reset per row, so the column's X shift from above carries through
                    // all four rows.
                    topLeft.Y = row * viewportSize.Y;
                    foreach (Vector2 point in BlueNoisePoints)
                    {
                        Vector2 currPoint = point * xyFlipper + offset + topLeft;
                        ShapeExtensions.DrawPoint(batch, currPoint, Color.White, 1f, 0);
                    }
                }
            }
        }

        // draw points
        {
            // Scaled points are drawn once each, at their own coordinates shifted by the same
            // 384-pixel offset, with no tiling. Colour shows the stored scale: above 1 is red,
            // above 0.5 up to 1 is green, and 0.5 or less is white. So scale 1.5 draws red, 1.0
            // green and 0.5 white.
            if (ScaledBlueNoisePoints.Count > 0)
            {
                Vector2 offset = new Vector2(384, 0);
                const int width = 1024;
                const int height = 1024;

                PrimitiveRenderer.DrawRect(batch, offset, width, height, Color.Black, 0);

                    foreach ((Vector2 point, float scale) in ScaledBlueNoisePoints)
                    {
                        Vector2 currPoint = point;
                        currPoint += offset;
                        Color color = Color.White;
                        if (scale > 1)
                        {
                            color = Color.Red;
                        }
                        else if (scale > 0.5f)
                        {
                            color = Color.Green;
                        }
                        ShapeExtensions.DrawPoint(batch, currPoint, color, 1f, 0);
                    }
                
            }
        }
    }

    /// <summary>
    /// Runs the shared biome generator at 1024 by 1024 and rebuilds DrawOnGroundTexture so that
    /// each pixel holds its biome's base colour.
    /// </summary>
    public static void TestBiomeGenerator()
    {
        BiomeGenerator.GenerateBiomes(1024, 1024, 0);

        // The old texture is disposed before it is replaced, so its graphics memory is released
        // rather than left to the finalizer.
        DrawOnGroundTexture?.Dispose();
        DrawOnGroundTexture = new Texture2D(Globals.GraphicsDevice, BiomeGenerator.Width, BiomeGenerator.Height);

        Color[] colors = new Color[BiomeGenerator.Width * BiomeGenerator.Height];
        for (var i = 0; i < BiomeGenerator.Biomes.Length; i++)
        {
            // Texture SetData fills pixels row by row, so biome i becomes pixel (i mod Width, i /
            // Width). This needs the Biomes array to be no longer than Width × Height.
            colors[i] = BiomeGenerator.Biomes[i].BaseData.Color;
        }

        DrawOnGroundTexture.SetData(colors);
    }

    /// <summary>
    /// Ghost-town test keys. F1 and F2 change the UI texture scale. F3 generates a town on the
    /// existing world, copies its colours into the UI texture and writes its tiles into the world.
    /// F4 regenerates the whole world while the server is paused. F5 and F6 turn UI drawing on and
    /// off.
    /// </summary>
    private static void GhostTownGenTesting()
    {
        if (InputManager.Pressed(Keys.F1))
        {
            // The scale is clamped to the range 1 to 4. At 1, F1 leaves it at 1; at 4, F2 leaves
            // it at 4.
            _textureScale = Math.Max(1, _textureScale - 1);
        }

        if (InputManager.Pressed(Keys.F2))
        {
            _textureScale = Math.Min(4, _textureScale + 1);
        }

        // generate a ghost town

        if (InputManager.Pressed(Keys.F3) && WorldGenerator != null)
        {
            // The town is generated inside a DoBetweenServerUpdates callback, after all entities
            // are removed, using the current world seed and the generator created by F4.
            var generator = new GhostTownGenerator();
            DebugTool.DoBetweenServerUpdates(() =>
            {
                EntityServerManager.Debug_RemoveAllEntities();
                generator.Generate(WorldGenerator, GameState.Config.WorldSeed, true);
            });

            if (DebugDrawToggle)
            {
                // The rectangle covers the whole generator grid, so sectionX and sectionY are 0
                // and the loop below becomes a plain row-by-row copy.
                var rect = new RectangleF(0, 0, generator.Width, generator.Height);

                var towidth = (int)rect.Width;
                var toheight = (int)rect.Height;

                // The texture is only recreated when the town size changes; otherwise the existing
                // texture is refilled in place.
                if (WorldGeneratorTexture == null || towidth != WorldGeneratorTexture.Width ||
                    toheight != WorldGeneratorTexture.Height)
                {
                    WorldGeneratorTexture?.Dispose();
                    WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, towidth, toheight);
                }

                int width = generator.Width;
                var sectionX = (int)rect.X;
                var sectionY = (int)rect.Y;
                Color[] colors = new Color[towidth * toheight];

                for (var row = 0; row < toheight; row++)
                {
                    for (var col = 0; col < towidth; col++)
                    {
                        int coli = col + row * towidth;

                        // The source index is row-major in the generator's own width. With width
                        // 200, row 3 and column 5 read element 5 + 3 × 200 = 605.
                        colors[coli] = generator.Colors[col + sectionX + (row + sectionY) * width];
                    }
                }

                WorldGeneratorTexture.SetData(colors);
            }

            DebugTool.DoBetweenServerUpdates(() =>
            {
                // The town tiles are written into the world in a separate callback. Then GameState
                // is pointed at the server's tile and height arrays, and the world map is
                // refreshed over their full extent.
                generator.SetWorldTilesFromTownTiles();

                // Assigning an array copies only the reference, so after this the client and
                // server state hold the same tile array.
                GameState.WorldTiles = ServerGameState.WorldTiles;
                GameState.TileHeights = ServerRunState.TileHeights;
                ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));
            });
        }
        else if (InputManager.Pressed(Keys.F4))
        {
            // Regenerates the world directly instead of through DoBetweenServerUpdates. The server
            // is paused from here until the end of the block. Holding Shift first picks a new seed
            // from 0 up to but not including 100,000,000.
            WorldGenerator = new WorldGenerator();

            if (InputManager.Down(Keys.LeftShift))
            {
                GameState.Config.WorldSeed = Globals.Random.Next(0, 100000000);
            }

            BaseServer.Instance.Paused = true;
            EntityServerManager.Debug_RemoveAllEntities();
            GameState.DungeonLocations.Clear();
            GameState.BossLocations.Clear();
            ServerGameState.DungeonLocations.Clear();
            ServerGameState.BossLocations.Clear();
            GameState.Crops.Clear();
            ServerGameState.Crops.Clear();
            // Crops are also stored per server chunk, so each chunk's list is cleared along with
            // the global lists.
            foreach (ServerWorldChunk chunk in ServerRunState.ServerChunkedWorld.Chunks)
            {
                chunk.Crops.Clear();
            }

            // Tile heights are set up after GenerateAll, from the freshly generated tiles.
            WorldGenerator.GenerateAll(GameState.Config, true);
            WorldGenerator.SetupTileHeights();

            ExteriorWorldHandler.Reload();
            int mapsizex = GameState.Config.WorldSize.X;
            int mapsizey = GameState.Config.WorldSize.Y;

            // Biome ids are reset to a fresh array of nulls the size of the world.
            GameState.BiomeIds = new string[mapsizex, mapsizey];

            GameState.WorldTiles = ServerGameState.WorldTiles;
            GameState.TileHeights = ServerRunState.TileHeights;
            ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));

            BaseServer.Instance.Paused = false;
        }
        else if (InputManager.Pressed(Keys.F5))
        {
            DebugDrawToggle = true;
        }
        else if (InputManager.Pressed(Keys.F6))
        {
            DebugDrawToggle = false;
        }
    }

    /// <summary>
    /// Resource distribution test keys. F3 renders a 1024 by 1024 distribution into the UI texture
    /// and turns on UI drawing. F4 drops the UI texture and the world generator. F6 renders a
    /// distribution at world size onto the ground texture and turns on ground drawing.
    /// </summary>
    private static void ResourceGenTesting()
    {
        if (InputManager.Pressed(Keys.F3))
        {
            var rdg = new ResourceDistributionGenerator();
            rdg.Generate(GameState.Config.WorldSeed, 1024, 1024, true);

            int width = rdg.Width;
            int height = rdg.Height;
            if (WorldGeneratorTexture == null || width != WorldGeneratorTexture.Width ||
                height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, width, height);
            }

            WorldGeneratorTexture.SetData(rdg.Colors);
            DebugDrawToggle = true;
            // Returning here means an F4 or F6 press in the same frame is ignored after F3.
            return;
        }

        if (InputManager.Pressed(Keys.F4))
        {
            WorldGeneratorTexture?.Dispose();
            WorldGeneratorTexture = null;
            WorldGenerator = null;
        }

        if (InputManager.Pressed(Keys.F6))
        {
            var rdg = new ResourceDistributionGenerator();
            rdg.Generate(GameState.Config.WorldSeed, GameState.Config.WorldSize.X, GameState.Config.WorldSize.Y, true);

            int width = rdg.Width;
            int height = rdg.Height;
            if (DrawOnGroundTexture == null || width != DrawOnGroundTexture.Width ||
                height != DrawOnGroundTexture.Height)
            {
                DrawOnGroundTexture?.Dispose();
                DrawOnGroundTexture = new Texture2D(Globals.GraphicsDevice, width, height);
            }

            DrawOnGroundTexture.SetData(rdg.Colors);
            DebugDrawWorldToggle = true;
        }
    }

    /// <summary>
    /// World generation test keys. F2 is checked on its own and can run in the same frame as
    /// another key. F3 through F12 form an else-if chain, so only the first of those pressed acts.
    /// Several handlers regenerate server data inside DoBetweenServerUpdates callbacks, then
    /// repoint the client tile arrays and refresh the world map.
    /// </summary>
    private static void WorldGenTesting()
    {
        if (InputManager.Pressed(Keys.F2) && WorldGenerator != null)
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                // The point-of-interest tree is cleared before new locations are decided, so old
                // and new points do not pile up together.
                WorldGenerator.PoiTree.Clear();

                PoiServerManager.DecidePoiLocations(WorldGenerator);
            });
        }

        if (InputManager.Pressed(Keys.F3) && WorldGenerator != null)
        {
            // F3 regenerates only entities on the current world. Client entities and crops are
            // cleared first. The server callback then removes ruin and dungeon-entrance
            // structures, clears server crops and entities, and runs GenerateEntities.
            EntityController.CleanUp();

            GameState.Crops.Clear();
            DebugTool.DoBetweenServerUpdates(() =>
            {
                int mapsizex = GameState.Config.WorldSize.X;
                int mapsizey = GameState.Config.WorldSize.Y;
                for (uint y = 0; y < mapsizey; y++)
                {
                    for (uint x = 0; x < mapsizex; x++)
                    {
                        // Taking the tile by ref makes the Structure assignment below change the
                        // element stored in the server array itself.
                        ref WorldTile tile = ref ServerGameState.WorldTiles[(int)x, (int)y];

                        switch (tile.Structure)
                        {
                            case WorldTile.StructureType.TreasureRuins:
                            case WorldTile.StructureType.MediumDungeonEntrance:
                            case WorldTile.StructureType.SmallDungeonEntrance:
                            {
                                // Only these three structure kinds are erased; every other
                                // structure type is left on its tile.
                                tile.Structure = WorldTile.StructureType.Empty;
                                break;
                            }
                        }
                    }
                }

                ServerGameState.Crops.Clear();
                EntityServerManager.Debug_RemoveAllEntities();

                WorldGenerator.GenerateEntities();
            });

            ExteriorWorldHandler.Reload();

            GameState.WorldTiles = ServerGameState.WorldTiles;
            GameState.TileHeights = ServerRunState.TileHeights;
            ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));
        }
        else if (InputManager.Pressed(Keys.F4))
        {
            // F4 regenerates the whole world. The local copy is what the deferred callback
            // captures, so the callback works on this generator even if the field is replaced or
            // set to null before it runs.
            WorldGenerator = new WorldGenerator();
            WorldGenerator worldGenerator = WorldGenerator;

            if (InputManager.Down(Keys.LeftShift))
            {
                GameState.Config.WorldSeed = Globals.Random.Next(0, 100000000);
            }

            EntityController.CleanUp();
            GameState.DungeonLocations.Clear();
            GameState.BossLocations.Clear();
            GameState.Crops.Clear();
            DebugTool.DoBetweenServerUpdates(() =>
            {
                EntityServerManager.Debug_RemoveAllEntities();
                ServerGameState.DungeonLocations.Clear();
                ServerGameState.BossLocations.Clear();
                ServerGameState.Crops.Clear();
                foreach (ServerWorldChunk chunk in ServerRunState.ServerChunkedWorld.Chunks)
                {
                    chunk.Crops.Clear();
                }

                // Whether D5 is held at the moment the callback runs is passed as GenerateAll's
                // second argument.
                worldGenerator.GenerateAll(GameState.Config, InputManager.Down(Keys.D5));
                worldGenerator.SetupTileHeights();
            });

            ExteriorWorldHandler.Reload();
            int mapsizex = GameState.Config.WorldSize.X;
            int mapsizey = GameState.Config.WorldSize.Y;

            GameState.BiomeIds = new string[mapsizex, mapsizey];

            GameState.WorldTiles = ServerGameState.WorldTiles;
            GameState.TileHeights = ServerRunState.TileHeights;
            ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));
        }
        else if (InputManager.Pressed(Keys.F5))
        {
            WorldGenerator = new WorldGenerator();

            if (InputManager.Down(Keys.LeftShift))
            {
                GameState.Config.WorldSeed = Globals.Random.Next(0, 100000000);
            }

            GameState.Config.WorldSize = new Point(4096, 4096);
            GameState.Config.WorldSize = new Point(1024, 1024);

            // Base maps and entity spots are built for the 1024 by 1024 world size set just above.
            WorldGenerator.GenerateBaseMaps(GameState.Config);
            WorldGenerator.GenerateEntitySpots(GameState.Config);

            if (WorldGeneratorTexture == null || WorldGenerator.Width != WorldGeneratorTexture.Width ||
                WorldGenerator.Height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, WorldGenerator.Width, WorldGenerator.Height);
            }

            Color[] colors = new Color[WorldGenerator.Width * WorldGenerator.Height];
            // Entity spot i becomes pixel i in row-major order.
            for (var i = 0; i < WorldGenerator.EntitySpots.Length; i++)
            {
                // The second tuple value is divided by 1.5 to give a grey level. A value of 0.75
                // gives 0.5, mid grey. The float Color constructor clamps to the 0 to 1 range, so
                // any value of 1.5 or more shows as pure white.
                float val = WorldGenerator.EntitySpots[i].Item2 / 1.5f;
                colors[i] = new Color(val, val, val);
            }

            WorldGeneratorTexture.SetData(colors);
        }
        else if (InputManager.Pressed(Keys.F6))
        {
            WorldGeneratorTexture?.Dispose();
            WorldGeneratorTexture = null;
            WorldGenerator = null;
        }
        else if (InputManager.Pressed(Keys.F7))
        {
            // F7 rebuilds only the tiles of the existing world, then cleans them up and recomputes
            // heights. It does nothing if no generator exists yet.
            if (WorldGenerator == null)
            {
                return;
            }

            EntityController.CleanUp();
            GameState.DungeonLocations.Clear();
            GameState.BossLocations.Clear();
            GameState.Crops.Clear();
            DebugTool.DoBetweenServerUpdates(() =>
            {
                EntityServerManager.Debug_RemoveAllEntities();
                ServerGameState.DungeonLocations.Clear();
                ServerGameState.BossLocations.Clear();
                ServerGameState.Crops.Clear();
                foreach (ServerWorldChunk chunk in ServerRunState.ServerChunkedWorld.Chunks)
                {
                    chunk.Crops.Clear();
                }

                WorldGenerator.GenerateTiles(GameState.Config);
                WorldGenerator.CleanUpWorldTiles();
                WorldGenerator.SetupTileHeights();
            });

            ExteriorWorldHandler.Reload();
            GameState.WorldTiles = ServerGameState.WorldTiles;
            GameState.TileHeights = ServerRunState.TileHeights;
            ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));
        }
        else if (InputManager.Pressed(Keys.F8))
        {
            // Both point lists are emptied first, so holding Shift skips generation and leaves
            // nothing for DrawTestUI to draw.
            BlueNoisePoints.Clear();
            ScaledBlueNoisePoints.Clear();
            if (InputManager.Up(Keys.LeftShift))
            {
                const int width = 1024;
                const int height = 1024;
                Stopwatch stopwatch = Stopwatch.StartNew();

                // Fills ScaledBlueNoisePoints over a 1024 by 1024 area using the eight listed
                // scale values. DrawTestUI then colours each point by its scale.
                BlueNoiseGenerator.Generate4(width, height, new float[]
                {
                    0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 1.0f, 1.0f, 1.5f
                }, ScaledBlueNoisePoints, 1811144480, false);
                
                stopwatch.Stop();
            }
        }
        else if (InputManager.Pressed(Keys.F9))
        {
            // F9, F10, F11 and F12 each build fresh base maps and show one generator colour array
            // in the UI texture: terrain, humidity, final colours and difficulty, in that order.
            WorldGenerator = new WorldGenerator();
            WorldGenerator.GenerateBaseMaps(GameState.Config);

            if (WorldGeneratorTexture == null || WorldGenerator.Width != WorldGeneratorTexture.Width ||
                WorldGenerator.Height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, WorldGenerator.Width, WorldGenerator.Height);
            }

            // The array is passed straight to SetData, so it must hold exactly Width × Height
            // colours to match the texture.
            Color[] colors = WorldGenerator.Terrain;
            WorldGeneratorTexture.SetData(colors);
        }
        else if (InputManager.Pressed(Keys.F10))
        {
            WorldGenerator = new WorldGenerator();
            WorldGenerator.GenerateBaseMaps(GameState.Config);

            if (WorldGeneratorTexture == null || WorldGenerator.Width != WorldGeneratorTexture.Width ||
                WorldGenerator.Height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, WorldGenerator.Width, WorldGenerator.Height);
            }

            Color[] colors = WorldGenerator.Humidity;
            WorldGeneratorTexture.SetData(colors);
        }
        else if (InputManager.Pressed(Keys.F11))
        {
            WorldGenerator = new WorldGenerator();

            // Unlike F9, F10 and F12, this handler can reseed with Shift and forces a 1024 by 1024
            // world size before generating.
            if (InputManager.Down(Keys.LeftShift))
            {
                GameState.Config.WorldSeed = Globals.Random.Next(0, 100000000);
            }

            GameState.Config.WorldSize = new Point(4096, 4096);
            GameState.Config.WorldSize = new Point(1024, 1024);
            WorldGenerator.GenerateBaseMaps(GameState.Config);

            if (WorldGeneratorTexture == null || WorldGenerator.Width != WorldGeneratorTexture.Width ||
                WorldGenerator.Height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, WorldGenerator.Width, WorldGenerator.Height);
            }

            Color[] colors = WorldGenerator.Colors;
            WorldGeneratorTexture.SetData(colors);
        }
        else if (InputManager.Pressed(Keys.F12))
        {
            WorldGenerator = new WorldGenerator();
            WorldGenerator.GenerateBaseMaps(GameState.Config);

            if (WorldGeneratorTexture == null || WorldGenerator.Width != WorldGeneratorTexture.Width ||
                WorldGenerator.Height != WorldGeneratorTexture.Height)
            {
                WorldGeneratorTexture?.Dispose();
                WorldGeneratorTexture = new Texture2D(Globals.GraphicsDevice, WorldGenerator.Width, WorldGenerator.Height);
            }

            Color[] colors = WorldGenerator.DifficultyColorMap;
            WorldGeneratorTexture.SetData(colors);
        }
    }

    /// <summary>
    /// ScaledBlueNoisePoints pairs each point with the scale it was generated at.
    /// </summary>
    private static List<Vector2> BlueNoisePoints = new List<Vector2>();
    /// <summary>
    /// Each entry is a point and its scale. Only the F8 handler adds entries, and only DrawTestUI
    /// reads them.
    /// </summary>
    private static List<(Vector2, float)> ScaledBlueNoisePoints = new List<(Vector2, float)>();

    /// <summary>
    /// Gates DrawTestUI. It is flipped by Ctrl+F1, set by F5 and cleared by F6 in
    /// GhostTownGenTesting, and set by F3 in ResourceGenTesting.
    /// </summary>
    public static bool DebugDrawToggle = false;
    /// <summary>
    /// Gates DrawTestGround. It is flipped by Ctrl+F2 and set by F6 in ResourceGenTesting.
    /// </summary>
    public static bool DebugDrawWorldToggle = false;

    /// <summary>
    /// Rolls one named drop table 100,000 times and records, for each item id, how many rolls
    /// included it. Amounts are ignored: a roll giving five of an item adds 1, not 5. The method
    /// returns at once if the table is not found.
    /// </summary>
    private static void TestDroptableRolling()
    {
        var t = ServerDropTablesDataBase.GetDropTableItemListOrNull("general:rare_items:1");
        if (t == null) return;

        var counts = new Dictionary<string, int>();
        for (var i = 0; i < 100_000; i++)
        {
            var items = LootServerManager.GenerateDroppedGoods(t.DropTable, 0f);
            foreach ((string itemId, int amount, string _) in items.ItemAmounts)
            {
                // TryGetValue reads the count in one lookup. An id seen for the first time starts
                // at 1.
                if (counts.TryGetValue(itemId, out int v))
                {
                    counts[itemId] = v + 1;
                }
                else
                {
                    counts[itemId] = 1;
                }
            }
        }
    }

    /// <summary>
    /// Replays a stored spell-cast message through the client receive path. The base64 text is
    /// turned into bytes and a leading string is read off. The rest is decompressed into a
    /// 1,048,576-byte (1024 × 1024) batch stream, deserialised as an OnSpellCastMessage and passed
    /// to the spell service's receive handler.
    /// </summary>
    public static void TestCrashingMessage()
    {
        string a =
            "FHNwZWxscy1vbi1zcGVsbC1jYXN0H4sIAAAAAAAAClRQvU4bQRD22ebsi7ENBuyOHJbSrg5BgSwgsi5gHbKFpUOIIkXW3sGsOO+edtfAFUhWqpRBUaJUafICaUOFlDfIA+QRwitk12eBUsz/N/PNzBAGVmOj7GNGKIEQxBWI7f8i1AMp8Qh6nEAkURhDFKFjNrM+lmpeLhnf50zBjSr2uaSKclbrccY7eAzoUGh9zcXlyx4dCi75uUJnDD/n0SkMFRdbzhsqtKeb62EiFYxRX9ArrAD5XECXDsrzdEjZKIKqodXeAVNUJQEpzaudCSVrx3p9YQ4xu54kMbTFSNrhBRZAdlOjp44HWKVnSdTHZh8FQqKASYWZSmlOsBiBmoHMDKcdx1HSnghsGxWQCtamRTVzS6oJ0/+Uz2jbRAEpzBIBcZ5gpfSJF5gyaacUnpV1c7GbO8j7Xr66YPvJ0cNh5oOWzPS1VygUncKfenPPe7FSLL36+OPv59vHu+BT3NqZfrm99xYr5YprOW7VtvLNJWvZrVVz5dpK9lu2uWqtbdatjNcwjT9/dde/X349ev97GnTfvd3/BwAA//8DAGFi1nkGAgAA";
        int byteLength = 554;
        string messageToBlame = "whatever";
        ushort packetLoss = 3;
        using (var binaryReaderStream = new BetterMemoryStream(Convert.FromBase64String(a)))
        {
            using (var batchStream = new BetterMemoryStream(1048576))
            {
                // leaveOpen is true, so disposing the reader does not close the source stream that
                // DecompressMessage reads after it.
                using (var reader = new BinaryReader(binaryReaderStream, Encoding.UTF8, true))
                {
                    // ReadString consumes a length-prefixed string and moves the stream position
                    // past it, so decompression starts at the bytes that follow.
                    reader.ReadString();

                    // The byte length, blame text and packet-loss value are passed through
                    // unchanged to DecompressMessage.
                    BetterMemoryStream decompressedBatchStream = RiptideClientManager.DecompressMessage(binaryReaderStream, batchStream, true, messageToBlame, packetLoss, byteLength);

                    var go0 = new CandideDeserializer(Globals.GraphicsDevice, Globals.ContentManager);
                    var go = go0.Deserialize<OnSpellCastMessage>(new CandideReflection(), decompressedBatchStream, false);
                    SpellService.OnReceive_OnSpellCast(go);
                }
            }
        }
    }
}
