/*
 * Provides the shared load, save and default cycle for settings categories, each stored as one
 * JSON file in the settings folder. A subclass supplies the file name, a default instance, Clone
 * and ApplySettings, and extends SetDefault and Load for its own fields. Loading either
 * deserializes the file or falls back to defaults, then applies; saving writes the whole object
 * and clears HasChanges.
 */
using System.Text.Json;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Helpers;

namespace Calratec.UserSettings;

public class CandideUserSettingsException : Exception
{
    public CandideUserSettingsException(string message) : base(message)
    {
    }
}

public abstract class UserSettingsCategory<T>
{
    public bool IsDefault;
    public bool HasChanges;

    protected abstract string GetSettingsFilePath();
    protected abstract T CreateDefault();
    public abstract T Clone();
    public abstract void ApplySettings();

    /// <summary>
    /// SetDefault is virtual and runs here, before the subclass constructor body; HasChanges is
    /// cleared afterwards so a fresh instance counts as unchanged.
    /// </summary>
    protected UserSettingsCategory()
    {
        SetDefault();
        HasChanges = false;
    }

    public static void SaveToFile(T s)
    {
        if (Globals.CreatorMode)
        {
            return;
        }
        
        if(s is not UserSettingsCategory<T> category)
            return;

        // An unsaved change marks the stored copy as non-default, and this is set before
        // serializing so the file records IsDefault false.
        if (category.HasChanges)
        {
            category.IsDefault = false;
        }
        
        using var fs = File.Open(Path.Combine(GamePathHelper.GetFolderPath(GameFolder.Settings, true), category.GetSettingsFilePath()), FileMode.Create, FileAccess.Write);
        JsonSerializer.Serialize(fs, s, GameUserSettings.JsonSerializerOptions);
        category.HasChanges = false;
    }

    public void LoadFromFileAndApply()
    {
        try
        {
            using var fs = File.Open(Path.Combine(GamePathHelper.GetFolderPath(GameFolder.Settings, true), GetSettingsFilePath()), FileMode.Open, FileAccess.Read);
            // A null result or any exception, including a missing file, falls through to the
            // default path below.
            if (JsonSerializer.Deserialize<T>(fs, GameUserSettings.JsonSerializerOptions) is { } state)
            {
                Load(state);
                IsDefault = false;
                ApplySettings();
                return;
            }
        }
        catch (Exception e)
        {
            WarningHelper.Warning($"Failed to load {typeof(T).Name}, generating default settings, {e}.");
        }

        Load(CreateDefault());
        ApplySettings();
    }

    public void ResetToDefault()
    {
        Load(CreateDefault());
    }

    protected virtual void SetDefault()
    {
        IsDefault = true;
    }
    
    public virtual void Load(T settings)
    {
        // A null argument also fails this pattern and throws.
        if (settings is not UserSettingsCategory<T> otherSettings)
        {
            throw new CandideUserSettingsException("Wrong type in Load");
        }

        IsDefault = otherSettings.IsDefault;
    }
}
