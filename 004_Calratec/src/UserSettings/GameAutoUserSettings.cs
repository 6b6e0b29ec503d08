/*
 * Remembers whether the minimap was open, stores it in game_auto.json, and reapplies it to the
 * world map when one exists.
 */
using Calratec.World;

namespace Calratec.UserSettings;

public class GameAutoUserSettings : UserSettingsCategory<GameAutoUserSettings>
{
    private bool _miniMapOpen;

    protected override string GetSettingsFilePath()
    {
        return "game_auto.json";
    }

    public bool MiniMapOpen
    {
        get => _miniMapOpen;
        set
        {
            // Equal values return early, so HasChanges marks only real changes.
            if (_miniMapOpen == value)
            {
                return;
            }

            _miniMapOpen = value;
            HasChanges = true;
        }
    }

    protected override GameAutoUserSettings CreateDefault()
    {
        GameAutoUserSettings settings = new();
        settings.SetDefault();
        
        return settings;
    }

    public override GameAutoUserSettings Clone()
    {
        return new GameAutoUserSettings
        {
            IsDefault = IsDefault,
            _miniMapOpen = MiniMapOpen
        };
    }

    public override void ApplySettings()
    {
        WorldMap worldMap = ExteriorWorldHandler.WorldMap;

        if (worldMap != null)
        {
            //Open the world map
            if (MiniMapOpen && worldMap.Mode == WorldMap.WorldMapMode.Hidden)
            {
                worldMap.Mode = WorldMap.WorldMapMode.Minimap;
            }
            else if (!MiniMapOpen && worldMap.Mode != WorldMap.WorldMapMode.Hidden)
            {
                worldMap.Mode = WorldMap.WorldMapMode.Hidden;
            }
        }
    }

    protected override void SetDefault()
    {
        base.SetDefault();

        _miniMapOpen = true;
    }

    public override void Load(GameAutoUserSettings settings)
    {
        base.Load(settings);

        // Load writes the field directly, so a loaded value does not raise HasChanges.
        _miniMapOpen = settings.MiniMapOpen;
    }
}
