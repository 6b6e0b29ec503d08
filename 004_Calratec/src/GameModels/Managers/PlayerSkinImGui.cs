/*
 * Draws an in-game ImGui editor for one working character display data. It can load or append a
 * stored entry, add, copy and delete fragments, pick skin tags, names and palette rows, export the
 * result as C# source to the clipboard, and apply it to the local player. CreateImGui draws one
 * frame of the panel; edits go straight into WorkingData through refs. Apply, run by a button or
 * on every CreateImGui call while Auto Apply is on, hands WorkingData to
 * PlayerSkinManager.ApplySkin. Name tables for tags, palettes and rows are built by reflection
 * over constant classes when the type initializes.
 */
using ImGuiNET;
using DorleZa.Shared.Helpers;
using Calratec.Data;
using Calratec.Database;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using System.Reflection;
using static DorleZa.Shared.Content;
using Calratec.Input;
using Calratec.Entities.PlayerState;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels.Managers;

// Used to create and work with PlayerSkin Display Data inside the game with a imgui interface
// This should then be converted back into a Data structure in the client using PlayerSkinManager.ApplySkin
public static class PlayerSkinImgui
{
    public static SpacSkins Skins = new();
    public static bool AutoApply = false;

    /// <summary>
    /// The display data being edited; the buttons and combos in CreateImGui read and write it, and
    /// Apply sends it on.
    /// </summary>
    public static CharacterDisplayData WorkingData = new()
    {
        Id = "cdd:new",
        Fragments = []
    };

    /// <summary>
    /// Apply clears this list and re-adds WorkingData, so after each Apply it holds just that
    /// entry.
    /// </summary>
    public static List<CharacterDisplayData> DisplayDatas =
    [
        WorkingData
    ];

    /// <summary>
    /// Draws the panel in a fixed order: load controls, settings, the New Fragment and New Palette
    /// pickers, then each working fragment. PaletteId and PaletteRow from the New Palette picker
    /// are what every Add palette button inserts.
    /// </summary>
    public static void CreateImGui()
    {
        if (ImGui.Button("Apply display data"))
        {
            Apply();
        }
        ImGui.SameLine();
        ImGui.Checkbox("Auto Apply", ref AutoApply);

        // Only selects an id; nothing is loaded until Replace current or Add to current is
        // pressed.
        CreateDisplayDataCombo(ref LoadDisplayDataId, "Load display data");

        if (ImGui.Button("Replace current"))
        {
            if (CharacterDisplayDataBase.GetDisplayDataOrNull(LoadDisplayDataId) is { } displayData)
            {
                // Cloning the array and each palette keeps edits from changing the loaded display data.
                WorkingData.Fragments = (CharacterDisplayFragment[])displayData.Fragments.Clone();
                ClonePalettesFrom(0);
                WorkingData.Id = displayData.Id;

                // Keeps the Hide hair box in step with the loaded entry by looking for tag 6, the
                // value Apply writes when the box is ticked; a null list leaves it unticked.
                HideHair = displayData.SpacTagsToHide?.Contains(6) ?? false;
            }
        }

        ImGui.SameLine();

        if (ImGui.Button("Add to current"))
        {
            if (CharacterDisplayDataBase.GetDisplayDataOrNull(LoadDisplayDataId) is { } displayData)
            {
                // Appends the loaded fragments after the existing ones, e.g. 3 working plus 2
                // loaded give 5, with the new ones at indices 3 and 4, and only those get cloned
                // palettes.
                var oldLen = WorkingData.Fragments.Length;
                Array.Resize(ref WorkingData.Fragments, oldLen + displayData.Fragments.Length);
                Array.Copy(displayData.Fragments, 0, WorkingData.Fragments, oldLen, displayData.Fragments.Length);
                ClonePalettesFrom(oldLen);
            }
        }

        if (ImGui.Button("Export"))
        {
            ExportDisplayData();
        }

        ImGui.SeparatorText("Settings");
        ImGui.Checkbox("Hide hair", ref HideHair);

        ImGui.SeparatorText("New Fragment");
        // Picking a tag also resets SkinName to that tag's first part, so the name combo below
        // matches the chosen tag.
        CreateSkinTagCombo(ref SkinTag, ref SkinName, "SkinTag");
        CreateSkinNameCombo(SkinTag, ref SkinName, "SkinName");

        if (ImGui.Button("Add Fragment"))
        {
            // The new fragment starts with no palettes; they are added in its own section below.
            Array.Resize(ref WorkingData.Fragments, WorkingData.Fragments.Length + 1);

            WorkingData.Fragments[^1] = new(SkinTag, SkinName, null);
        }

        ImGui.SeparatorText("New Palette");
        CreatePaletteCombo(ref PaletteId, ref PaletteRow, "PaletteId");
        CreatePaletteColorSelect(PaletteId, ref PaletteRow, "");

        ImGui.SeparatorText("Working Data");

        ImGui.SetNextItemWidth(240);
        ImGui.InputText("DisplayDataId", ref WorkingData.Id, 64);

        for (var i = 0; i < WorkingData.Fragments.Length; i++)
        {
            // A ref to the array slot, so the combos and palette edits below write straight into
            // WorkingData.Fragments.
            ref var fragment = ref WorkingData.Fragments[i];

            if (ImGui.CollapsingHeader($"Fragment {i} {fragment.SkinName}", ImGuiTreeNodeFlags.DefaultOpen))
            {
                if (ImGui.Button($"Copy {i}"))
                {
                    // The copy gets its own cloned palette array, so later edits to one fragment
                    // do not show in the other.
                    Array.Resize(ref WorkingData.Fragments, WorkingData.Fragments.Length + 1);

                    WorkingData.Fragments[^1] = new(fragment.SkinTag, fragment.SkinName, null)
                    {
                        Palette = (ValueTuple<string, int>[])fragment.Palette?.Clone()
                    };
                }

                ImGui.SameLine();

                if (ImGui.Button($"Delete {i}"))
                {
                    // Builds an array one shorter without index i, e.g. deleting 1 from [A, B, C]
                    // gives [A, C].
                    var newArray = new CharacterDisplayFragment[WorkingData.Fragments.Length - 1];
                    var c = 0;
                    for (var j = 0; j < WorkingData.Fragments.Length; j++)
                    {
                        if (j != i)
                        {
                            newArray[c++] = WorkingData.Fragments[j];
                        }
                    }
                    WorkingData.Fragments = newArray;
                    // Leaves the loop at once because i and the fragment ref still point into the
                    // replaced array; the rest is drawn next frame.
                    break;
                }

                CreateSkinTagCombo(ref fragment.SkinTag, ref fragment.SkinName, $"SkinTag {i}");

                CreateSkinNameCombo(fragment.SkinTag, ref fragment.SkinName, $"SkinName {i}");

                // A ref to the field itself, so Array.Resize on it below stores the grown array
                // back into the fragment.
                ref var palettes = ref fragment.Palette;

                if (palettes != null)
                {
                    ImGui.SeparatorText("Palettes");

                    for (var j = 0; j < palettes.Length; j++)
                    {
                        ref var palette = ref palettes[j];

                        CreatePaletteCombo(ref palette.Item1, ref palette.Item2, $"PaletteId {i}_{j}");
                        ImGui.SameLine();
                        if (ImGui.Button($"Delete {i}_{j}"))
                        {
                            // Removing the only palette sets the field to null rather than leaving
                            // an empty array, which moves the fragment back to the plain Add
                            // palette branch.
                            if (palettes.Length == 1)
                            {
                                fragment.Palette = null;
                                break;
                            }
                            var newArray = new (string, int)[palettes.Length - 1];
                            var c = 0;
                            for (var k = 0; k < palettes.Length; k++)
                            {
                                if (k != j)
                                {
                                    newArray[c++] = palettes[k];
                                }
                            }
                            fragment.Palette = newArray;
                            // Stops walking the old array; the shortened one is drawn next frame.
                            break;
                        }
                        CreatePaletteColorSelect(palette.Item1, ref palette.Item2, $" {i}_{j}");
                    }

                    // Reached after the only palette was removed: drawing stops here, skipping
                    // this add button and all later fragments until the next frame.
                    if (fragment.Palette == null)
                    {
                        break;
                    }

                    // The add button is disabled while this fragment already has a palette with
                    // the selected id, so through it each id is added once per fragment; the flag
                    // is read once so BeginDisabled and EndDisabled stay paired.
                    var disableAdd = palettes.Any(p => p.Item1 == PaletteId);

                    if (disableAdd)
                    {
                        ImGui.BeginDisabled();
                    }

                    ImGui.Separator();

                    if (ImGui.Button($"Add palette {i}"))
                    {
                        // Resizing through the ref writes the grown array into fragment.Palette
                        // before the new last slot is filled.
                        Array.Resize(ref palettes, palettes.Length + 1);
                        palettes[^1] = (PaletteId, PaletteRow);
                    }

                    if (disableAdd)
                    {
                        ImGui.EndDisabled();
                    }
                }
                else // Palette is null
                {
                    ImGui.Separator();

                    if (ImGui.Button($"Add palette {i}"))
                    {
                        // Starts the list with the id and row chosen in the New Palette picker.
                        fragment.Palette = [(PaletteId, PaletteRow)];
                    }
                }
            }
        }

        // With Auto Apply on, the skin is rebuilt on each call, after all the edits above.
        if (AutoApply)
        {
            Apply();
        }

        // While the right button is held, the player is turned toward the mouse.
        if (InputManager.Down(MouseButtons.Right))
        {
            var playerController = Globals.Game.Player;
            var mouseAngle = InputManager.GetMouseAngleFromEntity(playerController);

            playerController.Direction = mouseAngle.AngleToDirection();
        }
    }

    /// <summary>
    /// Gives the working fragments from start on palette arrays of their own, so that edits do not
    /// change the loaded display data that they were copied from.
    /// </summary>
    private static void ClonePalettesFrom(int start)
    {
        for (var i = start; i < WorkingData.Fragments.Length; i++)
        {
            // The tuples hold a string and an int, so a shallow Clone yields a fully separate
            // array; a null palette stays null.
            WorkingData.Fragments[i].Palette = (ValueTuple<string, int>[])WorkingData.Fragments[i].Palette?.Clone();
        }
    }

    /// <summary>
    /// Shows the tag's name from SkinTagsIdNameMap, or Unknown for an id it lacks. Choosing a
    /// different tag resets the skin name to the first part listed for it in
    /// PlayerSkinManager.Parts, so a name from the old tag is not kept.
    /// </summary>
    private static void CreateSkinTagCombo(ref int tag, ref string currentSkinName, string label)
    {
        // Retrieve the name from SkinTagsIdNameMap
        var tagName = SkinTagsIdNameMap.GetValueOrDefault(tag, "Unknown");

        ImGui.SetNextItemWidth(180);

        if (ImGui.BeginCombo(label, tagName, ImGuiComboFlags.NoArrowButton))
        {
            // Key is the id and value is the name
            foreach (var (id, name) in SkinTagsIdNameMap)
            {
                var isSelected = id == tag;

                if (ImGui.Selectable(name, isSelected))
                {
                    if (!isSelected)
                    {
                        tag = id;

                        currentSkinName = PlayerSkinManager.Parts[tag].First().Key;
                    }
                }

                if (isSelected)
                {
                    ImGui.SetItemDefaultFocus();
                }
            }
            ImGui.EndCombo();
        }
    }

    /// <summary>
    /// Lists the part names under the given tag; Parts is indexed by tag, so the tag must have an
    /// entry there.
    /// </summary>
    private static void CreateSkinNameCombo(int tag, ref string skinName, string label)
    {
        var skinParts = PlayerSkinManager.Parts[tag];

        ImGui.SetNextItemWidth(180);

        if (ImGui.BeginCombo(label, skinName, ImGuiComboFlags.NoArrowButton))
        {
            foreach (var (name, skinPart) in skinParts)
            {
                var isSelected = skinName == name;

                if (ImGui.Selectable(name, isSelected))
                {
                    if (!isSelected)
                    {
                        skinName = name;
                    }
                }

                if (isSelected)
                {
                    ImGui.SetItemDefaultFocus();
                }
            }
            ImGui.EndCombo();
        }
    }

    /// <summary>
    /// Picking a different palette id resets the row to 0, since a row chosen for the old palette
    /// may not exist in the new one.
    /// </summary>
    private static void CreatePaletteCombo(ref string currentPaletteId, ref int currentPaletteRow, string label)
    {
        ImGui.SetNextItemWidth(180);

        if (ImGui.BeginCombo(label, currentPaletteId, ImGuiComboFlags.NoArrowButton))
        {
            foreach (var paletteId in PaletteRowNames.Keys)
            {
                var isSelected = paletteId == currentPaletteId;

                if (ImGui.Selectable(paletteId, isSelected))
                {
                    if (!isSelected)
                    {
                        currentPaletteId = paletteId;
                        currentPaletteRow = 0;
                    }
                }

                if (isSelected)
                {
                    ImGui.SetItemDefaultFocus();
                }
            }
            ImGui.EndCombo();
        }
    }

    /// <summary>
    /// Draws one color button per row of the palette image and stores the clicked row in
    /// currentRow; nothing is drawn for an id missing from PalettesMap.
    /// </summary>
    private static void CreatePaletteColorSelect(string paletteId, ref int currentRow, string label)
    {
        if (!PlayerSkinManager.PalettesMap.TryGetValue(paletteId, out var paletteImagePath))
        {
            return;
        }

        var cached = GetRawImageCached(paletteImagePath);

        // Always same height
        var rows = cached.Colors.Length / cached.Width;

        ImGui.PushStyleColor(ImGuiCol.FrameBg, new System.Numerics.Vector4(0.9f, 0.88f, 0.88f, 1));

        for (var i = 0; i < rows; i++)
        {
            // Each button shows the mean color of its row: the row's pixels are summed as vectors,
            // then divided by the width.
            Vector4 color = Vector4.Zero;
            var row = i * cached.Width;
            for (var j = 0; j < cached.Width; j++)
            {
                color += new Color(cached.Colors[row + j]).ToVector4();
            }
            color /= cached.Width;

            // Buttons share a line and wrap every 15: rows 0, 15 and 30 each start a new line.
            if (i != 0 && i % 15 != 0)
            {
                ImGui.SameLine();
            }

            // Uses the named row from PaletteRowNames when one exists, else the number; the label
            // suffix keeps ImGui ids distinct between pickers.
            var rowName = PaletteRowNames.TryGetValue(paletteId, out var rowNames) && rowNames.TryGetValue(i, out var namedRow) ? namedRow : i.ToString();

            // Only rows other than the current one are clickable; the current row is drawn with a
            // highlighted frame instead.
            if (i != currentRow)
            {
                if (ImGui.ColorButton(rowName + label, color.ToNumerics(), ImGuiColorEditFlags.None, System.Numerics.Vector2.One * 18))
                {
                    currentRow = i;
                }
            }
            else
            {
                ImGui.PushStyleColor(ImGuiCol.FrameBg, new System.Numerics.Vector4(0.23f, 0.88f, 1f, 1));
                ImGui.ColorButton(rowName + label, color.ToNumerics(), ImGuiColorEditFlags.None, System.Numerics.Vector2.One * 18);
                ImGui.PopStyleColor();
            }
        }

        // Pops the frame color pushed before the loop; the selected row's own push is popped right
        // after its button.
        ImGui.PopStyleColor();
    }

    /// <summary>
    /// Lists every id in CharacterDisplayDataBase.DisplayDataMap and writes the clicked one into
    /// displayDataId.
    /// </summary>
    private static void CreateDisplayDataCombo(ref string displayDataId, string label)
    {
        ImGui.SetNextItemWidth(240);

        if (ImGui.BeginCombo(label, displayDataId, ImGuiComboFlags.NoArrowButton))
        {
            foreach (var (id, data) in CharacterDisplayDataBase.DisplayDataMap)
            {
                var isSelected = displayDataId == id;

                if (ImGui.Selectable(id, isSelected))
                    displayDataId = id;

                if (isSelected)
                    ImGui.SetItemDefaultFocus();
            }
            ImGui.EndCombo();
        }
    }

    /// <summary>
    /// Writes the working data as C# source for a CharacterDisplayDatas.Add call and copies it to
    /// the clipboard. Tags, palette ids and rows are written as named constants when the lookup
    /// tables know them, else as numbers or quoted strings; hideHair is written as a bare
    /// identifier.
    /// </summary>
    private static void ExportDisplayData()
    {
        StringBuilder sb = new();

        sb.AppendLine("CharacterDisplayDatas.Add(new CharacterDisplayData");
        sb.AppendLine("   {");
        sb.AppendLine($"       Id = \"{WorkingData.Id}\",");

        if (HideHair)
        {
            sb.AppendLine("       SpacTagsToHide = hideHair,");
        }

        sb.AppendLine("       Fragments = [");

        foreach (var fragment in WorkingData.Fragments)
        {
            var skinName = fragment.SkinName;
            var palette = fragment.Palette;

            var skinTag = SkinTagsIdNameMap.TryGetValue(fragment.SkinTag, out var skinTagName) ? "SkinTags." + skinTagName : fragment.SkinTag.ToString();

            // Null and empty
            if (palette == null || palette.Length == 0)
            {
                sb.AppendLine($"           new({skinTag}, \"{skinName}\"),");
            }
            // One palette
            else if (palette.Length == 1)
            {
                var (id, row) = palette[0];

                sb.AppendLine($"           new({skinTag}, \"{skinName}\", {GetPaletteIdString(id)}, {GetPaletteRowString(id, row)}),");
            }
            // Two palettes
            else if (palette.Length == 2)
            {
                var (id1, row1) = palette[0];
                var (id2, row2) = palette[1];

                sb.AppendLine($"           new({skinTag}, \"{skinName}\", {GetPaletteIdString(id1)}, {GetPaletteRowString(id1, row1)}, {GetPaletteIdString(id2)}, {GetPaletteRowString(id2, row2)}),");
            }
            else
            {
                // Three or more palettes are written as a tuple array, e.g. [(a, 1), (b, 2), (c,
                // 0), ]; C# accepts the trailing comma in collection expressions.
                sb.Append($"           new({skinTag}, \"{skinName}\", [");

                foreach (var (id, row) in palette)
                {
                    sb.Append("(");
                    sb.Append($"{GetPaletteIdString(id)}");
                    sb.Append(", ");
                    sb.Append($"{GetPaletteRowString(id, row)}");
                    sb.Append("), ");
                }

                sb.AppendLine("]),");
            }
        }

        sb.AppendLine("       ]");

        sb.Append("   });");

        CandideUI.Text.TextCopy.Clipboard.SetText(sb.ToString());
    }

    /// <summary>
    /// Known ids become PaletteIds constants; any other id is written as a quoted string literal.
    /// </summary>
    private static string GetPaletteIdString(string paletteId)
    {
        if (PaletteIdsNameMap.TryGetValue(paletteId, out var paletteName))
        {
            return "PaletteIds." + paletteName;
        }

        return "\"" + paletteId + "\"";
    }

    private static string GetPaletteRowString(string paletteId, int paletteRow)
    {
        // All three lookups must succeed to emit a class-dot-row constant: a metal row whose value
        // matches a MetalPaletteRows field becomes MetalPaletteRows plus that field's name, and
        // any other row is written as its number.
        if (PaletteIdToRowClass.TryGetValue(paletteId, out var className) &&
            PaletteRowNames.TryGetValue(paletteId, out var rowNameMap) &&
            rowNameMap.TryGetValue(paletteRow, out var rowName))
        {
            return className + "." + rowName;
        }

        return $"{paletteRow}";
    }

    /// <summary>
    /// Sets the hide list from the checkbox, then rebuilds the local player's skin from the
    /// character's appearance together with WorkingData.
    /// </summary>
    private static void Apply()
    {
        WorkingData.SpacTagsToHide = HideHair ? [6] : null;
        DisplayDatas.Clear();
        DisplayDatas.Add(WorkingData);

        PlayerSkinManager.ApplySkin(Globals.Game.PlayerController, GameState.LocalPlayer.Character.Character.Appearance, DisplayDatas);
    }

    /// <summary>
    /// Maps each field value to its field name. ToDictionary throws when two fields share a value,
    /// and since this runs during type initialization, such a clash fails the whole class.
    /// </summary>
    public static readonly Dictionary<int, string> SkinTagsIdNameMap = GetStaticClassFieldsStringInt(typeof(SkinTags)).ToDictionary(f => f.Item2, f => f.Item1);
    public static readonly Dictionary<string, string> PaletteIdsNameMap = GetStaticClassFieldsStringString(typeof(PaletteIds)).ToDictionary(f => f.Item2, f => f.Item1);

    // Each id has sub id:name
    public static readonly Dictionary<string, Dictionary<int, string>> PaletteRowNames = new()
    {
        { "metal", GetStaticClassFieldsStringInt(typeof(MetalPaletteRows)).ToDictionary(f => f.Item2, f => f.Item1) },
        { "leather", GetStaticClassFieldsStringInt(typeof(LeatherPaletteRows)).ToDictionary(f => f.Item2, f => f.Item1) },
        { "fabric", GetStaticClassFieldsStringInt(typeof(FabricPaletteRows)).ToDictionary(f => f.Item2, f => f.Item1) },
        { "details", GetStaticClassFieldsStringInt(typeof(DetailsPaletteRows)).ToDictionary(f => f.Item2, f => f.Item1) },
        { "weapon", GetStaticClassFieldsStringInt(typeof(WeaponPaletteRows)).ToDictionary(f => f.Item2, f => f.Item1) }
    };

    /// <summary>
    /// Class names used in exported row constants; an id must be in both this map and
    /// PaletteRowNames for its rows to export by name.
    /// </summary>
    public static readonly Dictionary<string, string> PaletteIdToRowClass = new()
    {
        { "metal", nameof(MetalPaletteRows) },
        { "leather", nameof(LeatherPaletteRows) },
        { "fabric", nameof(FabricPaletteRows) },
        { "details", nameof(DetailsPaletteRows) },
        { "weapon", nameof(WeaponPaletteRows) },
    };

    /// <summary>
    /// Reads every public static field of t as a name and value pair; the unboxing cast throws for
    /// a field whose value is not an int.
    /// </summary>
    private static IEnumerable<(string, int)> GetStaticClassFieldsStringInt(Type t)
    {
        return t.GetFields(BindingFlags.Static | BindingFlags.Public).Select(f => (f.Name, (int)f.GetValue(null)));
    }

    private static IEnumerable<(string, string)> GetStaticClassFieldsStringString(Type t)
    {
        return t.GetFields(BindingFlags.Static | BindingFlags.Public).Select(f => (f.Name, (string)f.GetValue(null)));
    }

    /// <summary>
    /// Static fields initialize in text order, so these defaults must stay below the maps they
    /// read, which would still be null above them. SkinTag starts at the first mapped tag and
    /// SkinName at that tag's first part.
    /// </summary>
    public static int SkinTag = PlayerSkinImgui.SkinTagsIdNameMap.First().Key;
    public static string SkinName = PlayerSkinManager.Parts[SkinTag].First().Key;
    public static bool HideHair = false;
    /// <summary>
    /// The New Palette picker starts at the first id in PaletteRowNames with row 0.
    /// </summary>
    public static string PaletteId = PlayerSkinImgui.PaletteRowNames.First().Key;
    public static int PaletteRow = 0;
    public static string LoadDisplayDataId = string.Empty;
}
