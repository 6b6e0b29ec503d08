/*
 * Registers UI icons by appending IconData entries to a list the caller supplies. Each entry maps
 * IconFlag combinations to a frame in a loaded sprite sheet. SetupUiIcons loads nine sheets, three
 * sizes each in plain, selected and outline styles, and gives every icon a full twelve-key grid
 * that uses one frame index across all nine sheets. SetupUiPartsIcons loads one equipment sheet
 * and gives each icon only a medium plain entry and a medium outline entry, taken from two
 * different frames of that sheet. Neither method checks the list for ids already present, so
 * calling one twice adds the same ids again.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Data.Icons;

public partial class ClientDataSetup
{
	/// <summary>
	/// Appends six icons to a list that must be non-null. The method only adds to it and never
	/// clears or reads it, so entries the caller already added stay ahead of these.
	/// </summary>
	public static void SetupUiIcons(List<IconData> Icons)
	{
		// The small sheets get the argument pair 18, 18, while the medium and large sets below get
		// 24, 24 and 32, 32. Each sheet variable is shared by every icon below, so
		// Content.SpriteSheet runs once per sheet for each method call rather than once per icon.
		SpriteSheet smallIconSpriteSheet = Content.SpriteSheet("media/interface/icons/ui/Iconset_16x16_01_standalone", 18, 18);
		// The selected sheet backs both the White and the Yellow keys of every icon, so those two
		// flags resolve to the same sheet and frame.
		SpriteSheet smallIconSpriteSheetSelected = Content.SpriteSheet("media/interface/icons/ui/Iconset_16x16_02_standalone_selected", 18, 18);
		// The outline sheet is used only by keys that include IconFlag.Outline.
		SpriteSheet smallIconSpriteSheetOutline = Content.SpriteSheet("media/interface/icons/ui/Iconset_16x16_05_standalone_outline", 18, 18);

		SpriteSheet mediumIconSpriteSheet = Content.SpriteSheet("media/interface/icons/ui/Iconset_24x24_01_standalone", 24, 24);
		SpriteSheet mediumIconSpriteSheetSelected = Content.SpriteSheet("media/interface/icons/ui/Iconset_24x24_02_standalone_selected", 24, 24);
		SpriteSheet mediumIconSpriteSheetOutline = Content.SpriteSheet("media/interface/icons/ui/Iconset_24x24_05_standalone_outline", 24, 24);

		SpriteSheet largeIconSpriteSheet = Content.SpriteSheet("media/interface/icons/ui/Iconset_32x32_01_standalone", 32, 32);
		SpriteSheet largeIconSpriteSheetSelected = Content.SpriteSheet("media/interface/icons/ui/Iconset_32x32_02_standalone_selected", 32, 32);
		SpriteSheet largeIconSpriteSheetOutline = Content.SpriteSheet("media/interface/icons/ui/Iconset_32x32_05_standalone_outline", 32, 32);

		// Key layout shared by all six icons: a key with no size flag is the small variant, and
		// Medium or Large picks the bigger sheets. Within each size, None, White/Yellow and
		// Outline choose the plain, selected or outline sheet, giving 3 sizes times 4 keys = 12
		// entries. Each icon passes one frame index, here 1, to all twelve, so the nine sheets
		// must keep the same cell order for the variants to match.
		Icons.Add(new IconData()
		{
			Id = "save",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 1),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 1),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 1),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 1),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 1),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 1),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 1),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 1),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 1),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 1),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 1),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 1),
			},
		});

		// Frame 13 in every sheet. Moving this icon to another cell means changing all twelve
		// indexes together.
		Icons.Add(new IconData()
		{
			Id = "refresh",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 13),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 13),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 13),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 13),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 13),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 13),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 13),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 13),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 13),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 13),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 13),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 13),
			},
		});

		// Frame 18. This id and the next differ only in frame (18 versus 16), so swapping the two
		// icons means swapping these numbers.
		Icons.Add(new IconData()
		{
			Id = "arrow:red:up",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 18),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 18),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 18),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 18),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 18),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 18),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 18),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 18),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 18),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 18),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 18),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 18),
			},
		});

		Icons.Add(new IconData()
		{
			Id = "arrow:green:up",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 16),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 16),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 16),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 16),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 16),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 16),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 16),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 16),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 16),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 16),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 16),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 16),
			},
		});

		// Frame 0, the first cell of each sheet.
		Icons.Add(new IconData()
		{
			Id = "ui:settings",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 0),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 0),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 0),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 0),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 0),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 0),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 0),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 0),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 0),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 0),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 0),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 0),
			},
		});

		// Frame 10, with the same twelve-key layout as the entries above.
		Icons.Add(new IconData()
		{
			Id = "ui:edit",
			Variations = new()
			{
				[IconFlag.None] = new Icon(smallIconSpriteSheet, 10),
				[IconFlag.White] = new Icon(smallIconSpriteSheetSelected, 10),
				[IconFlag.Yellow] = new Icon(smallIconSpriteSheetSelected, 10),
				[IconFlag.Outline] = new Icon(smallIconSpriteSheetOutline, 10),
				[IconFlag.Medium] = new Icon(mediumIconSpriteSheet, 10),
				[IconFlag.White | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 10),
				[IconFlag.Yellow | IconFlag.Medium] = new Icon(mediumIconSpriteSheetSelected, 10),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(mediumIconSpriteSheetOutline, 10),
				[IconFlag.Large] = new Icon(largeIconSpriteSheet, 10),
				[IconFlag.White | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 10),
				[IconFlag.Yellow | IconFlag.Large] = new Icon(largeIconSpriteSheetSelected, 10),
				[IconFlag.Large | IconFlag.Outline] = new Icon(largeIconSpriteSheetOutline, 10),
			},
		});
	}

	/// <summary>
	/// Appends equipment-slot and filter icons from one shared sheet. Only the Medium and
	/// Medium|Outline keys are filled, so these icons have no small, large, White or Yellow entry.
	/// In every entry the outline frame is the plain frame plus 11, for example sword 7 and 18, and
	/// trash 23 and 34.
	/// </summary>
	public static void SetupUiPartsIcons(List<IconData> icons)
	{
		// This sheet gets the pair 24, 24, the same as the medium UI sheets above, and every entry
		// below files it under the Medium flag.
		SpriteSheet itemIconsSpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/inventory_equipment_icons", 24, 24);
		// The target-typed new() creates an IconData, the list's element type. One sheet supplies
		// both frames here, whereas SetupUiIcons takes the outline style from a separate sheet.
		icons.Add(new()
		{
			Id = "ui:equipment_sword",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 7),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 18),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_shield",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 8),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 19),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_trinket",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 4),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 15),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_arrow",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 0),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 11),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_chest",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 2),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 13),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_legs",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 3),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 14),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_head",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 1),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 12),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_pickaxe",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 10),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 21),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_lumber_axe",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 9),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 20),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_light_source",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 6),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 17),
			},
		});
		icons.Add(new()
		{
			Id = "ui:equipment_back",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 5),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 16),
			},
		});
		// The filter icons use frames 22 and 33, past the equipment frames 0 through 21, and keep
		// the same gap of 11 between the plain frame and its outline.
		icons.Add(new()
		{
			Id = "ui:filter_pot",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 22),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 33),
			},
		});
		icons.Add(new()
		{
			Id = "ui:filter_trash",
			Variations = new()
			{
				[IconFlag.Medium] = new Icon(itemIconsSpriteSheet, 23),
				[IconFlag.Medium | IconFlag.Outline] = new Icon(itemIconsSpriteSheet, 34),
			},
		});
	}
}
