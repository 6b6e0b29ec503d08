using Calratec.GameModels;
using Calratec.Multiplayer.Services;

namespace Calratec;

/// <summary>
/// Saves the local character and the explored world map every AutoSaveInterval of (unpaused)
/// play, and at the next update after QueueSave, such as right after the player dies.
/// </summary>
public static class SaveSystem
{
    public static readonly TimeSpan AutoSaveInterval = TimeSpan.FromMinutes(5);

    private static double _secondsSinceSave;
    private static bool _saveQueued;

    public static void QueueSave() => _saveQueued = true;

    public static void Update(float dt)
    {
        _secondsSinceSave += dt;
        if (!_saveQueued && _secondsSinceSave < AutoSaveInterval.TotalSeconds)
        {
            return;
        }

        _saveQueued = false;
        _secondsSinceSave = 0;

        var save = ConnectService.State.Character;
        var character = GameState.LocalPlayer.Character;
        if (save == null || character == null)
        {
            return;
        }

        CharacterSaveManager.SaveCharacter(character.Character, save.SaveFileName, save.LoadedFromBackup, save.TimePlayedAtLoad);
        WorldMapSaveManager.SaveWorldMap();
    }
}
