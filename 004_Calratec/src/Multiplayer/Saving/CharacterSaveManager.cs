using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.Multiplayer.Services;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using ObteRa;
using ObteRa.Saving;
using Shared.Models.Items;
using Shared.Models.Player;

namespace Calratec;

/// <summary>
/// Reads and writes the local characters: one save file per character in the characters folder,
/// the save before it kept as a backup, and the skin picture the menus show.
/// </summary>
public static class CharacterSaveManager
{
    public readonly record struct CharacterSavePaths(string SaveFilePath, string BackupFilePath, string SkinSavePath);

    public static CharacterSavePaths GetCharacterSavePath(string saveFileName)
    {
        string folder = GamePathHelper.GetFolderPath(GameFolder.Characters);
        return new CharacterSavePaths(
            Path.Combine(folder, saveFileName + ".char"),
            Path.Combine(folder, saveFileName + ".back"),
            Path.Combine(folder, saveFileName + ".png"));
    }

    /// <summary>
    /// Reads the save, or the backup when the save is missing or cannot be read. Returns null when
    /// neither can be read.
    /// </summary>
    public static PlayerCharacterSaveModel? TryLoadCharacter(string saveFileName)
    {
        var paths = GetCharacterSavePath(saveFileName);
        var save = TryRead(paths.SaveFilePath);
        if (save == null)
        {
            save = TryRead(paths.BackupFilePath);
            if (save == null)
            {
                return null;
            }

            save.LoadedFromBackup = true;
        }

        save.SaveFileName = saveFileName;
        return save;
    }

    private static PlayerCharacterSaveModel? TryRead(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            using var stream = File.OpenRead(path);
            var deserializer = new CandideDeserializer(Globals.GraphicsDevice, Globals.ContentManager);
            return deserializer.Deserialize<PlayerCharacterSaveModel>(Globals.Reflection, stream);
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Could not read character file '{path}':\n{e}");
            return null;
        }
    }

    /// <summary>
    /// Writes the save as it is; the save it replaces becomes the backup.
    /// </summary>
    public static Task SaveCharacterData(PlayerCharacterSaveModel save)
    {
        return Write(save, true);
    }

    /// <summary>
    /// Saves the character with what this client holds of it: its inventories, the per-world flags,
    /// the hot bar and the time played. A character that was loaded from its backup keeps that
    /// backup, since the save it would replace it with is the one that could not be read.
    /// </summary>
    public static Task SaveCharacter(PlayerCharacterModel character, string saveFileName, bool loadedFromBackup, double timePlayedAtLoad)
    {
        double timePlayed = timePlayedAtLoad + PlayerGameState.TimePlayedInSession;
        character.TimePlayed = timePlayed;
        character.LastPlayedDateTime = DateTime.Now;

        var loaded = ConnectService.State.Character;
        var save = new PlayerCharacterSaveModel
        {
            SaveFileName = saveFileName,
            // The inventories it was loaded with, until the client has them again (a full game
            // state empties them; the answer to the inventory request brings them back).
            Inventory = loaded.Inventory,
            Money = loaded.Money,
            Equipment = loaded.Equipment,
            SecondaryEquipment = loaded.SecondaryEquipment,
            CharacterModel = character,
            TimePlayedAtLoad = timePlayed,
            PlayerWorldFlagsFloats = PlayerGameState.PlayerWorldFlagsFloats,
            PlayerWorldFlagsStrings = PlayerGameState.PlayerWorldFlagsStrings,
            PlayerWorldFlagsBooleans = PlayerGameState.PlayerWorldFlagsBooleans,
            SavedFurniture = PlayerGameState.FurnitureAmounts,
            WorshipOfferedItemAmounts = PlayerGameState.WorshipOfferedItemAmounts,
            TrackedQuestId = PlayerGameState.TrackedQuestId,
            AnalyticsFirsts = PlayerGameState.Analytics.FirstsTracker,
            AnalyticsAggregates = PlayerGameState.Analytics.CharacterAggregatedStats
        };

        if (GameState.ActiveInventories.TryGetValue(character.CharacterInventoryModel.InventoryId, out var inventory))
        {
            save.Inventory = inventory.Model.InventorySlots;
            save.Money = (int)(inventory.Model.Money ?? 0);
        }
        if (GameState.ActiveInventories.TryGetValue(character.CharacterInventoryModel.EquipmentInventoryId, out var equipment))
        {
            save.Equipment = equipment.Model.InventorySlots;
        }
        if (GameState.ActiveInventories.TryGetValue(character.CharacterInventoryModel.SecondaryEquipmentInventoryId, out var secondaryEquipment))
        {
            save.SecondaryEquipment = secondaryEquipment.Model.InventorySlots;
        }

        foreach (var slot in PlayerGameState.HotBar)
        {
            save.SavedHotBar.Add(slot == null ? null : new HotBarSaveModel { Type = slot.Type, Id = slot.Id });
        }

        return Write(save, !loadedFromBackup);
    }

    /// <summary>
    /// The first character, by file name, whose save can be read.
    /// </summary>
    public static PlayerCharacterSaveModel? GetFirstCharacter()
    {
        var directory = new DirectoryInfo(GamePathHelper.GetFolderPath(GameFolder.Characters));
        foreach (var file in directory.EnumerateFiles("*.char").OrderBy(f => f.Name, StringComparer.Ordinal))
        {
            if (TryLoadCharacter(Path.GetFileNameWithoutExtension(file.Name)) is { } save)
            {
                return save;
            }
        }

        return null;
    }

    /// <summary>
    /// The first saved world, by folder name, whose description can be read.
    /// </summary>
    public static GameDescription? GetQuickSinglePlayerWorld()
    {
        var directory = new DirectoryInfo(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds));
        foreach (var world in directory.EnumerateDirectories().OrderBy(d => d.Name, StringComparer.Ordinal))
        {
            if (!world.EnumerateFiles().Any())
            {
                continue;
            }

            try
            {
                if (GameSaveManager.LoadGameDescriptionFromDirectory(world.FullName) is { } description)
                {
                    return description;
                }
            }
            catch (Exception e)
            {
                WarningHelper.Warning($"Could not read world '{world.FullName}':\n{e}");
            }
        }

        return null;
    }

    /// <summary>
    /// Serializes on the calling thread, so the state is taken as it is now, and writes the file
    /// on a worker.
    /// </summary>
    private static Task Write(PlayerCharacterSaveModel save, bool keepPreviousAsBackup)
    {
        var paths = GetCharacterSavePath(save.SaveFileName);
        byte[] bytes;
        using (var memory = new MemoryStream())
        {
            new CandideSerializer().Serialize(Globals.Reflection, memory, save);
            bytes = memory.ToArray();
        }

        return Task.Run(() =>
        {
            if (keepPreviousAsBackup && File.Exists(paths.SaveFilePath))
            {
                File.Copy(paths.SaveFilePath, paths.BackupFilePath, true);
            }

            File.WriteAllBytes(paths.SaveFilePath, bytes);
        });
    }
}
