using System.Reflection;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Server;
using Shared.Models.Items;

namespace ObteRa.Saving;

/// <summary>
/// Saves and loads worlds. A world's folder holds its description ("description") and its game
/// state ("game_state"; the state before the last save is kept as "game_state_backup"). The game
/// state is every field of ServerGameState by name, so a save read by a later version keeps what
/// both know. Saves asked for while the server runs are made between two of its updates.
/// </summary>
public static class GameSaveManager
{
    public const string GameStateFileName = "game_state";
    public const string GameStateBackupFileName = "game_state_backup";
    public const string DescriptionFileName = "description";
    public static readonly TimeSpan AutoSaveInterval = TimeSpan.FromMinutes(10);

    public static bool AutoSaveEnabled;

    private static readonly object SaveLock = new();
    private static (string Folder, bool AttemptBackup)? _queuedSave;
    private static TimeSpan _sinceLastSave;

    /// <summary>
    /// A world's name names its folder: it may not be empty, start with a space, hold a dot or a
    /// character that a file name can't.
    /// </summary>
    public static bool CheckIsInvalidWorldName(string? name)
    {
        return string.IsNullOrWhiteSpace(name) || name.StartsWith(' ') || name.Contains('.')
               || name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1;
    }

    /// <summary>
    /// The description of the world saved in the folder; null when it has none. A world whose game
    /// state is lost but whose backup is there is loaded from the backup.
    /// </summary>
    public static GameDescription? LoadGameDescriptionFromDirectory(string folder)
    {
        string path = Path.Combine(folder, DescriptionFileName);
        if (!File.Exists(path))
        {
            return null;
        }

        GameDescription description;
        using (FileStream stream = File.OpenRead(path))
        {
            description = (GameDescription)new CandideDeserializer(null!, null!).Deserialize<object>(CandideReflection.Instance, stream);
        }

        description.FolderPath = folder;
        description.LoadedFromBackup = !File.Exists(Path.Combine(folder, GameStateFileName))
                                       && File.Exists(Path.Combine(folder, GameStateBackupFileName));
        return description;
    }

    /// <summary>
    /// Puts the saved game state in ServerGameState. False, with a warning, when the file can't be
    /// read.
    /// </summary>
    public static bool LoadGameFromFile(GameDescription description, string gameStateFilePath)
    {
        Dictionary<string, object?> state;
        try
        {
            using FileStream stream = File.OpenRead(gameStateFilePath);
            state = (Dictionary<string, object?>)new CandideDeserializer(null!, null!).Deserialize<object>(CandideReflection.Instance, stream);
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Could not load the game state {gameStateFilePath}:\n{e}");
            return false;
        }

        foreach (FieldInfo field in SavedFields())
        {
            if (state.TryGetValue(field.Name, out object? value) && (value == null || field.FieldType.IsInstanceOfType(value)))
            {
                field.SetValue(null, value);
            }
        }

        // The state is written in one go, so an item in an inventory is written in its slot and its
        // entry in ItemInstances, written after it, is read back empty: the entry is the slot's item.
        foreach (ItemInstanceModel item in ServerGameState.Inventories.Values.SelectMany(inventory => inventory.InventorySlots).OfType<ItemInstanceModel>())
        {
            ServerGameState.ItemInstances[item.Id] = item;
        }

        ServerGlobals.CurrentGameDescription = description;
        _sinceLastSave = TimeSpan.Zero;
        return true;
    }

    /// <summary>
    /// The files of the game state as it is now, by their name in the world's folder; as the
    /// backup's with backup. The server's own state is brought up to date first
    /// (before-servergamestate-saved: the active dungeons' kills and cleared state).
    /// </summary>
    public static List<(string filePath, object dataObject)> SaveGameState(bool backup)
    {
        BaseServer.Instance.ServerEventBusManager.SendEvent("before-servergamestate-saved", ServerGlobals.CurrentGameDescription, true);
        var state = new Dictionary<string, object?>();
        foreach (FieldInfo field in SavedFields())
        {
            state[field.Name] = field.GetValue(null);
        }

        return [(backup ? GameStateBackupFileName : GameStateFileName, state)];
    }

    /// <summary>
    /// Writes a world just made into its folder, with its description. onError is called when it
    /// can't be written.
    /// </summary>
    public static void SaveNewGameToDirectory(string folder, GameDescription description, List<(string filePath, object dataObject)> data, Action? onError)
    {
        try
        {
            Directory.CreateDirectory(folder);
            WriteFiles(folder, Serialize(data, description));
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Could not save the new world to {folder}:\n{e}");
            onError?.Invoke();
        }
    }

    /// <summary>
    /// Has the running server save the world into the folder after its current update; with
    /// attemptBackup the state saved before is kept as the backup. Without forceSave the save is
    /// made only when saving on its own is on.
    /// </summary>
    public static void QueueSave(string folder, bool forceSave, bool attemptBackup)
    {
        if (!forceSave && !AutoSaveEnabled)
        {
            return;
        }

        lock (SaveLock)
        {
            _queuedSave = (folder, attemptBackup);
        }
    }

    /// <summary>
    /// Saves the world into the folder on a worker thread (the server has stopped), telling the
    /// steps: 0 when the state is being read, 1 when it is being written, 2 when it is saved.
    /// </summary>
    public static Task SaveWithCallbacks(string folder, Action<int>? stepCallback)
    {
        return Task.Run(() =>
        {
            stepCallback?.Invoke(0);
            ServerGlobals.CurrentGameDescription.LastPlayed = DateTime.UtcNow;
            List<(string, byte[])> files = Serialize(SaveGameState(false), ServerGlobals.CurrentGameDescription);
            stepCallback?.Invoke(1);
            lock (SaveLock)
            {
                KeepBackup(folder);
                WriteFiles(folder, files);
            }

            stepCallback?.Invoke(2);
        });
    }

    /// <summary>
    /// Called by the server between its updates: makes the save asked for, and every
    /// AutoSaveInterval one of its own when saving on its own is on.
    /// </summary>
    public static void Update(TimeSpan elapsed)
    {
        _sinceLastSave += elapsed;
        (string Folder, bool AttemptBackup)? save;
        lock (SaveLock)
        {
            save = _queuedSave;
            _queuedSave = null;
        }

        if (save == null && AutoSaveEnabled && _sinceLastSave >= AutoSaveInterval && !string.IsNullOrEmpty(ServerGlobals.SaveGamePath))
        {
            save = (ServerGlobals.SaveGamePath, true);
        }

        if (save is not { } queued)
        {
            return;
        }

        _sinceLastSave = TimeSpan.Zero;
        ServerGlobals.CurrentGameDescription.LastPlayed = DateTime.UtcNow;
        List<(string, byte[])> files = Serialize(SaveGameState(false), ServerGlobals.CurrentGameDescription);
        Task.Run(() =>
        {
            try
            {
                lock (SaveLock)
                {
                    if (queued.AttemptBackup)
                    {
                        KeepBackup(queued.Folder);
                    }

                    WriteFiles(queued.Folder, files);
                }
            }
            catch (Exception e)
            {
                WarningHelper.Warning($"Could not save the world to {queued.Folder}:\n{e}");
            }
        });
    }

    private static IEnumerable<FieldInfo> SavedFields()
    {
        return typeof(ServerGameState).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(field => !field.IsInitOnly && !field.IsLiteral && field.GetCustomAttribute<UnmanagedAttribute>() == null);
    }

    private static List<(string, byte[])> Serialize(List<(string filePath, object dataObject)> data, GameDescription description)
    {
        var files = new List<(string, byte[])>(data.Count + 1) { (DescriptionFileName, Serialize(description)) };
        foreach (var (filePath, dataObject) in data)
        {
            files.Add((filePath, Serialize(dataObject)));
        }

        return files;
    }

    private static byte[] Serialize(object data)
    {
        using var stream = new MemoryStream();
        new CandideSerializer().Serialize<object>(CandideReflection.Instance, stream, data);
        return stream.ToArray();
    }

    /// <summary>
    /// The game state saved before becomes the backup.
    /// </summary>
    private static void KeepBackup(string folder)
    {
        string gameState = Path.Combine(folder, GameStateFileName);
        if (File.Exists(gameState))
        {
            File.Copy(gameState, Path.Combine(folder, GameStateBackupFileName), true);
        }
    }

    private static void WriteFiles(string folder, List<(string, byte[])> files)
    {
        Directory.CreateDirectory(folder);
        foreach (var (fileName, bytes) in files)
        {
            File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
        }
    }
}
