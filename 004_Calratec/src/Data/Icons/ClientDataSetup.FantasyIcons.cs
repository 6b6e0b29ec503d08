/*
 * Builds the client's icon definitions from one fantasy icon set. It first loads six sprite sheets
 * into a single IconSheetMetaData2: plain and white-outlined versions at three sizes. It then
 * appends IconData entries to the caller's list, each pairing a string id with a map from IconFlag
 * to Icon. Most maps come from IconSetupHelper.CreateIconLargeVariations given the shared sheets
 * and a frame index. Others are written out by hand against the Small and Medium sheets, and
 * colour families are added in bulk through SetupIconRow with a prefix, a colour array and a base
 * index. This method only adds entries, in source order, and never reads or removes what the list
 * already holds.
 */
using System.Collections.Generic;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.Data.Icons;

public partial class ClientDataSetup
{
    /// <summary>
    /// Appends to icons without clearing it, so a second call adds every id again. With a null
    /// list, the six SpriteSheet loads in the initializer still run first, and the first icons.Add
    /// then throws NullReferenceException.
    /// </summary>
    public static void SetupFantasyIcons(List<IconData> icons)
    {
        // Built once and handed to every entry and row call below, so all icons index into these
        // same six loaded sheets. Every hand-built map reads the same index from a plain sheet and
        // its WhiteOutline partner, so each size's two sheets must keep their frames in the same
        // order for selected and unselected looks to match.
        IconSheetMetaData2 fantasy = new IconSheetMetaData2
        {
            Small = Content.SpriteSheet("media/interface/icons/fantasy/iconset_16x16_01_standalone", 18, 18),
            SmallWhiteOutline = Content.SpriteSheet("media/interface/icons/fantasy/iconset_16x16_02_standalone_selected",
                18, 18),
            Medium = Content.SpriteSheet("media/interface/icons/fantasy/iconset_24x24_01_standalone", 24, 24),
            MediumWhiteOutline =
                Content.SpriteSheet("media/interface/icons/fantasy/iconset_24x24_02_standalone_selected", 24, 24),
            Large = Content.SpriteSheet("media/interface/icons/fantasy/iconset_32x32_01_standalone", 32, 32),
            LargeWhiteOutline =
                Content.SpriteSheet("media/interface/icons/fantasy/iconset_32x32_02_standalone_selected", 32, 32),
        };

        // Each index is a neighbour plus or minus an offset, folded to one constant at compile
        // time: 89 + 1 becomes 90, and only 90 reaches CreateIconLargeVariations.
        icons.Add(new IconData
        {
            Id = "bread:white",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 89 + 1),
        });

        // 95 - 1 gives 94, four frames after white bread's 90. Neither sum is derived from the
        // other, so moving one entry never moves the other.
        icons.Add(new IconData
        {
            Id = "bread:black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 95 - 1),
        });

        // 374 + 1 passes 375; the bolt sits far from the crossbow frames that follow.
        icons.Add(new IconData
        {
            Id = "crossbow_bolt",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 374 + 1),
        });

        // Crossbow indices cluster in 244 to 251: iron 244, steel 245, silver 246, bronze 247,
        // plain 249 and copper 251. The bases 248 and 250 occur only inside the sums and are never
        // passed themselves.
        icons.Add(new IconData
        {
            Id = "crossbow",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 249),
        });

        icons.Add(new IconData
        {
            Id = "crossbow_copper",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 250 + 1),
        });

        icons.Add(new IconData
        {
            Id = "crossbow_bronze",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 248 - 1),
        });

        icons.Add(new IconData
        {
            Id = "crossbow_silver",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 245 + 1),
        });

        // Iron takes 244 and steel 244 + 1 = 245. The two are adjacent, so an off-by-one edit
        // silently swaps their images instead of failing.
        icons.Add(new IconData
        {
            Id = "crossbow_iron",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 244),
        });

        icons.Add(new IconData
        {
            Id = "crossbow_steel",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 244 + 1),
        });


        // The six bow ids pack into 225 to 231: green_yellow 225, red 226, green_blue 227,
        // purple_grey 228, blue_yellow 229 and black_purple 231. The "bow:" row call further down
        // is also given base 225, so both id sets point into this same run of frames.
        icons.Add(new IconData
        {
            Id = "bow_red",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225 + 1),
        });

        icons.Add(new IconData
        {
            Id = "bow_green_yellow",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225),
        });

        icons.Add(new IconData
        {
            Id = "bow_green_blue",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225 + 2),
        });

        icons.Add(new IconData
        {
            Id = "bow_purple_grey",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225 + 3),
        });

        icons.Add(new IconData
        {
            Id = "bow_blue_yellow",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225 + 4),
        });

        // 225 + 6 = 231 jumps over 230, which none of these bow ids uses.
        icons.Add(new IconData
        {
            Id = "bow_black_purple",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 225 + 6),
        });


        // 107 + 1 passes 108. The id ends in ":0", a numbered variant written in full rather than
        // produced by a row call.
        icons.Add(new IconData
        {
            Id = "pork:0",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 107 + 1),
        });

        icons.Add(new IconData
        {
            Id = "rock_crystal",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 292),
        });

        icons.Add(new IconData
        {
            Id = "copper_scrap",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 311),
        });

        // Passed as the bare literal 318, like the other unadjusted indices in this file.
        icons.Add(new IconData
        {
            Id = "spear:lava",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 318),
        });


        // 728 is given directly; the necklace row below starts one frame later at 729.
        icons.Add(new IconData
        {
            Id = "copper_pilum_head",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 728),
        });

        // 724 is passed again for gold_shaft at the end of the file. Both ids resolve to the same
        // frame number, and changing one literal does not change the other.
        icons.Add(new IconData
        {
            Id = "bronze_pilum_head",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 724),
        });

        // The iron rod takes 721 and the silver pilum head 722, one apart.
        icons.Add(new IconData
        {
            Id = "iron_rod",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 721),
        });

        icons.Add(new IconData
        {
            Id = "silver_pilum_head",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 722),
        });

        // 119 - 1 passes 118.
        icons.Add(new IconData
        {
            Id = "skin:0",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 119 - 1),
        });

        // 80 - 1 passes 79.
        icons.Add(new IconData
        {
            Id = "skullpotion_black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 80 - 1),
        });

        // Built by hand instead of through the helper. Each of the four flags is paired with the
        // plain or outlined Small or Medium sheet at 635 - 1 = 634. The Large flag therefore
        // resolves to the sheet loaded at 24 by 24, and neither 32 by 32 sheet is referenced.
        icons.Add(new IconData
        {
            Id = "spelltome",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 635 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 635 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 635 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 635 - 1) },
            }
        });

        // Same four-key shape as spelltome, at 631 - 1 = 630, four frames earlier. A collection
        // initializer calls Dictionary.Add, so listing one flag twice throws ArgumentException
        // when this line runs.
        icons.Add(new IconData
        {
            Id = "book:brown",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 631 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 631 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 631 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 631 - 1) },
            }
        });

        // Eight names, while the other three arrays hold nine each. Only the potion row call
        // receives this array.
        string[] potionColors = ["blue", "red", "purple", "orange", "yellow", "green", "gray", "black"];
        // Passed to the hood, tophat, gambeson, cloak, cape and cope rows. The helmet row itself
        // takes itemColors instead.
        string[] helmetColors = ["red", "blue", "purple", "gray", "black", "green", "pink", "brown", "yellow"];
        // Each name joins two colours with '+', and the array goes only to the shoes and boots
        // rows. No entry is plain "brown"; the hand-built ids "shoes:brown" and "boots:brown"
        // further down use that word alone.
        string[] shoesColors = ["black+yellow", "brown+gray", "brown+light_blue", "brown+dark_gray",
            "black+orange", "brown+blue", "brown+black", "brown+green", "black+red"];
        // The most-used palette: nine names shared by the weapon, jewellery, plate and shield
        // rows.
        string[] itemColors = ["yellow", "gray", "light_blue", "dark_gray", "orange", "blue", "black", "green", "red"];

        // Each row call receives the list, the shared sheets, a colour array, an id prefix ending
        // in a colon and a base index. The weapon bases 81, 171, 225 and 333 lie far apart from
        // one another.
        SetupIconRow(icons, fantasy, itemColors, "rapier:", 81);
        SetupIconRow(icons, fantasy, itemColors, "sledgehammer:", 171);
        // Same base 225 as the six hand-written bow ids above, so both naming schemes address one
        // stretch of frames.
        SetupIconRow(icons, fantasy, itemColors, "bow:", 225);
        SetupIconRow(icons, fantasy, itemColors, "bolt_wand:", 333);

        // Head and jewellery bases are 405, 441, 495, 513 and 549. The gaps between them are
        // multiples of 18 (36, 54, 18, 36).
        SetupIconRow(icons, fantasy, itemColors, "helmet:", 405);
        SetupIconRow(icons, fantasy, helmetColors, "hood:", 441);
        SetupIconRow(icons, fantasy, helmetColors, "tophat:", 495);
        SetupIconRow(icons, fantasy, itemColors, "tiara:", 513);
        SetupIconRow(icons, fantasy, itemColors, "ring:", 549);

        // From 567 the bases step by exactly 18: 567, 585, 603, 621, 639 and 657. A new row placed
        // between them must use a base outside that sequence.
        SetupIconRow(icons, fantasy, itemColors, "chestplate:", 567);
        SetupIconRow(icons, fantasy, helmetColors, "gambeson:", 585);
        SetupIconRow(icons, fantasy, itemColors, "plate_armor:", 603);
        SetupIconRow(icons, fantasy, helmetColors, "cloak:", 621);
        SetupIconRow(icons, fantasy, helmetColors, "cape:", 639);
        SetupIconRow(icons, fantasy, helmetColors, "cope:", 657);

        // 693 follows 657 by 36, so 675 is not used as a base; 711 and the necklace's 729 continue
        // the step of 18.
        SetupIconRow(icons, fantasy, itemColors, "belt:", 693);
        SetupIconRow(icons, fantasy, itemColors, "plate_belt:", 711);

        SetupIconRow(icons, fantasy, itemColors, "necklace:", 729);

        // Shield bases 801 and 837 are 36 apart.
        SetupIconRow(icons, fantasy, itemColors, "round_shield:", 801);
        SetupIconRow(icons, fantasy, itemColors, "square_shield:", 837);

        // Footwear bases step by 18: 855, 873 and 891. The hand-built "shoes:brown" and
        // "boots:brown" entries later repeat 855 and 873 as literals.
        SetupIconRow(icons, fantasy, shoesColors, "shoes:", 855);
        SetupIconRow(icons, fantasy, shoesColors, "boots:", 873);
        SetupIconRow(icons, fantasy, itemColors, "plate_boots:", 891);

        // The lowest base in the file, 36. It is the only prefix with two colon-separated parts
        // before the colour.
        SetupIconRow(icons, fantasy, potionColors, "potion:round_large:", 36);

        // 749 - 1 passes 748.
        icons.Add(new IconData
        {
            Id = "wrist:1",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 749 - 1),
        });

        // 772 + 0 adds nothing, so 772 is passed. Black takes 773 and black_gold 772 - 3 = 769.
        icons.Add(new IconData
        {
            Id = "gloves:brown_green",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 772 + 0),
        });

        icons.Add(new IconData
        {
            Id = "gloves:black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 772 + 1),
        });

        icons.Add(new IconData
        {
            Id = "gloves:black_gold",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 772 - 3),
        });


        // Scroll indices are red 652, green 649, purple 650, blue 651, black 653, white 654,
        // orange 655 and brown 656. Each sum adds 1 to a different base, so 649 to 656 is covered
        // exactly once.
        icons.Add(new IconData
        {
            Id = "scroll:red",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 651 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:green",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 648 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:purple",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 649 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:blue",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 650 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 652 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:white",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 653 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:orange",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 654 + 1),
        });

        icons.Add(new IconData
        {
            Id = "scroll:brown",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 655 + 1),
        });


        // 829 is passed directly.
        icons.Add(new IconData
        {
            Id = "shovel_iron",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 829),
        });

        // Hand-built with the four flags at 811, using only the Small and Medium sheets and their
        // outlined partners.
        icons.Add(new IconData
        {
            Id = "pickaxe",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 811) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 811) },
                { IconFlag.Large, new Icon(fantasy.Medium, 811) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 811) },
            }
        });

        // Tunic takes 587, and velites_armor later passes 587 - 1 = 586, the frame just before it.
        icons.Add(new IconData
        {
            Id = "tunic",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 587) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 587) },
                { IconFlag.Large, new Icon(fantasy.Medium, 587) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 587) },
            }
        });

        // 589, two frames after tunic's 587.
        icons.Add(new IconData
        {
            Id = "leather_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 589) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 589) },
                { IconFlag.Large, new Icon(fantasy.Medium, 589) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 589) },
            }
        });

        // 863 - 1 = 862 is used for all four flags.
        icons.Add(new IconData
        {
            Id = "leather_leg_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 863 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 863 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 863 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 863 - 1) },
            }
        });

        // This one goes through the helper while its leather siblings are hand-built, so the two
        // styles can differ in which sheets back each flag.
        icons.Add(new IconData
        {
            Id = "leather_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 448),
        });

        // Hand-built at 571. bearserker_armor passes the same 571 to the helper, so the two ids
        // share a frame number but are built by different paths.
        icons.Add(new IconData
        {
            Id = "thick_leather_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 571) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 571) },
                { IconFlag.Large, new Icon(fantasy.Medium, 571) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 571) },
            }
        });

        // 881 - 1 = 880 for every flag.
        icons.Add(new IconData
        {
            Id = "thick_leather_leg_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 881 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 881 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 881 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 881 - 1) },
            }
        });

        // 446 - 1 passes 445.
        icons.Add(new IconData
        {
            Id = "thick_leather_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 446 - 1),
        });


        // 575 + 0 passes 575. The copper head and leg pieces pass 431 and 899, the same numbers
        // the hand-built centurion_head and centurion_boots use.
        icons.Add(new IconData
        {
            Id = "copper_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 575 + 0),
        });

        icons.Add(new IconData
        {
            Id = "copper_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 431),
        });

        icons.Add(new IconData
        {
            Id = "copper_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 899),
        });


        // 607 + 0 passes 607, which tectonic_chest_armor also passes.
        icons.Add(new IconData
        {
            Id = "bronze_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 607 + 0),
        });

        // The id is spelled "armour", as is silver_head_armour, while the other ids use "armor".
        // Lookups must match the exact string. The index is 428 - 1 = 427.
        icons.Add(new IconData
        {
            Id = "bronze_head_armour",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 428 - 1),
        });

        // 896 - 1 = 895, one frame before guardian_leg_armor's 896.
        icons.Add(new IconData
        {
            Id = "bronze_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 896 - 1),
        });


        // Silver passes 605 for the chest, 425 for the head and 894 - 1 = 893 for the legs.
        icons.Add(new IconData
        {
            Id = "silver_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 605),
        });

        icons.Add(new IconData
        {
            Id = "silver_head_armour",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 425),
        });

        icons.Add(new IconData
        {
            Id = "silver_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 894 - 1),
        });

        // This and the next two iron entries use the hand-built four-key map, so they are tied to
        // the Small and Medium sheets and their outlined partners.
        icons.Add(new IconData
        {
            Id = "iron_armor", //568
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 568) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 568) },
                { IconFlag.Large, new Icon(fantasy.Medium, 568) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 568) },
            }
        });

        // 424 is one below silver_head_armour's 425.
        icons.Add(new IconData
        {
            Id = "iron_head",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 424) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 424) },
                { IconFlag.Large, new Icon(fantasy.Medium, 424) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 424) },
            }
        });

        // 892 equals velites_leg_armor's 893 - 1, so the two ids name the same frame through
        // different construction paths.
        icons.Add(new IconData
        {
            Id = "iron_boots",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 892) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 892) },
                { IconFlag.Large, new Icon(fantasy.Medium, 892) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 892) },
            }
        });


        // 444 is passed here and again for bear_head_armor and lion_head_armor, so all three ids
        // share one frame number.
        icons.Add(new IconData
        {
            Id = "wolf_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 444),
        });

        icons.Add(new IconData
        {
            Id = "velites_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 587 - 1),
        });

        // 893 - 1 = 892, the same frame the hand-built iron_boots uses.
        icons.Add(new IconData
        {
            Id = "velites_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 893 - 1),
        });

        icons.Add(new IconData
        {
            Id = "bear_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 444),
        });

        icons.Add(new IconData
        {
            Id = "bearserker_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 571),
        });

        // 875 - 1 = 874, the same number that "boots:brown" reaches as 873 + 1.
        icons.Add(new IconData
        {
            Id = "bearserker_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 875 - 1),
        });

        // 784 - 0 subtracts nothing, and the cloak's 664 - 0 does the same; each literal passes
        // unchanged.
        icons.Add(new IconData
        {
            Id = "bearserker_caestus",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 784 - 0),
        });

        icons.Add(new IconData
        {
            Id = "bearserker_cloak",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 664 - 0),
        });

        icons.Add(new IconData
        {
            Id = "lion_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 444),
        });

        // Hammer indices are flint 744, copper 746, bronze 742, silver 741 and iron 739, all given
        // as bare literals.
        icons.Add(new IconData
        {
            Id = "flint_hammer",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 744),
        });


        icons.Add(new IconData
        {
            Id = "copper_hammer",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 746),
        });

        icons.Add(new IconData
        {
            Id = "bronze_hammer",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 742),
        });

        icons.Add(new IconData
        {
            Id = "silver_hammer",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 741),
        });

        icons.Add(new IconData
        {
            Id = "iron_hammer",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 739),
        });

        // 106 - 1 passes 105.
        icons.Add(new IconData
        {
            Id = "flint_dagger",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 106 - 1),
        });

        // Hand-built at 803 - 1 = 802. The metal shields that follow pass 809, 821, 822 and 840 to
        // the helper.
        icons.Add(new IconData
        {
            Id = "wooden_shield",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 803 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 803 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 803 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 803 - 1) },
            }
        });

        icons.Add(new IconData
        {
            Id = "copper_shield",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 810 - 1),
        });

        // Bronze takes 823 - 2 = 821 and silver 823 - 1 = 822. Both offsets are counted from the
        // same base 823.
        icons.Add(new IconData
        {
            Id = "bronze_shield",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 823 - 2),
        });

        icons.Add(new IconData
        {
            Id = "silver_shield",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 823 - 1),
        });

        icons.Add(new IconData
        {
            Id = "iron_shield",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 840),
        });

        // 873 + 1 = 874 repeats the "boots:" row base as a literal. If that row's base changes,
        // this sum does not follow it.
        icons.Add(new IconData
        {
            Id = "boots:brown",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 873 + 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 873 + 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 873 + 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 873 + 1) },
            }
        });

        // 855 + 1 = 856 likewise repeats the "shoes:" row base as a literal rather than reading it
        // from the row call.
        icons.Add(new IconData
        {
            Id = "shoes:brown",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 855 + 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 855 + 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 855 + 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 855 + 1) },
            }
        });

        // 27, one of the lowest indices in the file, hand-built across the four flags.
        icons.Add(new IconData
        {
            Id = "yellow_sword",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 27) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 27) },
                { IconFlag.Large, new Icon(fantasy.Medium, 27) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 27) },
            }
        });

        // 68 for every flag, plain and outlined.
        icons.Add(new IconData
        {
            Id = "guardians_talon",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 68) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 68) },
                { IconFlag.Large, new Icon(fantasy.Medium, 68) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 68) },
            }
        });

        // 443 - 1 = 442. The chest piece passes 591 - 1 = 590 to the helper and the legs use 896
        // by hand, so the guardian set mixes both construction styles.
        icons.Add(new IconData
        {
            Id = "guardian_head_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 443 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 443 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 443 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 443 - 1) },
            }
        });

        icons.Add(new IconData
        {
            Id = "guardian_chest_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 591 - 1),
        });

        // 896 sits just after bronze_leg_armor's 895.
        icons.Add(new IconData
        {
            Id = "guardian_leg_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 896) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 896) },
                { IconFlag.Large, new Icon(fantasy.Medium, 896) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 896) },
            }
        });

        // 403 is passed directly; star_black follows with 421 - 1 = 420.
        icons.Add(new IconData
        {
            Id = "glass_bead",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 403),
        });

        icons.Add(new IconData
        {
            Id = "star_black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 421 - 1),
        });

        // The tectonic set passes 409, 607 and 861. The chest's 607 is the same frame as
        // bronze_armor.
        icons.Add(new IconData
        {
            Id = "tectonic_head_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 409),
        });

        icons.Add(new IconData
        {
            Id = "tectonic_chest_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 607),
        });

        icons.Add(new IconData
        {
            Id = "tectonic_leg_armor",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 861),
        });


        // 431 is also copper_head_armor's index, but here the map is hand-built.
        icons.Add(new IconData
        {
            Id = "centurion_head",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 431) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 431) },
                { IconFlag.Large, new Icon(fantasy.Medium, 431) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 431) },
            }
        });

        // 611 for all four flags. The extra whitespace after the closing brace has no effect.
        icons.Add(new IconData
        {
            Id = "centurion_armor",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 611) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 611) },
                { IconFlag.Large, new Icon(fantasy.Medium, 611) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 611) },
            }
        });    
        
        // 899 matches copper_leg_armor, which reaches the same frame through the helper.
        icons.Add(new IconData
        {
            Id = "centurion_boots",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 899) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 899) },
                { IconFlag.Large, new Icon(fantasy.Medium, 899) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 899) },
            }
        });

        // 411, two frames after tectonic_head_armor's 409.
        icons.Add(new IconData
        {
            Id = "gladiator_head",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 411) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 411) },
                { IconFlag.Large, new Icon(fantasy.Medium, 411) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 411) },
            }
        });

        // The id uses a colon variant, "brown_gray", written by hand rather than produced by a row
        // call.
        icons.Add(new IconData
        {
            Id = "wizardhat:brown_gray",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 462) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 462) },
                { IconFlag.Large, new Icon(fantasy.Medium, 462) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 462) },
            }
        });

        // 379 for every flag.
        icons.Add(new IconData
        {
            Id = "efficiency",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 379) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 379) },
                { IconFlag.Large, new Icon(fantasy.Medium, 379) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 379) },
            }
        });


        // Wooden log takes 252, and petrified_wood later passes 253 + 0 = 253.
        icons.Add(new IconData
        {
            Id = "wooden_log",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 252) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 252) },
                { IconFlag.Large, new Icon(fantasy.Medium, 252) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 252) },
            }
        });

        // Leather takes 221. The pelts pass 217, 222 and 218, and cured_hide uses 216, so these
        // hide-related ids fill 216 to 222 except 219 and 220.
        icons.Add(new IconData
        {
            Id = "leather",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 221) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 221) },
                { IconFlag.Large, new Icon(fantasy.Medium, 221) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 221) },
            }
        });

        icons.Add(new IconData
        {
            Id = "pelt_white",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 217),
        });

        // 222 - 0 and the black pelt's 218 + 0 carry zero offsets, so the literal is passed
        // unchanged.
        icons.Add(new IconData
        {
            Id = "pelt_gray",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 222 - 0),
        });

        icons.Add(new IconData
        {
            Id = "pelt_black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 218 + 0),
        });

        icons.Add(new IconData
        {
            Id = "cured_hide",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 216) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 216) },
                { IconFlag.Large, new Icon(fantasy.Medium, 216) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 216) },
            }
        });

        // The fourth key is the bitwise OR of OutlineSelected and Large rather than the named
        // LargeSelected. A Dictionary keyed on the enum matches only the exact combined value, so
        // a lookup must produce that same value to find this entry.
        icons.Add(new IconData
        {
            Id = "gold_leaf",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 326) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 326) },
                { IconFlag.Large, new Icon(fantasy.Medium, 326) },
                { IconFlag.OutlineSelected | IconFlag.Large,
                    new Icon(fantasy.MediumWhiteOutline, 326) },
            }
        });

        // 325, one frame before gold_leaf's 326.
        icons.Add(new IconData
        {
            Id = "cinder_leaf",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 325),
        });

        // 615 - 1 = 614 for all four flags.
        icons.Add(new IconData
        {
            Id = "dice",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 615 - 1) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 615 - 1) },
                { IconFlag.Large, new Icon(fantasy.Medium, 615 - 1) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 615 - 1) },
            }
        });

        // 600 - 0 passes 600. The bags pass 601 + 1 = 602, 596, 598 and 594, all within 594 to
        // 602.
        icons.Add(new IconData
        {
            Id = "backpack",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 600 - 0),
        });

        icons.Add(new IconData
        {
            Id = "bag_copper",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 601 + 1),
        });

        icons.Add(new IconData
        {
            Id = "bag_silver",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 596 - 0),
        });

        icons.Add(new IconData
        {
            Id = "bag_gold",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 598 - 0),
        });

        icons.Add(new IconData
        {
            Id = "bag_rmi",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 594 - 0),
        });


        // Plain "money" takes 368, while "money:1" to "money:3" take 363, 364 and 365. The
        // numbered suffixes do not follow the frame order of the unnumbered id.
        icons.Add(new IconData
        {
            Id = "money",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 368) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 368) },
                { IconFlag.Large, new Icon(fantasy.Medium, 368) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 368) },
            }
        });

        icons.Add(new IconData
        {
            Id = "money:1",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 363) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 363) },
                { IconFlag.Large, new Icon(fantasy.Medium, 363) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 363) },
            }
        });

        icons.Add(new IconData
        {
            Id = "money:2",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 364) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 364) },
                { IconFlag.Large, new Icon(fantasy.Medium, 364) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 364) },
            }
        });

        icons.Add(new IconData
        {
            Id = "money:3",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 365) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 365) },
                { IconFlag.Large, new Icon(fantasy.Medium, 365) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 365) },
            }
        });


        // The gem ids are hand-built at 453, 475, 486, 508 and 527, using only the Small and
        // Medium sheets and their outlined partners.
        icons.Add(new IconData
        {
            Id = "ruby",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 453) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 453) },
                { IconFlag.Large, new Icon(fantasy.Medium, 453) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 453) },
            }
        });

        icons.Add(new IconData
        {
            Id = "diamond",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 475) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 475) },
                { IconFlag.Large, new Icon(fantasy.Medium, 475) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 475) },
            }
        });

        icons.Add(new IconData
        {
            Id = "sapphire",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 486) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 486) },
                { IconFlag.Large, new Icon(fantasy.Medium, 486) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 486) },
            }
        });

        icons.Add(new IconData
        {
            Id = "emerald",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 508) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 508) },
                { IconFlag.Large, new Icon(fantasy.Medium, 508) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 508) },
            }
        });

        icons.Add(new IconData
        {
            Id = "amethyst",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 527) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 527) },
                { IconFlag.Large, new Icon(fantasy.Medium, 527) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 527) },
            }
        });

        // 506 - 1 passes 505, through the helper unlike the neighbouring gems.
        icons.Add(new IconData
        {
            Id = "desert_glass",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 506 - 1),
        });

        // 237, hand-built. The tents that follow pass 238, 241 and 234 to the helper.
        icons.Add(new IconData
        {
            Id = "furniture:leather_bed",
            Variations = new Dictionary<IconFlag, Icon>
            {
                { IconFlag.None, new Icon(fantasy.Small, 237) },
                { IconFlag.OutlineSelected, new Icon(fantasy.SmallWhiteOutline, 237) },
                { IconFlag.Large, new Icon(fantasy.Medium, 237) },
                { IconFlag.LargeSelected, new Icon(fantasy.MediumWhiteOutline, 237) },
            }
        });

        icons.Add(new IconData
        {
            Id = "tent_red",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 238),
        });

        icons.Add(new IconData
        {
            Id = "tent_purple",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 241),
        });

        icons.Add(new IconData
        {
            Id = "tent_white",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 234),
        });

        // 253 + 0 passes 253, next to wooden_log's 252.
        icons.Add(new IconData
        {
            Id = "petrified_wood",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 253 + 0),
        });

        icons.Add(new IconData
        {
            Id = "cheese_crumbs",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 271 + 0),
        });

        // 12 + 0 passes 12, the lowest single index in the file.
        icons.Add(new IconData
        {
            Id = "silver_lantern",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 12 + 0),
        });

        // Grappling hooks take 687 - 1 = 686, 689 - 1 = 688, 692 - 1 = 691 and 693 - 1 = 692. Each
        // sum is computed from its own base.
        icons.Add(new IconData
        {
            Id = "grappling_hook:blue",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 687 - 1),
        });

        icons.Add(new IconData
        {
            Id = "grappling_hook:bronze",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 689 - 1),
        });

        icons.Add(new IconData
        {
            Id = "grappling_hook:green",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 692 - 1),
        });

        // 693 - 1 = 692. The 693 here is a plain literal and has no link to the "belt:" row base
        // of the same value.
        icons.Add(new IconData
        {
            Id = "grappling_hook:red",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 693 - 1),
        });

        // Mushrooms take 344 and 348, four apart.
        icons.Add(new IconData
        {
            Id = "mushroom:black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 344),
        });

        icons.Add(new IconData
        {
            Id = "mushroom_boletus",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 348),
        });

        // Bomb indices are 666, 670, 672 and 673, all given directly.
        icons.Add(new IconData
        {
            Id = "bomb_black",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 666),
        });

        icons.Add(new IconData
        {
            Id = "bomb_blue",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 670),
        });

        icons.Add(new IconData
        {
            Id = "bomb_orange",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 672),
        });

        icons.Add(new IconData
        {
            Id = "bomb_green",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 673),
        });


        // 144 is passed directly.
        icons.Add(new IconData
        {
            Id = "apple:red",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 144),
        });

        // 724 is the same index passed for bronze_pilum_head, so both ids show one frame number,
        // and this is the last entry the method appends.
        icons.Add(new IconData
        {
            Id = "gold_shaft",
            Variations = IconSetupHelper.CreateIconLargeVariations(fantasy, 724),
        });

    }
}
