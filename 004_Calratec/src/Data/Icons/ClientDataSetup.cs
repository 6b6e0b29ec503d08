/*
 * Fills caller-supplied lists with icon definitions, each pairing a string Id with the variations
 * that IconSetupHelper builds from a sprite-sheet set and a frame index. Each of the three methods
 * first describes its sheets in a metadata object, loading them through Content.SpriteSheet with a
 * path and a cell width and height. It then appends one IconData per Id, handing that same
 * metadata object and a numeric frame to the helper. The alchemy set uses IconSheetMetaData with
 * plain and outlined sheets at two sizes, read through CreateIconVariations, while biomes and
 * buildings use IconSheetMetaData2 with size-keyed sheets, read through CreateIconLargeVariations.
 * Nothing is cleared or checked for duplicates, so the list ends up holding whatever it already
 * held plus the entries added here, in source order.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.Data.Icons;


namespace Calratec.Data.Icons;


public partial class ClientDataSetup
{
    /// <summary>
    /// Appends the alchemy icon set to the given list. The list must already exist, because Add is
    /// called on it directly. It is never cleared and no existing Id is looked up first, so calling
    /// this twice on the same list leaves each alchemy Id in it twice. The 44 entries are added in
    /// the order they are written, from scales down to potion:bubbling:blue.
    /// </summary>
    public static void SetupAlchemyIcons(List<IconData> icons)
    {
        // Four sheets are loaded: plain and selected-outline versions at a small and a medium
        // size. The small pair is cut into 18 by 18 pixel cells and the medium pair into 24 by 24
        // cells. Every entry below passes this one object together with a single frame index, so
        // one number picks the icon in all four sheets, in whatever way the helper reads them.
        var iconSheet = new IconSheetMetaData
        {
            Small = Content.SpriteSheet("media/interface/icons/alchemy/iconset_16x16_01_standalone", 18, 18),
            SmallWhiteOutline = Content.SpriteSheet("media/interface/icons/alchemy/iconset_16x16_02_standalone_selected", 18, 18),
            Medium = Content.SpriteSheet("media/interface/icons/alchemy/iconset_24x24_01_standalone", 24, 24),
            MediumWhiteOutline = Content.SpriteSheet("media/interface/icons/alchemy/iconset_24x24_02_standalone_selected", 24, 24),
        };

        // Each line follows the same pattern: a literal Id string, and a Variations value built
        // from the shared sheet object and one frame number. For example, scales takes frame 4, so
        // whatever the helper cuts at frame 4 becomes every size and outline form of that Id.
        icons.Add(new IconData { Id = "scales", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 4) });
        icons.Add(new IconData { Id = "roots", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 14) });
        icons.Add(new IconData { Id = "mushroom_poison", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 19) });
        // Frame 73 is also used by research_paper further down. The two Ids therefore resolve to
        // the same artwork, and redrawing that cell changes both of them.
        icons.Add(new IconData { Id = "quest_log", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 73) });
        // Frame 78 is shared with the recipe entry below, so ordinance and recipe show the same
        // picture in every variation.
        icons.Add(new IconData { Id = "ordinance", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 78) });
        // The list is built in source order, not frame order. Here frame 240 comes right after 78,
        // and frame 33 follows it. A caller can't infer an entry's frame from its position in the
        // list, or the reverse.
        icons.Add(new IconData { Id = "empty_pot", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 240) });
        icons.Add(new IconData { Id = "sludge", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 33) });
        icons.Add(new IconData { Id = "schematic", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 75) });
        icons.Add(new IconData { Id = "plan", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 74) });
        icons.Add(new IconData { Id = "recipe", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 78) });
        icons.Add(new IconData { Id = "research_paper", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 73) });
        // Frames go well past 200 in this set, such as 267 here. The alchemy sheets must therefore
        // hold at least that many cells, laid out in whatever grid the helper expects for the
        // stated cell sizes.
        icons.Add(new IconData { Id = "green_jar", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 267) });
        icons.Add(new IconData { Id = "olive_paste", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 60) });
        icons.Add(new IconData { Id = "cauldron", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 3) });
        icons.Add(new IconData { Id = "white_vial", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 88) });
        icons.Add(new IconData { Id = "chitin", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 24) });
        icons.Add(new IconData { Id = "firescale", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 25) });
        icons.Add(new IconData { Id = "cursed_bones", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 63) });
        icons.Add(new IconData { Id = "red_stone", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 69) });
        // Ids made of colon-joined parts, such as potion:vial:purple, are stored as single literal
        // strings. No code here splits them apart, so anything that looks an icon up has to supply
        // the whole string.
        icons.Add(new IconData { Id = "potion:vial:purple", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 84) });
        icons.Add(new IconData { Id = "potion:vial:orange", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 85) });
        // The three skull potions take every second frame, 153, 155 and 157. The odd frames
        // between them have no Id assigned in this method.
        icons.Add(new IconData { Id = "potion:skull:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 153) });
        icons.Add(new IconData { Id = "potion:skull:orange", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 155) });
        icons.Add(new IconData { Id = "potion:skull:green", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 157) });
        // The two cone potions are written red-then-blue, but their frames run the other way: red
        // is 93 and blue is 92. Colour in an Id therefore gives no hint of a frame's order.
        icons.Add(new IconData { Id = "potion:cone:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 93) });
        icons.Add(new IconData { Id = "potion:cone:blue", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 92) });
        icons.Add(new IconData { Id = "potion:round_small:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 113) });
        icons.Add(new IconData { Id = "potion:round_big:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 123) });
        icons.Add(new IconData { Id = "potion:square:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 133) });
        icons.Add(new IconData { Id = "potion:gold:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 193) });
        icons.Add(new IconData { Id = "potion:square:blue", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 132) });
        icons.Add(new IconData { Id = "potion:moon:purple", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 164) });
        icons.Add(new IconData { Id = "potion:perfume_flask:purple", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 204) });
        icons.Add(new IconData { Id = "eye:red", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 36) });
        // The two gold_canteen variants sit two frames apart, 210 for empty and 212 for blue.
        // Frame 211 between them is not registered here.
        icons.Add(new IconData { Id = "gold_canteen:empty", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 210) });
        icons.Add(new IconData { Id = "gold_canteen:blue", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 212) });
        icons.Add(new IconData { Id = "horn_ridges", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 44) });
        icons.Add(new IconData { Id = "square_small:pink", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 144) });
        // The organ entries use consecutive frames, so organ:n maps to frame 64 + n. For example,
        // organ:3 gives 64 + 3 = 67, which matches the literal on its line.
        icons.Add(new IconData { Id = "organ:0", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 64) });
        icons.Add(new IconData { Id = "organ:1", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 65) });
        icons.Add(new IconData { Id = "organ:2", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 66) });
        icons.Add(new IconData { Id = "organ:3", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 67) });
        icons.Add(new IconData { Id = "organ:4", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 68) });
        // This is the last alchemy entry. After it the method returns, having appended exactly the
        // 44 Ids listed above.
        icons.Add(new IconData { Id = "potion:bubbling:blue", Variations = IconSetupHelper.CreateIconVariations(iconSheet, 242) });
    }

    /// <summary>
    /// Appends the biome icons to the given list in the same way, but it reads IconSheetMetaData2
    /// through CreateIconLargeVariations instead of the four-sheet alchemy form. Like the alchemy
    /// method, it never clears or de-duplicates the list.
    /// </summary>
    public static void SetupBiomesIcons(List<IconData> icons)
    {
        // Only the 32 by 32 Large sheet and the 24 by 24 Medium sheet are assigned here. Small is
        // left at whatever default IconSheetMetaData2 gives it, whereas the buildings set below
        // does fill Small.
        var iconSheet = new IconSheetMetaData2
        {
            Large = Content.SpriteSheet("media/interface/icons/biomeicons_32x", 32, 32),
            Medium = Content.SpriteSheet("media/interface/icons/biomeicons_24x", 24, 24),
        };

        // Frame 5 is used by both other and ghost_land, so those two Ids draw the same biome
        // picture.
        icons.Add(new IconData { Id = "other", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 5) });
        icons.Add(new IconData { Id = "plains", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 1) });
        icons.Add(new IconData { Id = "forest", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 0) });
        icons.Add(new IconData { Id = "desert", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 2) });
        // Swamp takes frame 6, the highest number in this set. That means the biome sheets need at
        // least seven cells, numbered 0 to 6.
        icons.Add(new IconData { Id = "swamp", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 6) });
        icons.Add(new IconData { Id = "volcanic", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 3) });
        icons.Add(new IconData { Id = "ghost_land", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 5) });
        // Frames 0 through 6 are each used at least once across these eight entries, but they are
        // added in a shuffled order, and frame 5 appears twice.
        icons.Add(new IconData { Id = "interior", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 4) });
    }

    /// <summary>
    /// Appends the construction icons to the given list, 114 entries in source order, through
    /// CreateIconLargeVariations. As in the other methods, each Id is added once per call, and
    /// nothing already in the list is removed or replaced.
    /// </summary>
    public static void SetupBuildingsIcons(List<IconData> icons)
    {
        // Three sheets are loaded at 32, 24 and 16 pixel cells, each cut on a grid that matches
        // its own size. The one object holding them goes with every frame number below.
        var iconSheet = new IconSheetMetaData2
        {
            Large = Content.SpriteSheet("media/interface/icons/constructions/constructions32", 32, 32),
            Medium = Content.SpriteSheet("media/interface/icons/constructions/constructions24", 24, 24),
            Small = Content.SpriteSheet("media/interface/icons/constructions/constructions16", 16, 16),
        };

        // Frames start at 0 and mostly rise by one per line, so for the first run up to road the
        // frame equals the entry's position in the method. For example, lumber_yard is the fourth
        // entry and takes frame 3.
        icons.Add(new IconData { Id = "altar", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 0) });
        icons.Add(new IconData { Id = "leatherworker", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 1) });
        icons.Add(new IconData { Id = "player_house", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 2) });
        icons.Add(new IconData { Id = "lumber_yard", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 3) });
        icons.Add(new IconData { Id = "food_storage", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 4) });
        icons.Add(new IconData { Id = "manual_mill", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 5) });
        icons.Add(new IconData { Id = "material_storage", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 6) });
        icons.Add(new IconData { Id = "blacksmith", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 7) });
        icons.Add(new IconData { Id = "carpenter", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 8) });
        icons.Add(new IconData { Id = "market", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 9) });
        icons.Add(new IconData { Id = "brick_oven", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 10) });
        icons.Add(new IconData { Id = "university", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 11) });
        icons.Add(new IconData { Id = "logistics_tent", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 12) });
        icons.Add(new IconData { Id = "temple", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 13) });
        icons.Add(new IconData { Id = "farmstead", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 14) });
        icons.Add(new IconData { Id = "pottery", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 15) });
        icons.Add(new IconData { Id = "barracks", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 16) });
        icons.Add(new IconData { Id = "bakery", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 17) });
        icons.Add(new IconData { Id = "clay_pit", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 18) });
        icons.Add(new IconData { Id = "quarry", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 19) });
        icons.Add(new IconData { Id = "bucket", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 20) });
        icons.Add(new IconData { Id = "farm_land", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 21) });
        icons.Add(new IconData { Id = "road", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 22) });
        // The numbering skips 23 here: road takes 22 and wooden_cart takes 24. From this line on,
        // a frame no longer equals the entry's position in the method.
        icons.Add(new IconData { Id = "wooden_cart", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 24) });
        icons.Add(new IconData { Id = "coal_trap", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 25) });
        icons.Add(new IconData { Id = "dolium_olive_oil", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 26) });
        icons.Add(new IconData { Id = "dolium_beer", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 27) });
        // Ballista takes frame 28, and its levelled forms below take 34 to 36. The plain Id and
        // the levelled Ids are separate keys with separate frames.
        icons.Add(new IconData { Id = "ballista", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 28) });
        icons.Add(new IconData { Id = "spike_trap", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 29) });
        icons.Add(new IconData { Id = "catapult", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 30) });
        icons.Add(new IconData { Id = "town_core", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 31) });
        // The ballista levels follow a simple rule: ballista_lvN takes frame 33 + N. For example,
        // lv3 gives 33 + 3 = 36. Frames 32 and 33, between town_core and this line, are not
        // assigned.
        icons.Add(new IconData { Id = "ballista_lv1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 34) });
        icons.Add(new IconData { Id = "ballista_lv2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 35) });
        icons.Add(new IconData { Id = "ballista_lv3", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 36) });
        icons.Add(new IconData { Id = "sculptor", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 37) });
        icons.Add(new IconData { Id = "concrete_mixer", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 38) });
        icons.Add(new IconData { Id = "trading_post", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 39) });
        icons.Add(new IconData { Id = "torch_bearer_statue", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 40) });
        icons.Add(new IconData { Id = "cyclop_statue", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 41) });
        icons.Add(new IconData { Id = "vulcan_statue", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 42) });
        // The frames jump from 42 to 48 here, so cells 43 to 47 of the construction sheets have no
        // Id in this method.
        icons.Add(new IconData { Id = "small_bush", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 48) });
        icons.Add(new IconData { Id = "well", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 49) });
        // Numbered decoration families such as big_bush_0 to big_bush_2 take consecutive frames,
        // so the suffix plus 50 gives the frame. For example, big_bush_2 gives 52.
        icons.Add(new IconData { Id = "big_bush_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 50) });
        icons.Add(new IconData { Id = "big_bush_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 51) });
        icons.Add(new IconData { Id = "big_bush_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 52) });
        icons.Add(new IconData { Id = "monument_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 53) });
        icons.Add(new IconData { Id = "small_tree_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 54) });
        icons.Add(new IconData { Id = "small_tree_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 55) });
        icons.Add(new IconData { Id = "small_tree_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 56) });
        icons.Add(new IconData { Id = "vertical_bush_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 57) });
        icons.Add(new IconData { Id = "vertical_bush_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 58) });
        icons.Add(new IconData { Id = "vertical_bush_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 59) });
        icons.Add(new IconData { Id = "vertical_bush_3", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 60) });
        icons.Add(new IconData { Id = "horizontal_bush_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 61) });
        icons.Add(new IconData { Id = "horizontal_bush_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 62) });
        icons.Add(new IconData { Id = "horizontal_bush_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 63) });
        // The remove_ entries are not contiguous. Four of them take frames 64 to 67, and the other
        // three, remove_building, remove_shovel and remove_crop, come later at 88 to 90.
        icons.Add(new IconData { Id = "remove_construction_site", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 64) });
        icons.Add(new IconData { Id = "remove_tree", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 65) });
        icons.Add(new IconData { Id = "remove_road", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 66) });
        icons.Add(new IconData { Id = "remove_wall", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 67) });
        icons.Add(new IconData { Id = "film", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 68) });
        icons.Add(new IconData { Id = "dungeon_skull", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 69) });
        icons.Add(new IconData { Id = "minervas_owl", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 70) });
        icons.Add(new IconData { Id = "dungeon_skull_red_eyes", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 71) });
        icons.Add(new IconData { Id = "big_tree_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 72) });
        icons.Add(new IconData { Id = "big_tree_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 73) });
        icons.Add(new IconData { Id = "big_tree_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 74) });
        icons.Add(new IconData { Id = "brazier_0", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 75) });
        icons.Add(new IconData { Id = "brazier_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 76) });
        icons.Add(new IconData { Id = "brazier_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 77) });
        // The small_bush_1 and small_bush_2 entries at 78 and 79 are separate keys from the
        // small_bush entry at 48. No code here links them to one another.
        icons.Add(new IconData { Id = "small_bush_1", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 78) });
        icons.Add(new IconData { Id = "small_bush_2", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 79) });
        icons.Add(new IconData { Id = "bronze_cart", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 80) });
        icons.Add(new IconData { Id = "ash_pit", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 81) });
        icons.Add(new IconData { Id = "insula", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 82) });
        icons.Add(new IconData { Id = "watermill", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 83) });
        // The directional watermill forms take frames 84 to 87 in the order up, right, down, left,
        // which follows on from the plain watermill at 83.
        icons.Add(new IconData { Id = "watermill:up", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 84) });
        icons.Add(new IconData { Id = "watermill:right", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 85) });
        icons.Add(new IconData { Id = "watermill:down", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 86) });
        icons.Add(new IconData { Id = "watermill:left", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 87) });
        icons.Add(new IconData { Id = "remove_building", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 88) });
        icons.Add(new IconData { Id = "remove_shovel", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 89) });
        icons.Add(new IconData { Id = "remove_crop", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 90) });
        icons.Add(new IconData { Id = "dolium_mead", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 91) });
        icons.Add(new IconData { Id = "dolium_garum", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 92) });
        icons.Add(new IconData { Id = "dolium_wine", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 93) });
        icons.Add(new IconData { Id = "fountain", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 94) });
        // Walls come in blocks of four: base, horizontal, vertical, corner. For example, wood
        // walls take 96 to 99, stone 103 to 106, concrete 107 to 110 and marble 112 to 115. Frames
        // 95 and 111 are skipped.
        icons.Add(new IconData { Id = "wall_wood", Variations = IconSetupHelper .CreateIconLargeVariations(iconSheet, 96) });
        icons.Add(new IconData { Id = "wall_horizontal", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 97) });
        icons.Add(new IconData { Id = "wall_vertical", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 98) });
        icons.Add(new IconData { Id = "wall_corner", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 99) });
        // Wooden gates take only three frames, 100 to 102, with no corner form. That is why the
        // stone walls start at 103 rather than on a four-frame boundary.
        icons.Add(new IconData { Id = "gate_wood", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 100) });
        icons.Add(new IconData { Id = "gate_wood_horizontal", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 101) });
        icons.Add(new IconData { Id = "gate_wood_vertical", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 102) });
        icons.Add(new IconData { Id = "wall_stone", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 103) });
        icons.Add(new IconData { Id = "wall_stone_horizontal", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 104) });
        icons.Add(new IconData { Id = "wall_stone_vertical", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 105) });
        icons.Add(new IconData { Id = "wall_stone_corner", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 106) });
        icons.Add(new IconData { Id = "wall_concrete", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 107) });
        icons.Add(new IconData { Id = "wall_concrete_horizontal", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 108) });
        icons.Add(new IconData { Id = "wall_concrete_vertical", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 109) });
        icons.Add(new IconData { Id = "wall_concrete_corner", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 110) });
        icons.Add(new IconData { Id = "wall_marble", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 112) });
        icons.Add(new IconData { Id = "wall_marble_horizontal", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 113) });
        icons.Add(new IconData { Id = "wall_marble_vertical", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 114) });
        icons.Add(new IconData { Id = "wall_marble_corner", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 115) });
        // The map markers use frames 118 to 126 and skip 123. Their colon-joined Ids are plain
        // literal keys, just like the potion Ids in the alchemy set.
        icons.Add(new IconData { Id = "map_marker:pyzifax", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 118) });
        icons.Add(new IconData { Id = "map_marker:cyclop", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 119) });
        icons.Add(new IconData { Id = "map_marker:default_marker", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 120) });
        icons.Add(new IconData { Id = "map_marker:exclamation", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 121) });
        icons.Add(new IconData { Id = "map_marker:construction_site", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 122) });
        icons.Add(new IconData { Id = "map_marker:gravestone", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 124) });
        icons.Add(new IconData { Id = "map_marker:giant_phoenix", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 125) });
        // This is the last construction entry and also the highest frame used here, 126. The
        // construction sheets therefore need at least 127 cells for every listed frame to exist.
        icons.Add(new IconData { Id = "map_marker:vulcan_temple", Variations = IconSetupHelper.CreateIconLargeVariations(iconSheet, 126) });
    }
}
