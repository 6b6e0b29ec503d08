/*
 * Records which tutorials the player has found and finished, plus whether tutorials are shown,
 * saved to tutorial.json. One dictionary carries both states: a present key means found, and a
 * true value means done. The tutorials in BaseTutorials are pre-marked done both in defaults and
 * after ResetTutorials. ApplySettings hands off to NewTutorialManager once settings are loaded.
 */
using Calratec.CandideUI.Tutorial;

namespace Calratec.UserSettings;

public class TutorialUserSettings : UserSettingsCategory<TutorialUserSettings>
{
    protected override string GetSettingsFilePath()
    {
        return "tutorial.json";
    }

    /// <summary>
    /// C# runs this initializer before the base constructor calls SetDefault, so the dictionary
    /// exists when defaults fill it.
    /// </summary>
    public Dictionary<Tutorials, bool> ExploredTutorialSteps { get; set; } = new();

    public static readonly Tutorials[] BaseTutorials =
    [
        Tutorials.Introduction,
        Tutorials.ChopWood,
        Tutorials.FirstSetOfTools,
        Tutorials.SplitStack
    ];

    private bool _showTutorial;

    public bool ShowTutorial
    {
        get => _showTutorial;
        set
        {
            if(_showTutorial == value)
                return;

            _showTutorial = value;
            HasChanges = true;
        }
    }

    /// <summary>
    /// Check if a tutorial is complete.
    /// </summary>
    public bool IsTutorialDone(Tutorials tutorial) => ExploredTutorialSteps.GetValueOrDefault(tutorial);

    
    /// <summary>
    /// Check if a tutorial is already found, regardless if it has been completed.
    /// </summary>
    public bool IsTutorialFound(Tutorials tutorial) => ExploredTutorialSteps.ContainsKey(tutorial);

    /// <summary>
    /// Set a tutorial as being found.
    /// </summary>
    public void SetTutorialFound(Tutorials tutorial)
    {
        // TryAdd keeps an existing entry, so finding a tutorial never clears its done flag, and
        // HasChanges is set only for a new entry.
        if (!ExploredTutorialSteps.TryAdd(tutorial, false))
        {
            return;
        }
        HasChanges = true;
    }
    
    /// <summary>
    /// Set a tutorial as being complete.
    /// </summary>
    public void SetTutorialDone(Tutorials tutorial)
    {
        // Adds or overwrites, so a done tutorial also counts as found; HasChanges is set even if
        // it was already done.
        ExploredTutorialSteps[tutorial] = true;
        HasChanges = true;
    }

    /// <summary>
    /// Reset all tutorial steps. Should be followed with restarting tutorial manager.
    /// </summary>
    public void ResetTutorials()
    {
        ExploredTutorialSteps.Clear();
        foreach (var baseTutorial in BaseTutorials)
        {
            ExploredTutorialSteps.Add(baseTutorial, true);
        }
        HasChanges = true;
    }

    protected override TutorialUserSettings CreateDefault()
    {
        var settings = new TutorialUserSettings();
        settings.SetDefault();
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();
        ExploredTutorialSteps.Clear();
        foreach (var baseTutorial in BaseTutorials)
        {
            ExploredTutorialSteps.Add(baseTutorial, true);
        }

        _showTutorial = true;
    }

    public override TutorialUserSettings Clone()
    {
        var tutorialUserSettings = new TutorialUserSettings
        {
            IsDefault = IsDefault,
            _showTutorial = ShowTutorial
        };

        // Entries go into the clone's own dictionary, so later edits to either one leave the other
        // unchanged.
        foreach (var valueTuple in ExploredTutorialSteps)
        {
            tutorialUserSettings.ExploredTutorialSteps[valueTuple.Key] = valueTuple.Value;
        }

        return tutorialUserSettings;
    }

    public override void Load(TutorialUserSettings settings)
    {
        base.Load(settings);

        ShowTutorial = settings.ShowTutorial;
        // Clearing first makes the dictionary hold exactly the source's entries afterwards,
        // without sharing the source's dictionary.
        ExploredTutorialSteps.Clear();
        foreach (var valueTuple in settings.ExploredTutorialSteps)
        {
            ExploredTutorialSteps[valueTuple.Key] = valueTuple.Value;
        }
    }

    public override void ApplySettings()
    {
        NewTutorialManager.OnTutorialSettingsLoaded();
    }
}
