/*
 * Lets the player name, size and seed a new world, then runs world generation and saving while
 * showing progress in the same window. The constructor builds the settings panel. The create
 * button calls SaveNewWorld, which validates the name, swaps in a progress view, builds the
 * GameDescription and generation config, and starts a WorldGenerationManager that reports through
 * GeneratorProgressCallback. Completion is found by polling. InternalDraw watches the generator
 * thread and calls FinishGenerating, which saves on a background task. Update leaves the window
 * when generation is stopped or crashes, or when the save task completes, and _isGeneratingWorld,
 * _generator and _saveTask carry the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.Input;
using Calratec.GameModels.Helpers;
using Calratec.Graphics;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.Game;
using ObteRa.Saving;
using ObteRa.ServerManagers;
using ObteRa.World.Generation;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps;

public class CreateWorldWindow : AbstractStepsWindow {
    /// <summary>
    /// Created in SaveNewWorld and null until the player presses create; Update uses that null to
    /// decide whether the close key simply leaves the window.
    /// </summary>
    private WorldGenerationManager? _generator;
    /// <summary>
    /// Both set in SaveNewWorld before generation starts and read later by the background save in
    /// FinishGenerating, which relies on them being non-null.
    /// </summary>
    private string? _worldDirectoryPath;
    private GameDescription? _gameDescription;
    /// <summary>
    /// Background save started by FinishGenerating; once it completes, InternalDraw shows the
    /// outcome and Update leaves the window.
    /// </summary>
    private Task? _saveTask;
    /// <summary>
    /// Raised once generation has started and cleared by FinishGenerating; InternalDraw and Update
    /// poll the generator thread only while it is set, and after a stop or crash it stays set until
    /// the window is left.
    /// </summary>
    private bool _isGeneratingWorld;

    private readonly CandideTextInputBox _worldNameInput;
    private readonly CandideValueSpinner<GameDescription.WorldSize> _worldSizeSpinner;
    private readonly CandideTextInputBox _seedInput;
    /// <summary>
    /// These three debug checkboxes and the biome spinner are created only when Globals.Debug is
    /// set and stay null otherwise, so SaveNewWorld reads them only under the same check.
    /// </summary>
    private readonly CalratecCheckboxLabel _skipWorldGenCheckbox;
    private readonly CalratecCheckboxLabel _singleBiomeGenCheckbox;
    private readonly CandideValueSpinner<string> _singleBiomeSelect;
    private readonly CalratecCheckboxLabel _proceduralEntityGenCheckbox;
    private readonly CandideHorizontalProgressBar _progressBar = new() {
        Width = 200, 
        HorizontalAlignment = HorizontalAlignment.Center, 
        Margin = new CandideThickness(0, 12, 0, 16), 
    };
    private readonly CandideTextLabel _progressText = new() {Width = 400, TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center, Margin = new CandideThickness(0, 8, 0, 0)};
    private readonly CandideIconLabelButton _saveBtn;
    private readonly CandideIconLabelButton _backButton;
    private readonly CandideVerticalStackPanel _createMenuPanel;

    public CreateWorldWindow() : base(false) {
        StepsTitle = StringDefinitions.GetString("MainMenu_Process_CreateAWorld");
        _backButton = new CandideIconLabelButton("arrow:left", IconFlag.Default, 50) {
            StringId = "Ui_Back", 
            Margin = new CandideThickness(0, 12, 0, 0), 
            OnClickAction = MainMenuUi.Controller.Back
        };

        _createMenuPanel = new CandideVerticalStackPanel {
            HorizontalAlignment = HorizontalAlignment.Stretch, 
            DefaultColumnProportion = Proportion.Fill, 
            Width = 240, 
            Margin = new CandideThickness(0, 12, 0, 0),
        };

        _saveBtn = new CandideIconLabelButton("save", IconFlag.Default, 80) {
            StringId = "CreateWorld_Create", 
            HorizontalAlignment = HorizontalAlignment.Center, 
            OnClickAction = SaveNewWorld, 
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
        };
        
        CandideGrid worldNameGrid = new CandideGrid {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        worldNameGrid.ColumnsProportions.Add(new Proportion(ProportionType.Fill));
        worldNameGrid.ColumnsProportions.Add(new Proportion(ProportionType.Auto));

        _worldNameInput = new CandideTextInputBox {
            Background = Color.Black, 
            HorizontalAlignment = HorizontalAlignment.Stretch, 
            Padding = new CandideThickness(4, 2),
            Margin = new CandideThickness(0, 4),
            MaxLength = 32,
            Text = CitizenNameServerManager.GetRandomName("town").GetTranslation(),
        };
        // Cancels an edit before it lands if the new text has a character invalid in file names,
        // any '.', or a leading space, because the name becomes a folder name in SaveNewWorld;
        // typing '/' into 'a' is rejected.
        _worldNameInput.ValueChanging += (_, valueChangeArgs) => {
            // should be a better way to check valid file names than this
            if (valueChangeArgs.NewValue.IndexOfAny(Path.GetInvalidFileNameChars()) != -1 || 
                valueChangeArgs.NewValue.IndexOf('.') != -1 || valueChangeArgs.NewValue.StartsWith(' ')) {
                valueChangeArgs.Cancel = true;
            }
        };
        // The save button follows GameSaveManager's own name check on every accepted change, so it
        // stays disabled while that check fails.
        _worldNameInput.TextChanged += (_, textChangedArgs) => {
            _saveBtn.Enabled = !GameSaveManager.CheckIsInvalidWorldName(textChangedArgs.NewValue);
        };
        
        worldNameGrid.AddChild(_worldNameInput);
        var worldNameRandomBtn = new CandideIconButton("dice", IconFlag.None) {
            Margin = new CandideThickness(2, 0, 0, 0), 
            VerticalAlignment = VerticalAlignment.Center, 
            HorizontalAlignment = HorizontalAlignment.Right, 
            GridColumn = 1, 
            Enabled = true, 
            OnClickAction = () => {
                _worldNameInput.Text = CitizenNameServerManager.GetRandomName("town").GetTranslation();
            },
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
        };
        worldNameGrid.AddChild(worldNameRandomBtn);
        _createMenuPanel.AddChild(worldNameGrid);

        _createMenuPanel.AddChild(new CandideTextLabel { StringId = "CreateWorld_SizeField" });

        // Tiny is offered only in debug builds, and every build starts on Medium.
        ValueSpinnerValue<GameDescription.WorldSize> worldSizeTiny = new() { Name = StringDefinitions.GetString("CreateWorld_Tiny"), Value = GameDescription.WorldSize.Tiny };
        ValueSpinnerValue<GameDescription.WorldSize> worldSizeSmall = new() { Name = StringDefinitions.GetString("CreateWorld_Small"), Value = GameDescription.WorldSize.Small };
        ValueSpinnerValue<GameDescription.WorldSize> worldSizeMedium = new() { Name = StringDefinitions.GetString("CreateWorld_Medium"), Value = GameDescription.WorldSize.Medium };
        ValueSpinnerValue<GameDescription.WorldSize> worldSizeLarge = new() { Name = StringDefinitions.GetString("CreateWorld_Large"), Value = GameDescription.WorldSize.Large };
        IReadOnlyCollection<ValueSpinnerValue<GameDescription.WorldSize>> worldSizes = Globals.Debug ? 
            new []{worldSizeTiny, worldSizeSmall, worldSizeMedium, worldSizeLarge} : 
            new []{worldSizeSmall, worldSizeMedium, worldSizeLarge};
        _worldSizeSpinner = new CandideValueSpinner<GameDescription.WorldSize>(worldSizes) {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(4, 2),
            Margin = new CandideThickness(0, 4),
            OnClickLeftOrRightSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
        };
        _createMenuPanel.AddChild(_worldSizeSpinner);
        _worldSizeSpinner.Value = worldSizeMedium;
        
        _createMenuPanel.AddChild(new CandideTextLabel { StringId = "CreateWorld_SeedField" });
        // The default seed hashes the current Unix time in seconds and masks off the top bit, so
        // the text is always a non-negative number no larger than 2147483647 and parses back into
        // an int.
        _seedInput = new CandideTextInputBox {
            Text = (0x7FFFFFFFu & TileRandom.Hash((uint) DateTimeOffset.UtcNow.ToUnixTimeSeconds())).ToString(), 
            Background = Color.Black, 
            HorizontalAlignment = HorizontalAlignment.Stretch, 
            Padding = new CandideThickness(4, 2),
            Margin = new CandideThickness(0, 4),
            MaxLength = 32,
        };
        _createMenuPanel.AddChild(_seedInput);

        if (Globals.Debug) {
            _skipWorldGenCheckbox = new CalratecCheckboxLabel(CheckboxType.Small) {
                Text = StringDefinitions.GetString("CreateWorld_FlatWorld"), 
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(4, 2),
                Margin = new CandideThickness(0, 4),

            };
            _createMenuPanel.AddChild(_skipWorldGenCheckbox);
            
            _singleBiomeGenCheckbox = new CalratecCheckboxLabel(CheckboxType.Small) {
                Text = StringDefinitions.GetString("CreateWorld_SingleBiome"), 
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(4, 2),
                Margin = new CandideThickness(0, 4),
            };
            _createMenuPanel.AddChild(_singleBiomeGenCheckbox);
            _singleBiomeSelect = new CandideValueSpinner<string>(BiomeDataBase.Data.Select(pair => new ValueSpinnerValue<string> { Name = pair.Key, Value = pair.Key }).ToArray()) {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(4, 2),
                Margin = new CandideThickness(0, 4),
                Visible = false,
                OnClickLeftOrRightSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
            };
            _createMenuPanel.AddChild(_singleBiomeSelect);
            // The biome spinner starts hidden and is shown only while the single-biome box is
            // checked.
            _singleBiomeGenCheckbox.Checkbox.Toggled += (_, b) => _singleBiomeSelect.Visible = b;
            
            // Shown disabled and unchecked, so SaveNewWorld reads it as off.
            _proceduralEntityGenCheckbox = new CalratecCheckboxLabel(CheckboxType.Small) {
                Text = StringDefinitions.GetString("CreateWorld_ProceduralWorldGeneration"), 
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(4, 2),
                Margin = new CandideThickness(0, 4),
                Checkbox = {IsToggledOn = false},
                Enabled = false
            };
            _createMenuPanel.AddChild(_proceduralEntityGenCheckbox);
        }
        
        _createMenuPanel.AddChild(_saveBtn);
        _createMenuPanel.AddChild(_backButton);
        MainPanel.AddChild(_createMenuPanel);
    }

    /// <summary>
    /// Replaces the settings panel with the progress label, a zeroed bar and a cancel button, and
    /// titles the window with the world name; the back button is hidden so generation is left only
    /// through cancel or the close key.
    /// </summary>
    private void ShowGeneratingUi() {
        _backButton.Visible = false;
        string worldName = _worldNameInput.Text;
        StepsTitle = worldName;

        MainPanel.RemoveChild(_createMenuPanel);
        _progressBar.Progress = 0;
        _progressText.TextColor = Color.White;
        MainPanel.AddChild(_progressText);
        MainPanel.AddChild(_progressBar);
        
        MainPanel.AddChild(new CandideIconLabelButton("ui:no", IconFlag.Default, 60) {
            StringId = "Ui_Cancel", 
            OnClickAction = CancelWorldGeneration
        });
    }

    /// <summary>
    /// Asks the generator to stop, then feeds the callback zero progress with no description. Once
    /// WorldGeneratorContext.StopGenerating is raised, this shows the stopping message; otherwise
    /// it only resets the bar. It is reached only after SaveNewWorld has created _generator.
    /// </summary>
    private void CancelWorldGeneration() {
        _generator!.CancelGeneration();
        
        GeneratorProgressCallback(0, null);
    }

    /// <summary>
    /// Failed checks return before any UI change. An invalid name is replaced by the error text. A
    /// name whose folder already exists under the saved worlds folder gets '_2' appended, so
    /// 'Forest' becomes 'Forest_2', and the player must press create again.
    /// </summary>
    private void SaveNewWorld() {
        GameDescription.WorldSize worldSize = _worldSizeSpinner.Value.Value;
        string worldName = _worldNameInput.Text;
        if (GameSaveManager.CheckIsInvalidWorldName(worldName)) {
            _worldNameInput.Text = StringDefinitions.GetString("Ui_Error");
            OnWorldGenerateError();
            return;
        }
        
        string savedWorldsFolderAndName = Path.Combine(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds), worldName);
        if (Directory.Exists(savedWorldsFolderAndName)) {
            _worldNameInput.Text += "_2";
            OnWorldGenerateError();
            return;
        }
        ShowGeneratingUi();

        _worldDirectoryPath = savedWorldsFolderAndName;
        _gameDescription = new GameDescription {
            Created = DateTime.UtcNow,
            LastPlayed = null,
            Modded = false,
            Name = worldName,
            Size = worldSize,
            Tier = 0,
            GameId = Guid.NewGuid(),
        };
        
        // Debug builds also pass the flat-world, single-biome and procedural-entity flags and the
        // chosen biome; both branches pass the same size and seed.
        GameConfig gameConfig;
        if (Globals.Debug) {
            bool skipWorldGen = _skipWorldGenCheckbox.Checkbox.IsToggledOn;
            bool singleBiomeWorldGen = _singleBiomeGenCheckbox.Checkbox.IsToggledOn;
            bool proceduralEntityGen = _proceduralEntityGenCheckbox.Checkbox.IsToggledOn;
            
            // The seed text is parsed as an int, with the text's string hash code given to
            // ParseInt as its second argument for input such as 'hello' that is not a number.
            gameConfig = WorldGenerationManager.CreateGameConfig(WorldGenerationManager.GetWorldSize(worldSize), 
                skipWorldGen, singleBiomeWorldGen, proceduralEntityGen, seed: ParseHelper.ParseInt(_seedInput.Text, _seedInput.Text.GetHashCode()),
                singleBiomeSelect: _singleBiomeSelect.Value.Value);
        } else {
            gameConfig = WorldGenerationManager.CreateGameConfig(WorldGenerationManager.GetWorldSize(worldSize),
                seed: ParseHelper.ParseInt(_seedInput.Text, _seedInput.Text.GetHashCode()));    
        }
        
        // _isGeneratingWorld is raised only after StartGenerating returns, so the polling in
        // InternalDraw and Update never meets a null generator.
        _generator = new WorldGenerationManager();
        _generator.StartGenerating(gameConfig, GeneratorProgressCallback);
        _isGeneratingWorld = true;
        _progressBar.Progress = 0f;
    }

    /// <summary>
    /// Progress arrives on a 0–100 scale and the bar takes 0–1, so 45 becomes 0.45. While a stop is
    /// requested, the stopping message wins and progress is ignored. A null description keeps the
    /// current label.
    /// </summary>
    private void GeneratorProgressCallback(float progress, string? generatorStepDescription) {
        if (WorldGeneratorContext.StopGenerating) {
            _progressText.StringId = "CreateWorld_Stopping";
            return;
        }
        
        _progressBar.Progress = progress / 100;
        if (generatorStepDescription == null) return;
        _progressText.StringId = generatorStepDescription;
    }

    private void OnWorldGenerateError() {
    }

    /// <summary>
    /// Clearing _isGeneratingWorld first makes InternalDraw call this only once. Collecting the
    /// generator's data and writing it to disk run on a thread-pool task so drawing continues, and
    /// the local SaveWorld updates the label from that task.
    /// </summary>
    private void FinishGenerating() {
        _isGeneratingWorld = false;
        _progressText.StringId = "CreateWorld_PreparingSaveFile";

        _saveTask = Task.Run(SaveWorld);
        return;
        
        void SaveWorld() {
            List<(string, object)> data = _generator!.FinishGenerating();

            _progressText.StringId = "CreateWorld_SavingWorld";
            GameSaveManager.SaveNewGameToDirectory(_worldDirectoryPath!, _gameDescription!, data, OnWorldGenerateError);
        }
    }

    protected override void InternalDraw(UiRenderContext context) {
        base.InternalDraw(context);

        // Each frame, checks whether the generator thread ended on its own. A stop request is left
        // to Update, a crash goes to the error handler, and a normal end starts the save.
        if (_isGeneratingWorld && !_generator!.GeneratorThread.IsAlive && !WorldGeneratorContext.StopGenerating) {
            if (WorldGeneratorContext.WorldGeneratorCrash) {
                OnWorldGenerateError();
            } else {
                FinishGenerating();
            }
        }

        // Once the save task ends, the label shows the saved message in green or the error message
        // in the warning color, depending on whether the task faulted.
        if (_saveTask != null && _saveTask.IsCompleted) {
            _progressText.StringId = _saveTask.IsFaulted ? "CreateWorld_ErrorSavingWorld" : "CreateWorld_WorldSaved";
            _progressText.TextColor = _saveTask.IsFaulted ? StyleHelper.TextWarningColor : StyleHelper.TextGreenColor;
        }
    }

    /// <summary>
    /// During generation, the close key cancels and returns before base.Update runs. Before create
    /// is pressed, it goes back. Once generation is over and saving is under way, it is ignored.
    /// </summary>
    public override void Update(GameTime gameTime) {
        if (Keybinds.UiClose.Pressed()) {
            if (_isGeneratingWorld) {
                // cancel world generation
                CancelWorldGeneration();
                return;
            } 
            
            if (_generator == null) {
                // if for some reason we are making a save but we 
                // cannot close it (incorrect save cancellation)
                MainMenuUi.Controller.Back();
                return;
            }
        }
        
        // A generator thread that ended after a stop request or a crash leaves the window; a
        // normal end is handled by InternalDraw instead.
        if (_isGeneratingWorld && !_generator!.GeneratorThread.IsAlive) {
            if (WorldGeneratorContext.StopGenerating) {
                MainMenuUi.Controller.Back();
            } else if (WorldGeneratorContext.WorldGeneratorCrash) {
                MainMenuUi.Controller.Back();
            }
        }
        
        // Any completed save, faulted or not, returns to the previous menu, after the error
        // handler runs for a fault.
        if (_saveTask is {IsCompleted: true}) {
            if (_saveTask.IsFaulted) {
                OnWorldGenerateError();
            }
 
            // on generate finish 
            MainMenuUi.Controller.Back();
        }
        
        base.Update(gameTime);
    }
}
