/*
 * Registers client-side icon entries by appending IconData records to a caller-supplied list, one
 * method per group: farming and food, fishing, and furniture. Each group method first builds sheet
 * metadata that groups several sprite sheets of the same artwork at different sizes, with or
 * without an outline. It then adds one entry per icon, pairing a string Id with variations that
 * IconSetupHelper builds from that metadata and a frame index. Farming uses a metadata type that
 * also carries a large sheet and the helper's large-variation builder; fishing and furniture use
 * the plain metadata type and builder. Entries are appended in call order and nothing here checks
 * for repeated ids, so the callers decide the final order and how repeats are handled.
 */
using System.Collections.Generic;
using Calratec.Text;
using Calratec.Particles;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using System.Transactions;

namespace Calratec.Data.Icons
{
    /// <summary>
    /// Used to create/setup any data that is only used on the client (e.g. icons & animations).
    /// 
    /// </summary>
    public partial class ClientDataSetup
    {
        /// <summary>
        /// Adds one icon per color, reading consecutive frames from a single sheet. The Id is the
        /// prefix joined directly to the color, and the frame is startIndex plus the color's
        /// position in the array. For example, prefix "dye_", colors {"red","blue"} and startIndex
        /// 10 give "dye_red" at frame 10 and "dye_blue" at frame 11. An empty array adds nothing,
        /// and a null array throws when its Length is read.
        /// </summary>
        public static void SetupIconRow(List<IconData> icons, IconSheetMetaData2 iconSheet, string[] colors, string prefix, int startIndex)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                // The frame is offset by the loop counter, so the colors must be in the same order
                // as their frames on the sheet.
                icons.Add(new IconData { Id = prefix + colors[i], Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, startIndex + i) });
            }
        }

        // farming/food
        public static void SetupFarmingIcons(List<IconData> icons)
        {
            // This metadata fills all five slots, including Large, which the
            // CreateIconLargeVariations calls below rely on. The 16x16 sheets are loaded with 18
            // by 18 cells, while the 24 and 32 sheets use cells matching their names.
            var iconSheet = new IconSheetMetaData2
            {
                Small = Content.SpriteSheet("media/interface/icons/farming/iconset_16x16_01_standalone", 18, 18),
                SmallWhiteOutline = Content.SpriteSheet("media/interface/icons/farming/iconset_16x16_02_standalone_selected", 18, 18),
                Medium = Content.SpriteSheet("media/interface/icons/farming/iconset_24x24_01_standalone", 24, 24),
                MediumWhiteOutline = Content.SpriteSheet("media/interface/icons/farming/iconset_24x24_02_standalone_selected", 24, 24),
                Large = Content.SpriteSheet("media/interface/icons/farming/iconset_32x32_01_standalone", 32, 32)
            };

            // The seed metadata points its plain and outline slots at the same textures, so a seed
            // icon has no separate outlined look. It sets no Large sheet, and its one entry below
            // is built with CreateIconVariations.
            var seedSheet = new IconSheetMetaData
            {
                Small = Content.SpriteSheet("media/sprites/flora/seeds", 18, 18),
                SmallWhiteOutline = Content.SpriteSheet("media/sprites/flora/seeds", 18, 18),
                Medium = Content.SpriteSheet("media/sprites/flora/seeds_24", 24, 24),
                MediumWhiteOutline = Content.SpriteSheet("media/sprites/flora/seeds_24", 24, 24)
            };

            // Each number is a frame index into the farming sheets, and one index selects the same
            // cell on every size of the set. The entries are not in frame order, so a new icon
            // needs its index checked against the sheet art, not against its neighbors.
            icons.Add(new IconData { Id = "trowel", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 1) });

            icons.Add(new IconData { Id = "candle", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 59) });
            icons.Add(new IconData { Id = "thread_spool", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 43) });
            icons.Add(new IconData { Id = "wheat", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 94) });
            icons.Add(new IconData { Id = "flour", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 86) });
            icons.Add(new IconData { Id = "barrel", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 85) });
            icons.Add(new IconData { Id = "beer_glass", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 82) });
            icons.Add(new IconData { Id = "wine", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 84) });
            icons.Add(new IconData { Id = "pitchfork", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 2) });
            icons.Add(new IconData { Id = "grape", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 74) });
            icons.Add(new IconData { Id = "cabbage", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 63) });
            icons.Add(new IconData { Id = "pear", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 68) });
            icons.Add(new IconData { Id = "berry_02", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 51) });
            icons.Add(new IconData { Id = "bee", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 55) });
            icons.Add(new IconData { Id = "honey_comb", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 56) });
            icons.Add(new IconData { Id = "honey", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 58) });
            icons.Add(new IconData { Id = "plant", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 90) });
            icons.Add(new IconData { Id = "hemp", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 92) });
            icons.Add(new IconData { Id = "drum", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 77) });
            icons.Add(new IconData { Id = "violin", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 78) });
            icons.Add(new IconData { Id = "magnifying_glass", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 15) });
            icons.Add(new IconData { Id = "cheese", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 97) });
            icons.Add(new IconData { Id = "egg", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 29) });
            icons.Add(new IconData { Id = "sausage", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 35) });
            icons.Add(new IconData { Id = "pie", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 49) });
            icons.Add(new IconData { Id = "onion", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 61) });
            icons.Add(new IconData { Id = "figurine", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 31) });
            icons.Add(new IconData { Id = "mouse", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 98) });

            // from seed sheet
            icons.Add(new IconData { Id = "ember_orchid_seed", Variations = IconSetupHelper.CreateIconVariations(seedSheet, 2) });
            // This is the only farming entry after the seed entry, so the farming icons are not
            // contiguous in the list. It reads frame 0 of the farming sheets, not the seed sheet.
            icons.Add(new IconData { Id = "saw", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 0) });
        }

        /// <summary>
        /// Appends the fishing icons. They are built from four sheets with no large size, using
        /// CreateIconVariations.
        /// </summary>
        public static void SetupFishingIcons(List<IconData> icons)
        {
            // This plain metadata type has no Large slot set, unlike the farming sheet, so these
            // entries go through CreateIconVariations.
            var iconSheet = new IconSheetMetaData
            {
                Small = Content.SpriteSheet("media/interface/icons/fishing/iconset_16x16_01_standalone", 18, 18),
                SmallWhiteOutline = Content.SpriteSheet("media/interface/icons/fishing/iconset_16x16_02_standalone_selected", 18, 18),
                Medium = Content.SpriteSheet("media/interface/icons/fishing/iconset_24x24_01_standalone", 24, 24),
                MediumWhiteOutline = Content.SpriteSheet("media/interface/icons/fishing/iconset_24x24_02_standalone_selected", 24, 24)
            };

            icons.Add(new IconData { Id = "lobster", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 89) });
            icons.Add(new IconData { Id = "fish_1", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 55) });
            icons.Add(new IconData { Id = "eel", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 75) });
            // The three trophy icons use consecutive frames 30 to 32 and differ only in the
            // suffix. They follow the same pattern SetupIconRow produces, but are added one by
            // one.
            icons.Add(new IconData { Id = "trophy_fish_copper", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 30) });
            icons.Add(new IconData { Id = "trophy_fish_silver", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 31) });
            icons.Add(new IconData { Id = "trophy_fish_gold", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 32) });
            icons.Add(new IconData { Id = "metal_box", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 36) });
            icons.Add(new IconData { Id = "fishing_reel", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 4) });
            icons.Add(new IconData { Id = "worm", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 34) });
            icons.Add(new IconData { Id = "larvae", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 33) });
        }

        /// <summary>
        /// Appends the furniture icons. Each Id has a "furniture:" namespace prefix, so lookups
        /// must use the full prefixed string.
        /// </summary>
        public static void SetupFurnitureIcons(List<IconData> icons)
        {
            // Only the small, small outline and medium sheets are assigned here. The medium
            // outline slot set in the other groups is not set for furniture.
            var iconSheet = new IconSheetMetaData
            {
                Small = Content.SpriteSheet("media/interface/icons/furniture1", 18, 18),
                SmallWhiteOutline = Content.SpriteSheet("media/interface/icons/furniture2", 18, 18),
                Medium = Content.SpriteSheet("media/interface/icons/furniture1-24x24-export", 24, 24)
            };

            // The frames run 9, 12, 15 to 19 and then 21, skipping 10, 11, 14 and 20. Any new
            // furniture entry must use the frame where its art actually sits on these sheets.
            icons.Add(new IconData { Id = "furniture:shelf", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 9) });
            icons.Add(new IconData { Id = "furniture:shrine", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 12) });
            icons.Add(new IconData { Id = "furniture:banner", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 15) });
            icons.Add(new IconData { Id = "furniture:sack", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 16) });
            icons.Add(new IconData { Id = "furniture:dog", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 17) });
            icons.Add(new IconData { Id = "furniture:crow", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 18) });
            icons.Add(new IconData { Id = "furniture:ferret", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 19) });
            icons.Add(new IconData { Id = "furniture:wood_bed", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 21) });
        }
    }
}
