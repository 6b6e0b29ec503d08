/*
 * Builds the table that gives each ground type its surface behaviour: map colour, footstep sound
 * event, flags, footstep print effect, an optional acceleration boost and aura id, and the ground
 * and road variant types it points to. The only method assembles every entry inline from literals
 * and palette colours and returns it as one list.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Builds the ground tile table from scratch on every call. Nothing is cached or shared, so
        /// each caller gets its own list and its own GroundTileData and FootstepVfxData objects.
        /// Changing an entry in one returned list never changes another caller's copy. The cost is
        /// that every call allocates the whole table again, so callers that look tiles up often
        /// should keep the result rather than call this repeatedly. The method takes no input and
        /// reads no state, so the same table comes back each time.
        /// </summary>
        public static List<GroundTileData> SetupGroundTileData()
        {
            // The list holds one entry per ground type, ending with None. Prints are drawn
            // everywhere they are set, always at alpha 0.35; DirtBased tiles tint them (0.2, 0,
            // 0.3), while the rest, Clay included, use black. Print life is 5 on sand, beach, ash,
            // farmland and clay, 0.5 on LavaFlow and 1 elsewhere. DesertPitEdge sets no flags or
            // prints at all. AccelerationBoost is positive on roads, from 0.15 up to 0.75 on
            // marble, and negative on AshPile (-0.33), Clay (-0.5) and LavaFlow (-0.7);
            // MarbleRoadOvergrown and TerracottaRoad set 0 explicitly.
            return new List<GroundTileData> {
				new GroundTileData() {
					// Grass is the pattern that most plant-covered types copy. It is DirtBased,
					// uses the grass footstep sound and the tinted print colour, points to
					// GrassVar2 as its ground variant and GrassRoad as its road variant.
					// DarkBrownGrass, LightBrownGrass, DryGrass, DryTallGrass, TallGrass and
					// SwampGrass repeat these values and differ only in Color. SwampGrass also
					// uses the water footstep sound. BurntGrass differs by using BasaltRoad as its
					// road variant. GhostTownGrass and GhostTownTallGrass keep the flag and print
					// settings but set no variant tiles. When a grass field in this table changes,
					// the matching copies usually need the same edit, because each entry holds its
					// own values instead of referring back to this one.
					Tile = WorldTile.GroundType.Grass,
					Color = ColorPaletteHelper.Green,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Sand,
					Color = ColorPaletteHelper.Yellow,
					FootstepSound = "event:/player/footsteps/footsteps_sand",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.SandRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Dirt,
					Color = ColorPaletteHelper.Brown,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.GrassRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Farmland,
					Color = ColorPaletteHelper.PurpleDark,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.GrassRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.FarmlandWet,
					Color = ColorPaletteHelper.PurpleDark,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.GrassRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Beach,
					Color = ColorPaletteHelper.OrangeLight,
					FootstepSound = "event:/player/footsteps/footsteps_sand",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.SandRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Stone,
					Color = ColorPaletteHelper.Gray22,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.AshPile,
					Color = ColorPaletteHelper.Gray76Blue,
					FootstepSound = "event:/player/footsteps/footsteps_sand",
					AccelerationBoost = -.33f,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.BasaltLow,
					VariableRoadTile = WorldTile.GroundType.BasaltRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DesertStone,
					Color = new Color(217, 176, 134),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					AccelerationBoost = .15f,
					VariableGroundTile = WorldTile.GroundType.DesertStone,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.LowerDesertStone,
					Color = new Color(217, 176, 134),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					AccelerationBoost = .15f,
					VariableGroundTile = WorldTile.GroundType.DesertStone,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DesertPitEdge,
					Color = new Color(214, 164, 98),
					FootstepSound = "event:/player/footsteps/footsteps_stone"
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DarkBrownGrass,
					Color = ColorPaletteHelper.Brown,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.LightBrownGrass,
					Color = ColorPaletteHelper.YellowBrown,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DryGrass,
					Color = ColorPaletteHelper.Yellow,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DryTallGrass,
					Color = ColorPaletteHelper.GreenWarm,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.TallGrass,
					Color = ColorPaletteHelper.DarkGrassGreen,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.SwampGrass,
					Color = ColorPaletteHelper.GreenLightBlue,
					FootstepSound = "event:/player/footsteps/footsteps_water",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.BurntGrass,
					Color = new Color(69, 76, 63),
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.BasaltRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.TallBasalt,
					Color = new Color(57, 72, 81),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.BasaltLow,
					VariableRoadTile = WorldTile.GroundType.BasaltRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.CooledLavaFlow,
					Color = new Color(68, 75, 81),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.BasaltLow,
					VariableRoadTile = WorldTile.GroundType.BasaltRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.LavaFlow,
					Color = new Color(201, 86, 44),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = -.7f,
					ApplyAuraId = "aura:general:fast_burning",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = .5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.BasaltLow,
					Color = new Color(57, 72, 81),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableRoadTile = WorldTile.GroundType.BasaltRoad,
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownStreetMain,
					Color = new Color(47, 72, 73),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownStreetSide,
					Color = new Color(75, 97, 93),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownRoomFramed,
					Color = new Color(100, 106, 106),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownRoomTileSquare,
					Color = new Color(103, 113, 113),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownRoomTileRound,
					Color = new Color(92, 101, 98),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownRoomTileSmallSquares,
					Color = new Color(92, 101, 98),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownGrass,
					Color = ColorPaletteHelper.Green,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.GhostTownTallGrass,
					Color = ColorPaletteHelper.DarkGrassGreen,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					Flags = GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.BasaltRoad,
					Color = new Color(57, 72, 81),
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					AccelerationBoost = .15f,
					Flags = GroundTileFlags.Road,
					VariableGroundTile = WorldTile.GroundType.BasaltLow
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.CobbleStoneRoad,
					Color = ColorPaletteHelper.Gray40,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .3f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.CobbleStoneRoadStraight,
					Color = ColorPaletteHelper.Gray40,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .3f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.MarbleRoad,
					Color = ColorPaletteHelper.White,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .75f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.MarbleRoadOvergrown,
					Color = ColorPaletteHelper.White,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = 0,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.MarbleBrickRoad,
					Color = ColorPaletteHelper.White,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .75f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.BrickOrangeRoad,
					Color = ColorPaletteHelper.Orange,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .45f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.DirtRoad,
					Color = ColorPaletteHelper.YellowBrown,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					AccelerationBoost = .15f,
					Flags = GroundTileFlags.Road | GroundTileFlags.DirtBased,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0.2f, 0, 0.3f, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.BrickRoad,
					Color = ColorPaletteHelper.Gray55,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .45f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.ConcreteRoad,
					Color = ColorPaletteHelper.Gray84,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .6f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.ConcreteRoadStraight,
					Color = ColorPaletteHelper.Gray84,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = .6f,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.TerracottaRoad,
					Color = ColorPaletteHelper.Orange,
					FootstepSound = "event:/player/footsteps/footsteps_stone",
					AccelerationBoost = 0,
					Flags = GroundTileFlags.Road,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.Clay,
					Color = ColorPaletteHelper.Orange,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					AccelerationBoost = -.5f,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.GrassVar2,
					VariableRoadTile = WorldTile.GroundType.GrassRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.ClayDesert,
					Color = ColorPaletteHelper.Orange,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					AccelerationBoost = -.5f,
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 5f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					},
					VariableGroundTile = WorldTile.GroundType.DesertStone,
					VariableRoadTile = WorldTile.GroundType.DesertStoneRoad
				},
				new GroundTileData() {
					Tile = WorldTile.GroundType.None,
					Color = ColorPaletteHelper.BlackBlue,
					FootstepSound = "event:/player/footsteps/footsteps_grass",
					FootstepVfx = new FootstepVfxData() {
						FootstepLifeLength = 1f,
						FootstepsColor = new Vector4(0f, 0, 0, 0.35f),
						DrawFootsteps = true
					}
				}
			};
        }
    }
}
