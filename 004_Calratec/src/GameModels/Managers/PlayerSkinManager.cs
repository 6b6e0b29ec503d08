/*
 * Loads character sprite parts from the content folders into tag-indexed tables, then builds a
 * layered skin from them for players and citizens. Setup must run first: it fills Parts and
 * PalettesMap by scanning folders, and every later lookup reads those tables. Each apply path
 * clears the shared display-data list and refills it from equipment, item ids, a given list or
 * citizen display ids. It then resets the shared builder, adds hair, eyes and body by part Id with
 * a palette row, hides the tags named by the display data, adds their fragments and writes the
 * result into a SpacSkins. Because the list and the builder are static, apply calls must not
 * overlap.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Calratec.Database;
using Calratec.Data;
using Calratec.Entities.PlayerState;
using Calratec.GameModels.Models.Items;
using Shared.Data;
using Shared.Models.Citizens;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Calratec.Graphics;

namespace Calratec.GameModels.Managers;

public static class PlayerSkinManager
{
    /// <summary>
    /// Maps each tag (0 to 18 after Setup) to its parts, keyed by capitalised file or folder name.
    /// The inner lookups ignore case, so a fragment's SkinName matches in any casing.
    /// </summary>
    public static readonly Dictionary<int, Dictionary<string, PlayerSkinPart>> Parts = [];
    /// <summary>
    /// Maps a palette file name without extension to its content path under the palettes folder,
    /// also without extension.
    /// </summary>
    public static readonly Dictionary<string, string> PalettesMap = [];
    /// <summary>
    /// One builder reused by every apply call; each call clears it before adding layers.
    /// </summary>
    private static readonly PlayerSkinBuilder Builder = new();
    private static readonly string CharacterFolder = "media/sprites/character/";
    /// <summary>
    /// Splits a body file name into three groups: a leading run without digits, '-' or '+', an
    /// optional '-n' tier and an optional '+n' depth. For example, 'arm_left-2+5' gives 'arm_left',
    /// '-2' and '+5'. The match is not anchored, so group 1 starts at the first character that is
    /// not a digit, '-' or '+'.
    /// </summary>
    private static readonly Regex TagNameRegex = new("([^0-9-\\+]+)(\\-\\d*)?(\\+\\d*)?");
    /// <summary>
    /// Scratch list of display data shared by the apply methods; each one clears it before
    /// refilling, so its contents last only until the next apply call.
    /// </summary>
    private static readonly List<CharacterDisplayData> ReuseDisplayDataList = [];

    /// <summary>
    /// Content root on disk, used to turn the relative sprite folders into directories that can be
    /// listed.
    /// </summary>
    private static string ContentBase => Globals.Game.Content.RootDirectory;

    public static void Setup()
    {
        // Creates one table for each of tags 0 to 18 before any loader runs, since the loaders
        // index Parts[tag] directly and a missing tag would throw.
        for (var i = 0; i < 19; i++)
            Parts[i] = new(StringComparer.OrdinalIgnoreCase);

        AddPalettes("palettes");

        // Each subfolder of skin becomes one body part, with one slice per recognised body-region
        // file.
        Add(10, "skin", -1); //Body color

        AddSimple(0, "hair", 6, true); //Hair
        AddSimple(16, "headwear/back", 6, true, -1); //Hairwear back
        AddSimple(17, "headwear/middle", 6, true, 1); //Hairwear middle
        AddSimple(18, "headwear/front", 6, true, 2); //Hairwear front
        AddSimple(1, "eyes", 1, false); //Eyes

        AddSimple(4, "top/tunic", 2, true); //Top: tunic
        AddSimple(12, "top/armour", 2, true, 1); //Top: armour
        AddSimple(13, "top/shoulders", 2, true, 2, null, null, 0.5f); //Top: shoulders
        AddSimple(14, "top/decoration", 2, true, 3); //Top: decoration
        AddSimple(15, "top/sleeves", 11, true); //Top: sleeves

        //Sleeves for tunic too
        foreach (var (key, part) in Parts[4])
        {
            // Must run after both the tunic (tag 4) and sleeves (tag 15) folders are loaded; a
            // tunic whose key contains "sleeveless" gets no sleeves.
            if (key.Contains("sleeveless")) continue;

            // The lookup throws if no sleeves_tunic file was loaded; the key check ignores case.
            // Simple parts keep their one slice under the empty key, so each tunic gains a slice
            // keyed "sleeves_" that draws the sleeves with it.
            foreach (var (slicesKey, slice) in Parts[15]["sleeves_tunic"].Slices)
                part.Slices["sleeves_" + slicesKey] = slice;
        }

        AddSimple(5, "bottom/legwear", 3, true); //Bottom: Legwear
        AddSimple(6, "bottom/footwear", 3, true); //Bottom: Footwear

        AddSimple(7, "back", 12, true); //Back

        AddSimple(8, "tools/bow", 8, true); //Tools: Bow
        // All tool folders but the bow share tag 8 with it, so a file whose key already exists
        // from an earlier tool folder merges into that part instead of creating a new one.
        AddSimple(8, "tools/dagger", 8, true, depthOffset: 1); //Tools: Dagger
        AddSimple(8, "tools/hammer", 8, true, depthOffset: 1); //Tools: Hammer
        AddSimple(8, "tools/spear", 8, true, depthOffset: 1); //Tools: Spear
        AddSimple(8, "tools/sword", 8, true, depthOffset: 1); //Tools: Sword

        AddSimple(11, "tools/crossbow", 15, true); //Tools: Crossbow
        // Javelin frames are 48x32 instead of the default 48x48.
        AddSimple(11, "tools/javelin", 15, true, spriteWidth: 48, spriteHeight: 32); //Tools: Javellin

        AddSimple(9, "tools/shield", 13, true); //Tools: Shield
    }

    private static void AddPalettes(string folderName)
    {
        var folder = CharacterFolder + folderName;

        DirectoryInfo directory = new(Path.Combine(ContentBase, folder));

        foreach (var file in directory.GetFiles())
        {
            var key = Path.GetFileNameWithoutExtension(file.Name);
            var spritePath = folder + "/" + key;

            // Only the name without extension is the key, so a later file with the same name but
            // another extension overwrites the earlier entry.
            PalettesMap[key] = spritePath;
        }
    }

    /// <summary>
    /// Turns each file in one folder into a part of the given tag, with a single slice under the
    /// empty key. Files that differ only by a -2 or -3 tier suffix become tier entries in one
    /// part's sprite-sheet dictionary.
    /// </summary>
    private static void AddSimple(
        int tag,
        string folderName,
        int spacTag,
        bool hideBaseSkin,
        float layer = default,
        int? spriteWidth = default,
        int? spriteHeight = default,
        float depthOffset = default)
    {
        var folder = CharacterFolder + folderName;

        DirectoryInfo directory = new(Path.Combine(ContentBase, folder));

        spriteWidth ??= 48;
        spriteHeight ??= 48;

        // Sorting fixes insertion order, and insertion order becomes each part's Id. Ordinal order
        // puts 'cap-2.png' before 'cap.png' because '-' sorts before '.', so the tiered file
        // creates the part and the plain file joins it under the empty tier.
        foreach (var file in directory.GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
        {
            var name = Path.GetFileNameWithoutExtension(file.Name);

            var tier = string.Empty;

            if (name.EndsWith("-2"))
                tier = "-2";
            else if (name.EndsWith("-3"))
                tier = "-3";

            // With no tier the range keeps the whole name; 'cap-2' becomes key 'Cap'.
            var key = name[..^tier.Length].FirstCharToUpper();

            StringId? stringId = null;

            // Bald gets an entry with no slices, so choosing it draws no hair while still taking
            // an Id in the sequence.
            if (key == "Bald")
            {
                Parts[tag].Add(key, new PlayerSkinPart()
                {
                    NameKey = (StringId)"CreateCharacter_Hair_Bald",
                    Id = Parts[tag].Count,
                    Slices = [],
                });
                continue;
            }

            if (key == "Eyes")
                stringId = (StringId)"CreateCharacter_Eyes";

            var spritePath = folder + "/" + name;

            var spriteSheet = Content.SpriteSheet(spritePath, spriteWidth.Value, spriteHeight.Value);

            if (Parts[tag].TryGetValue(key, out var existingPart))
            {
                // The part's only slice receives this tier; its stored path stays the tier-free
                // one set when the part was created.
                existingPart.Slices.Values.First().SpriteSheet.Add(tier, spriteSheet);
            }
            else
            {
                // Stripping the tier makes the path name the tier-free sheet, so '.../hair/cap-2'
                // is stored as '.../hair/cap'.
                if (tier != string.Empty)
                    spritePath = spritePath[..^tier.Length];

                // Id is the count before insertion, so Ids run 0, 1, 2 in sorted order.
                // SetSpacSkin matches the appearance byte against these Ids.
                Parts[tag].Add(key, new PlayerSkinPart()
                {
                    Id = Parts[tag].Count,
                    Name = key,
                    NameKey = stringId,
                    Slices = new() {
                        [string.Empty] = new()
                        {
                            SpriteSheetPath = spritePath,
                            SpriteSheet = new() { [tier] = spriteSheet },
                            SpacTag = spacTag,
                            HideBase = hideBaseSkin,
                            Layer = layer,
                            DepthOffset = depthOffset,
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Uses the same scheme as AddSimple but reads the files of each subfolder, always with 48x48
    /// frames and no layer, depth or name key. Keys come from file names alone, so equal names in
    /// different subfolders join one part.
    /// </summary>
    private static void AddSimpleSubDirectories(int tag, string folderName, int spacTag, bool hideBaseSkin)
    {
        var folder = CharacterFolder + folderName;

        DirectoryInfo directory = new(Path.Combine(ContentBase, folder));

        foreach (var folds in directory.GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
        {
            foreach (var file in folds.GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
            {
                var name = Path.GetFileNameWithoutExtension(file.Name);

                var tier = string.Empty;

                if (name.EndsWith("-2"))
                    tier = "-2";
                else if (name.EndsWith("-3"))
                    tier = "-3";

                var key = name[..^tier.Length].FirstCharToUpper();
                var spritePath = $"{folder}/{folds.Name}/{name}";

                var spriteSheet = Content.SpriteSheet(spritePath, 48, 48);

                if (Parts[tag].TryGetValue(key, out var existingPart))
                {
                    existingPart.Slices.Values.First().SpriteSheet.Add(tier, spriteSheet);
                }
                else
                {
                    if (tier != string.Empty)
                        spritePath = spritePath[..^tier.Length];

                    Parts[tag].Add(key, new PlayerSkinPart()
                    {
                        Id = Parts[tag].Count,
                        Name = key,
                        Slices = new() {
                            [string.Empty] = new()
                            {
                                SpriteSheet = new() { [tier] = spriteSheet },
                                SpacTag = spacTag,
                                HideBase = hideBaseSkin,
                                SpriteSheetPath = spritePath,
                            }
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Builds one part per subfolder, with Ids following case-insensitive folder order, and gives
    /// it one slice per file whose leading name maps to a body region. Each slice's layer is
    /// baseLayer plus group 3's parsed value divided by ten.
    /// </summary>
    private static void Add(int tag, string tagName, int baseLayer)
    {
        var folder = CharacterFolder + tagName;

        DirectoryInfo directory = new(Path.Combine(ContentBase, folder));

        foreach (var folds in directory.GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
        {
            var foldersName = folds.Name;

            var tempSlices = new Dictionary<string, PlayerSkinSlice>();
            var key = foldersName.FirstCharToUpper();
            var part = new PlayerSkinPart()
            {
                Id = Parts[tag].Count,
                Name = key,
                Slices = tempSlices,
            };

            // The part is registered before its files are read; tempSlices is the same dictionary
            // object, so filling it fills the part.
            Parts[tag].Add(key, part);

            // Files are not sorted here. Tiers merge into one slice whose path is always the
            // tier-free name, so file order does not change the stored path.
            foreach (var file in folds.GetFiles())
            {
                var fileName = Path.GetFileNameWithoutExtension(file.Name);
                var match = TagNameRegex.Match(fileName);

                if (match.Success)
                {
                    var bodyType = match.Groups[1].Value;

                    var tier = match.Groups[2].Value;

                    // If group 3 parses to 5 the depth is 0.5, so with the skin base layer -1 the
                    // slice sits at layer -0.5.
                    var depth = match.Groups[3].Value.ParseInt() / 10f;

                    var spacTag = 0;
                    var spacTag2 = 0;

                    // Names not listed leave spacTag at zero, and the file is ignored.
                    switch (bodyType)
                    {
                        case "legs":
                            spacTag = 3;
                            break;

                        case "shirt":
                        case "torso":
                            spacTag = 2;
                            break;

                        // One 'arms' sheet feeds two slices, one per arm region.
                        case "arms":
                            spacTag = 5;
                            spacTag2 = 4;
                            break;

                        case "arm_left":
                            spacTag = 5;
                            break;

                        case "arm_right":
                            spacTag = 4;
                            break;

                        case "sleeves":
                            spacTag = 11;
                            break;

                        case "back":
                            spacTag = 12;
                            break;

                        case "upperbody":
                            spacTag = 1;
                            break;

                        case "lowerbody":
                            spacTag = 14;
                            break;
                    }

                    if (spacTag != 0)
                    {
                        // Only the tier is cut, so the depth suffix stays in the key: 'arms-2+3'
                        // gives slice key 'Arms+3', and 'arms+3' joins that same slice as the
                        // untiered sheet. When there is no tier, group 2 has length zero and
                        // nothing is removed.
                        var baseName = fileName.Remove(match.Groups[2].Index, tier.Length);
                        var sliceKey = baseName.FirstCharToUpper();
                        var spritePath = $"{folder}/{foldersName}/{fileName}";

                        var spriteSheet = Content.SpriteSheet(spritePath, 48, 48);

                        if (tempSlices.TryGetValue(sliceKey, out var existingSlice))
                        {
                            existingSlice.SpriteSheet.Add(tier, spriteSheet);

                            // The companion slice was created together with the first, so it
                            // exists whenever spacTag2 is set.
                            if (spacTag2 != 0)
                                tempSlices[sliceKey + "2"].SpriteSheet.Add(tier, spriteSheet);
                        }
                        else
                        {
                            if (tier != string.Empty)
                                spritePath = $"{folder}/{foldersName}/{baseName}";

                            tempSlices.Add(sliceKey, new()
                            {
                                Layer = baseLayer + depth,
                                SpacTag = spacTag,
                                SpriteSheet = new() { [tier] = spriteSheet },
                                HideBase = true,
                                SpriteSheetPath = spritePath,
                            });

                            if (spacTag2 != 0)
                            {
                                tempSlices.Add(sliceKey + "2", new()
                                {
                                    Layer = baseLayer + depth,
                                    SpacTag = spacTag2,
                                    SpriteSheet = new() { [tier] = spriteSheet },
                                    HideBase = true,
                                    SpriteSheetPath = spritePath,
                                });
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads one pixel column of a palette image from top to bottom, keyed by row index; an unknown
    /// palette id gives an empty dictionary.
    /// </summary>
    public static Dictionary<int, Color> GetColorsFromPalette(string paletteId, int column, bool includeFirstRow = true)
    {
        if (!PalettesMap.TryGetValue(paletteId, out var path))
            return [];

        var image = Content.GetRawImageCached(path);

        // Row count is pixel count over width. For a 4x3 image, column 2 reads indices 2, 6 and
        // 10; with the first row excluded it reads only 6 and 10, keyed 1 and 2.
        var rows = image.Colors.Length / image.Width;

        var dictionary = new Dictionary<int, Color>(rows);

        for (var i = includeFirstRow ? 0 : 1; i < rows; i++)
        {
            var color = image.Colors[i * image.Width + column];

            dictionary[i] = new(color);
        }

        return dictionary;
    }

    /// <summary>
    /// A null appearance skips everything and leaves the controller's skins as they were. Without
    /// an inventory, only hair, eyes and body are applied.
    /// </summary>
    public static void ApplySkin(PlayerAnimationController controller, PlayerAppearanceData appearance, SimpleInventory equipmentInventory = null)
    {
        if (appearance == null)
            return;

        ReuseDisplayDataList.Clear();

        if (equipmentInventory != null)
        {
            //Is weapon equipped?
            var ranged = false;
            var melee = false;
            var sword = false;
            var shield = false;

            // The first pass only records whether any shield or sword is equipped, because the
            // second pass needs both answers before it decides on bows and daggers.
            foreach (var itemSlot in equipmentInventory.Model.InventorySlots)
            {
                if (itemSlot is null) continue;

                var equippable = itemSlot.Data.Equippable;

                if (equippable?.WeaponStats is { } weaponStats)
                {
                    if (weaponStats.Class.Type == WeaponTypeEnum.Shield)
                        shield = true;
                    else if (weaponStats.Class.Type == WeaponTypeEnum.Sword)
                        sword = true;
                }
            }

            foreach (var itemSlot in equipmentInventory.Model.InventorySlots)
            {
                if (itemSlot is null) continue;

                var equippable = itemSlot.Data.Equippable;

                if (equippable is { DisplayId: not null } && CharacterDisplayDataBase.DisplayDataMap.TryGetValue(equippable.DisplayId, out var displayData))
                {
                    if (equippable.WeaponStats is { } weaponStats)
                    {
                        //Check for more than 1 equipped weapon
                        if (weaponStats.Class.Type == WeaponTypeEnum.Bow)
                        {
                            // A bow is dropped when a shield is equipped or a bow was already
                            // added.
                            if (shield || ranged)
                                continue;

                            ranged = true;
                        }
                        else if (weaponStats.Class.Type == WeaponTypeEnum.Dagger)
                        {
                            // A dagger shows only alongside a sword, and only once: sword, dagger,
                            // dagger adds the sword and the first dagger.
                            if (!sword || melee)
                                continue;

                            melee = true;
                        }
                    }

                    // Swords, shields, armour and any other item with known display data reach
                    // this line without limits.
                    ReuseDisplayDataList.Add(displayData);
                }
            }
        }

        ApplySkinAndDisplayData(controller.Skins, appearance);
    }

    /// <summary>
    /// Resolves item ids to display data with no weapon filtering; an id whose display data is
    /// missing logs a warning and is skipped.
    /// </summary>
    public static void ApplySkin(SpacSkins skins, PlayerAppearanceData appearance, List<string> items)
    {
        if (appearance is null)
            return;

        ReuseDisplayDataList.Clear();

        foreach (var itemId in items)
        {
            var itemData = ItemDataBase.GetItemDataOrMissing(itemId);

            if (itemData.Equippable?.DisplayId != null)
            {
                var displayData = CharacterDisplayDataBase.GetDisplayDataOrNull(itemData.Equippable.DisplayId);

                if (displayData.HasValue)
                    ReuseDisplayDataList.Add(displayData.Value);
                else
                    WarningHelper.Warning("Could not find equipment display data for id '" + itemData.Equippable.DisplayId + "'");
            }
        }

        ApplySkinAndDisplayData(skins, appearance);
    }

    /// <summary>
    /// Copies the given display data into the shared list unchanged.
    /// </summary>
    public static void ApplySkin(PlayerAnimationController controller, PlayerAppearanceData appearance, List<CharacterDisplayData> displayData)
    {
        if (appearance is null)
            return;

        ReuseDisplayDataList.Clear();
        ReuseDisplayDataList.AddRange(displayData);

        ApplySkinAndDisplayData(controller.Skins, appearance);
    }

    /// <summary>
    /// Writes the base layers first, then applies the display data in two passes over the shared
    /// list, and hands the result to the skins last.
    /// </summary>
    private static void ApplySkinAndDisplayData(SpacSkins skins, PlayerAppearanceData appearance)
    {
        Builder.Clear();

        SetSpacSkin(0, appearance.Hair, "hair", appearance.HairColor); //Hair
        SetSpacSkin(1, appearance.Eyes, "eyes", appearance.EyeColor); //Eyes
        SetSpacSkin(10, appearance.BodyType, "skin", appearance.BodyColor); //Skin

        // Every hide request is passed to the builder before any fragment is added.
        foreach (var displayData in ReuseDisplayDataList)
        {
            if (displayData.SpacTagsToHide != null)
                Builder.HideSkins(displayData.SpacTagsToHide);
        }

        foreach (var displayData in ReuseDisplayDataList)
        {
            foreach (var fragment in displayData.Fragments)
            {
                // A fragment with an unknown tag or name is skipped silently; the name lookup
                // ignores case.
                if (Parts.TryGetValue(fragment.SkinTag, out var dictionary) &&
                    dictionary.TryGetValue(fragment.SkinName, out var skinPart))
                {
                    // Without a palette, the fragment is tinted with the item's colour, defaulting
                    // to Vector3.One.
                    if (fragment.Palette == null)
                        Builder.Add(skinPart.Slices.Values, displayData.Color ?? Vector3.One);
                    else
                        Builder.Add(skinPart.Slices.Values, fragment.Palette);
                }
            }
        }

        Builder.SetSkins(skins);
    }

    /// <summary>
    /// Citizens take fixed choices: eyes part 0, body part 0 for male and 1 for female, and
    /// footwear part 0. The tunic uses the fabric palette and the shoes the leather palette.
    /// </summary>
    public static void ApplyCitizenSkinAndDisplayData(SpacSkins skins, CitizenAppearance appearance)
    {
        Builder.Clear();

        SetSpacSkin(0, appearance.Hair, "hair", appearance.HairColor);
        SetSpacSkin(1, 0, "eyes", appearance.EyeColor);
        SetSpacSkin(10, appearance.IsMale ? (byte)0 : (byte)1, "skin", appearance.BodyColor);
        SetSpacSkin(4, appearance.Tunic, "fabric", appearance.TunicColor);
        SetSpacSkin(6, 0, "leather", appearance.ShoeColor);

        // With no display ids, the shared list is left as it is and only the base layers are
        // written.
        if (appearance.DisplayIds != null)
        {
            ReuseDisplayDataList.Clear();

            foreach (var displayId in appearance.DisplayIds)
            {
                // Unknown ids are skipped without a warning.
                if (CharacterDisplayDataBase.DisplayDataMap.TryGetValue(displayId, out var displayData))
                {
                    ReuseDisplayDataList.Add(displayData);
                }
            }

            foreach (var displayData in ReuseDisplayDataList)
            {
                if (displayData.SpacTagsToHide != null)
                    Builder.HideSkins(displayData.SpacTagsToHide);
            }

            foreach (var displayData in ReuseDisplayDataList)
            {
                foreach (var fragment in displayData.Fragments)
                {
                    if (Parts.TryGetValue(fragment.SkinTag, out var dictionary) &&
                        dictionary.TryGetValue(fragment.SkinName, out var skinPart))
                    {
                        if (fragment.Palette == null)
                            Builder.Add(skinPart.Slices.Values, displayData.Color ?? Vector3.One);
                        else
                            Builder.Add(skinPart.Slices.Values, fragment.Palette);
                    }
                }
            }
        }

        Builder.SetSkins(skins);
    }

    /// <summary>
    /// Adds the part of the tag whose Id equals index, tinted by colour, stopping at the first
    /// match. An unknown tag, an empty table or an unmatched index adds nothing.
    /// </summary>
    public static void SetSpacSkin(int tag, byte index, Vector3 color)
    {
        if (!Parts.TryGetValue(tag, out var dictionary))
            return;

        if (dictionary.Count == 0)
            return;

        foreach (var part in dictionary.Values)
        {
            if (part.Id == index)
            {
                Builder.Add(part.Slices.Values, color);

                return;
            }
        }
    }

    /// <summary>
    /// Uses the same lookup as the colour overload, but passes the builder a palette id and row
    /// instead.
    /// </summary>
    public static void SetSpacSkin(int tag, byte index, string paletteId, byte paletteIndex)
    {
        if (!Parts.TryGetValue(tag, out var dictionary))
            return;

        if (dictionary.Count == 0)
            return;

        foreach (var part in dictionary.Values)
        {
            if (part.Id == index)
            {
                Builder.Add(part.Slices.Values, paletteId, paletteIndex);

                return;
            }
        }
    }

    /// <summary>
    /// Returns a part name by its position in name order, wrapping the index: with 3 parts, index 4
    /// gives the second name. The ref index is read but never changed.
    /// </summary>
    public static string GetName(int tag, ref byte index)
    {
        if (!Parts.TryGetValue(tag, out var dictionary))
            return null;

        if (dictionary.Count == 0)
            return null;

        var list = dictionary.Values.ToList();

        // Parts are ordered by Name with the default comparer, not by Id, so the same byte can
        // pick a different part here than in SetSpacSkin. A Bald entry has no Name, so it sorts
        // first (null compares below any string) and its name comes back null.
        list.Sort((PlayerSkinPart skinPart, PlayerSkinPart playerSkinPart) => Comparer<string>.Default.Compare(skinPart.Name, playerSkinPart.Name));

        return list[index % dictionary.Count].Name;
    }
}
