/*
 * Builds the client's list of debris particle definitions by cutting sprite sheets into named
 * frame ranges. SetupDebrisParticles creates one list and calls AddParticlesFromSpriteSheet once
 * per sheet, or once per sheet and orientation. Each call appends one DebrisParticleData per
 * (name, from, to) tuple, so the list comes back in call order. All entries from a single call
 * share that call's sheet, offset and vertical flag. For vertical calls, the helper first raises
 * the offset's Z by half the sprite height.
 */
using ObteRa;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared;

namespace Calratec.Data;

public partial class ClientDataSetup
{


	/// <summary>
	/// Returns a fresh list on each call. Nothing checks that Ids are unique, so distinct names
	/// depend entirely on the tuples written below.
	/// </summary>
	private static List<DebrisParticleData> SetupDebrisParticles()
	{
		var particles = new List<DebrisParticleData>();

		// Base offsets shared by many calls. Vector3 is a value type, so the helper's Z adjustment
		// never changes these locals between calls.
		var horizontalOffset = new Vector3(0, 0, 0.5f);
		// Vertical entries start from this offset, and the helper adds half the sprite height to
		// Z. For the 16x16 rocks2 sheet, (0, 3, 0) becomes (0, 3, 8).
		var verticalOffset = new Vector3(0, 3, 0);

		// The tuples skip frames 40 to 59, so those frames of this sheet get no entry.
		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/variable_particles/exploded_tree1", 16, 16),
			horizontalOffset,
			false,
			("leaf_green", 0, 9),
			("leaf_dry1", 10, 19),
			("leaf_dry2", 20, 29),
			("leaf_dry3", 30, 39),
			("leaf_sulfur", 60, 69),
			("leaf_dry_brown1", 70, 79),
			("leaf_dry_brown2", 80, 89)
			);

		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/debris/exploded_tree2", 16, 16),
			horizontalOffset,
			false,
			("bark_fragments", 0, 19)
			);

		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/debris/exploded_tree3", 16, 16),
			horizontalOffset,
			false,
			("wood_splinters", 0, 9)
			);

		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/variable_particles/bark_parts_1", 16, 16),
			horizontalOffset,
			false,
			("bark", 0, 9),
			("bark_burnt", 10, 19)
			);

		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/variable_particles/twigs", 16, 16),
			horizontalOffset,
			false,
			("twigs", 0, 10),
			("twigs_burnt", 11, 21)
			);

		// The rock and marble sets each cover eight frames in a row. For example, stone_grey uses
		// 0 to 7 and stone_copper uses 8 to 15.
		AddParticlesFromSpriteSheet(particles,
			DorleZa.Shared.Content.SpriteSheet("media/particles/variable_particles/rocks2", 16, 16),
			verticalOffset,
			true,
			("stone_grey", 0, 7),
			("stone_copper", 8, 15),
			("stone_red", 16, 23),
			("stone_black", 24, 31),
			("stone_black_sharp", 32, 39),
			("marble_white", 40, 47),
			("marble_green", 48, 55),
			("marble_yellow", 56, 63),
			("stone_iron", 64, 71),
			("stone_gold", 72, 79),
			("stone_silver", 80, 87),
			("stone_tin", 88, 95),
			("stone_coal", 96, 103),
			("concrete", 104, 111),
			("stone_sharp", 112, 119)
			);


		// These leaf sheets pass a negative Z with vertical set. With 8x8 sprites the helper adds
		// 4, so the stored offset is (0, 0, 3).
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/leaves1", 8, 8),
			new Vector3(0, 0, -1),
			true,
			("falling_leaf_green", 8, 15),
			("falling_leaf_med_green", 16, 23),
			("falling_leaf_dark_green", 24, 31)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/leaves2", 8, 8),
			new Vector3(0, 0, -1),
			true,
			("leaf_dry_small1", 0, 7),
			("leaf_dry_small2", 8, 15)
			);

		// When from equals to, the entry names a single frame index.
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/leaves3", 8, 8),
			new Vector3(0, 0, -1),
			true,
			("falling_leaf_olive", 60, 60)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/wheat_particles", 8, 8),
			new Vector3(0, 0, -1),
			true,
			("wheat_particles", 0, 9)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/fern_leaves", 8, 8),
			horizontalOffset,
			false,
			("fern_leaves", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/aloe_leaves", 16, 16),
			horizontalOffset,
			false,
			("aloe_leaves", 0, 8)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/palm_leaves", 16, 16),
			horizontalOffset,
			false,
			("palm_leaves_dry", 0, 4),
			("palm_leaves", 5, 12)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/smallbrownplant_leaves", 16, 16),
			horizontalOffset,
			false,
			("smallbrownplant_leaves", 0, 7)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/spikyplant_leaves", 16, 16),
			horizontalOffset,
			false,
			("spikyplant_leaves", 0, 12)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/flower_petals", 8, 8),
			horizontalOffset,
			false,
			("petal_salmon", 0, 14),
			("petal_rose", 15, 29),
			("petal_orange", 30, 44),
			("petal_yellow", 45, 59),
			("petal_cyan", 60, 74),
			("petal_green", 75, 89),
			("petal_lavender", 90, 104),
			("petal_mauve", 105, 119),
			("petal_iris", 120, 134)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/bone_parts", 16, 16),
			horizontalOffset,
			false,
			("bone", 0, 11),
			("bone_ash", 12, 23)
			);

		// The gem sheet is 8x8, so its vertical offset ends up at (0, 3, 4) rather than the (0, 3,
		// 8) of 16x16 sheets.
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/gem_parts", 8, 8),
			verticalOffset,
			true,
			("gem_amethyst", 0, 7),
			("gem_sapphire", 8, 15),
			("gem_emerald", 16, 23),
			("gem_ruby", 24, 31),
			("gem_diamond", 32, 39)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/pottery_sherd", 8, 8),
			horizontalOffset,
			false,
			("sherd_brown", 0, 6),
			("sherd_grey", 7, 13),
			("sherd_bronze", 14, 20),
			("sherd_black", 21, 27)
			);

		// The box_parts sheet is loaded twice. The single corner frames every sixth index (0, 6,
		// 12, 18, 24) are registered as vertical here. The frames between them are registered as
		// horizontal in the next call.
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/box_parts", 16, 16),
			verticalOffset,
			true,
			("box_brown_corner", 0, 0),
			("box_yellow_corner", 6, 6),
			("box_grey_corner", 12, 12),
			("box_red_corner", 18, 18),
			("box_lightbrown_corner", 24, 24)
			);

		// These ranges fill the gaps left by the corner frames above. For example, box_brown takes
		// 1 to 5, between corners 0 and 6.
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/variable_particles/box_parts", 16, 16),
			horizontalOffset,
			false,
			("box_brown", 1, 5),
			("box_yellow", 7, 11),
			("box_grey", 13, 17),
			("box_red", 19, 23),
			("box_lightbrown", 25, 29)
			);


		// The sheet is kept in a local so that the horizontal call and the vertical helmet call
		// below use the same SpriteSheet object.
		var debrisMaster = Content.SpriteSheet("media/particles/variable_particles/debrismaster", 16, 16);

		// The tuples follow the sheet's layout rather than frame order. For example, the rod
		// frames (79, 91, 103, 115) sit just after each planks range.
		AddParticlesFromSpriteSheet(particles,
			debrisMaster,
			horizontalOffset,
			false,
			("sherd_furniture_grey", 0, 11),
			("sherd_furniture_brown", 12, 23),
			("sherd_furniture_white", 24, 35),
			("sherd_furniture_yellow", 36, 47),
			("sherd_furniture_clay", 48, 59),
			("sherd_furniture_orange", 60, 71),
			("planks_walnut", 72, 78),
			("planks_oak", 84, 90),
			("planks_pine", 96, 102),
			("planks_birch", 108, 114),
			("rod_walnut", 79, 79),
			("rod_oak", 91, 91),
			("rod_pine", 103, 103),
			("rod_birch", 115, 115),
			("marble_furniture_white", 80, 81),
			("marble_furniture_grey", 82, 83),
			("armor_leather", 92, 94),
			("weapon_handle", 95, 95),
			("weapon_sword_hilt", 103, 105),
			("weapon_trident", 106, 106),
			("weapon_sword", 107, 107),
			("weapon_metal", 116, 119),
			("flowerpot_rose", 120, 124),
			("flowerpot_magnolia", 125, 126),
			("flowerpot_daisy_flower", 127, 127),
			("flowerpot_leaf_dark", 128, 131),
			("leather_light", 132, 136),
			("leather_red", 137, 141),
			("leather_white", 144, 148),
			("leather_grey", 149, 153),
			("grain", 154, 155),
			("iron_wrought", 156, 159)
			);


		// Frames 142 and 143 lie between leather_red (137 to 141) and leather_white (144 to 148).
		// They are registered on their own so they get the vertical flag and the raised offset.
		AddParticlesFromSpriteSheet(particles,
			debrisMaster,
			verticalOffset,
			true,
			("helmet_iron", 142, 142),
			("helmet_copper", 143, 143)
);

		// The remaining sheets each give one name to frames 0 to 5, all registered as vertical.
		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/sprites/boss/phoenix/phoenix_poi_statue_parts", 16, 16),
			verticalOffset,
			true,
			("phoenix_lamp", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/ballista_parts", 16, 16),
			verticalOffset,
			true,
			("ballista_0", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/ballista_1_parts", 16, 16),
			verticalOffset,
			true,
			("ballista_1", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/ballista_2_parts", 16, 16),
			verticalOffset,
			true,
			("ballista_2", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/ballista_3_parts", 16, 16),
			verticalOffset,
			true,
			("ballista_3", 0, 5)
			);

		AddParticlesFromSpriteSheet(particles,
			Content.SpriteSheet("media/particles/debris/ballista_engineer_parts", 16, 16),
			verticalOffset,
			true,
			("ballista_engineer", 0, 5)
			);

		// The list holds every entry in the order the calls above appended them.
		return particles;
	}

	/// <summary>
	/// Appends entries to the caller's list and returns nothing. An empty mapping adds no entries.
	/// </summary>
	static void AddParticlesFromSpriteSheet(List<DebrisParticleData> particles,
	DorleZa.Shared.Graphics.SpriteSheet spriteSheet,
	Vector3 offset,
	bool vertical,
	params (string name, int from, int to)[] mapping)
	{
		// The offset is a copy of the caller's Vector3, so this change stays local to this call.
		// Repeated calls with the same base offset therefore don't add up.
		if (vertical)
		{
			// The adjustment is made once before the loop, so every entry from this call gets the
			// same raised Z. For an 8x8 sheet, Z rises by 4.
			offset.Z += spriteSheet.SpriteHeight / 2f;
		}
		foreach (var (id, from, to) in mapping)
		{
			// Every entry from this call points to the same spriteSheet instance. The entries
			// differ only in Id and frame range.
			particles.Add(new DebrisParticleData
			{
				SpriteSheet = spriteSheet,
				Id = id,
				Frames = new DebrisParticleFrames(from, to),
				Offset = offset,
				Vertical = vertical
			});
		}
	}
}
