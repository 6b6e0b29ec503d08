/*
 * Stores the chosen language code in localization.json, limited to the keys of
 * Globals.SupportedLanguageCodes, and hands it to Globals.SetLanguageCode when applied. Defaults
 * come from the current culture.
 */
using NLua.Exceptions;
using System.Globalization;

namespace Calratec.UserSettings;

public class LocalizationUserSettings : UserSettingsCategory<LocalizationUserSettings>
{
    /// <summary>
    /// Starts as "en" until SetDefault or Load replaces it.
    /// </summary>
    private string _languageCode = "en";

    protected override string GetSettingsFilePath()
    {
        return "localization.json";
    }

    public string LanguageCode
    {
        get => _languageCode;
        set
        {
            // An unsupported code becomes "en" before the comparison. Load therefore cannot store
            // an unknown code, and setting one while "en" is active changes nothing.
            if (!Globals.SupportedLanguageCodes.ContainsKey(value))
            {
                value = "en";
            }

            if (_languageCode == value)
            {
                return;
            }

            _languageCode = value;
            HasChanges = true;
        }
    }

    protected override LocalizationUserSettings CreateDefault()
    {
        LocalizationUserSettings settings = new();
        settings.SetDefault();
        
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();

        // The full culture name is tried first, for example "de-DE" as "de_DE", then the first key
        // of its language, for example "de_DE" for "de-AT"; if neither matches a supported key,
        // "en" is used.
        _languageCode = CultureInfo.CurrentCulture.Name.Replace('-', '_');

        if (!Globals.SupportedLanguageCodes.ContainsKey(_languageCode))
        {
            _languageCode = Globals.SupportedLanguageCodes.Keys.FirstOrDefault(k => k.Split('_')[0] == CultureInfo.CurrentCulture.TwoLetterISOLanguageName) ?? _languageCode;
        }

        if (!Globals.SupportedLanguageCodes.ContainsKey(_languageCode))
        {
            _languageCode = "en";
        }
    }

    public override LocalizationUserSettings Clone()
    {
        // Copies the field directly, skipping the setter's check.
        return new LocalizationUserSettings
        {
            IsDefault = IsDefault,
            _languageCode = LanguageCode
        };
    }

    public override void Load(LocalizationUserSettings settings)
    {
        base.Load(settings);

        LanguageCode = settings.LanguageCode;
    }

    public override void ApplySettings()
    {
        // Applying only forwards the stored code, which the setter or SetDefault has already
        // limited to a supported key.
        Globals.SetLanguageCode(LanguageCode);
    }
}
