/*
 * Character-selection step that reads every character save from the characters folder each time it
 * is shown and lists them most recently played first, with unreadable saves at the bottom. Saves
 * are loaded into a dictionary keyed by save file name, .char files first and .back files only for
 * names still missing; a load that returns null becomes a Broken placeholder. CharactersChanged
 * rebuilds the two-column grid from the dictionary, pairing each CharacterListItem with a delete
 * button. Picking a working character stores it in the join state and advances the controller;
 * deleting removes its files and entry, then rebuilds without rereading the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.MainMenu.Ui.Components;
using Shared.Text;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;

namespace Calratec.MainMenu.Ui.Steps;

public class SelectCharacterWindow : AbstractStepsWindow
{
    /// <summary>
    /// Column 0 fills the width with the character item; column 1 is sized to the delete button.
    /// </summary>
    private readonly CandideGrid _gridList = new()
    {
        ColumnsProportions =
        {
            Proportion.Fill,
            Proportion.Auto
        }
    };

    private readonly Dictionary<string, Shared.Models.Player.PlayerCharacterSaveModel>
        _characters = new();

    /// <summary>
    /// Cleared and refilled on every rebuild rather than allocated anew.
    /// </summary>
    private readonly List<Shared.Models.Player.PlayerCharacterSaveModel> _sortedCharactersReuseList = new();

    public SelectCharacterWindow() : base(true)
    {
        StepsTitle = StringDefinitions.GetString("CharacterSelect_SelectCharacter");

        var backButton = new CandideIconLabelButton("arrow:left", IconFlag.Default, 50)
        {
            StringId = "Ui_Back",
            OnClickAction = MainMenuUi.Controller.Back
        };

        var scrollViewer = new CandideVerticalScrollViewer
        {
            Height = 360,
            Margin = new CandideThickness(0, 12, 0, 0),
            MinWidth = 300
        };
        scrollViewer.SetChild(_gridList);
        
        MainPanel.AddChild(scrollViewer);
        MainPanel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Thickness = 1f,
            Margin = new CandideThickness(0, 2, 0, 6),
            DecorationType = HorizontalDecorationType.Large
        });

        MainPanel.AddChild(new CandideLabelButton(120)
        {
            StringId = "CharacterSelect_CreateNew",
            HorizontalAlignment = HorizontalAlignment.Center,
            Padding = new CandideThickness(7, 5, 7, 7),
            OnClickAction = () => { MainMenuUi.Controller.InsertTemporaryState(MainMenuPanelState.CreatingCharacter); },
            OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
        });
        MainPanel.AddChild(backButton);
    }

    private void CharactersChanged()
    {
        _gridList.ClearChildren();

        _sortedCharactersReuseList.Clear();
        _sortedCharactersReuseList.AddRange(_characters.Values);
        // Broken saves go after all working ones and sort among themselves by ordinal file name.
        // Working saves sort by LastPlayedDateTime descending, the negated Compare reversing the
        // usual order; a never-played character counts as DateTime.MaxValue and so comes first,
        // e.g. a new character, one played yesterday and one played last week list in that order.
        _sortedCharactersReuseList.Sort((x, y) =>
        {
            if (x.Broken)
            {
                if (y.Broken)
                {
                    return string.Compare(x.SaveFileName, y.SaveFileName, StringComparison.Ordinal);
                }

                return 1;
            }

            if (y.Broken)
            {
                return -1;
            }

            return -DateTime.Compare(x.CharacterModel.LastPlayedDateTime ?? DateTime.MaxValue,
                y.CharacterModel.LastPlayedDateTime ?? DateTime.MaxValue);
        });

        // j is the grid row shared by an item and its delete button.
        var j = 0;
        foreach (var model in _sortedCharactersReuseList)
        {
            var characterListItem = new CharacterListItem(model)
            {
                GridColumn = 0,
                GridRow = j,
                OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
            };
            
            // Broken entries get no Clicked handler, so clicking them only plays the sound; they
            // can still be deleted.
            if (!model.Broken)
            {
                characterListItem.Clicked += (s, e) =>
                {
                    MainMenuUi.Controller.JoinGameState.SelectedCharacter = model;
                    MainMenuUi.Controller.Next();
                };
            }

            var deleteButton = new CandideIconButton("ui:no", IconFlag.Default)
            {
                GridColumn = 1,
                GridRow = j,
                OnClickedSoundEvent = "event:/interface/cancel",
                GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_Delete" }],
                VerticalAlignment = VerticalAlignment.Center,
                OnClickAction = () =>
                {
                    // The modal needs a Desktop; without one the click does nothing. The prompt
                    // names a broken save by its file name, since it has no usable character
                    // model, and a working one by character name.
                    if (Desktop == null) return;

                    CandideModalWindow.ShowConfirmationModal(Desktop,
                        StringDefinitions.GetFormatString("CharacterSelect_CharacterDeleteConfirm",
                            model.Broken ? model.SaveFileName : model.CharacterModel.Name),
                        () => { DeleteCharacter(model.SaveFileName); });
                }
            };

            _gridList.AddChild(characterListItem);
            _gridList.AddChild(deleteButton);
            j++;
        }
    }

    protected override void OnWindowShown()
    {
        // Reloads from disk before the base handling, so the list reflects the folder on each
        // showing.
        GetCharacters();
        base.OnWindowShown();
    }

    private void DeleteCharacter(string saveFileName)
    {
        // Save, backup and skin files are all removed; File.Delete doesn't throw for a missing
        // file, so a character with no backup or skin file is still deleted.
        var paths = CharacterSaveManager.GetCharacterSavePath(saveFileName);
        File.Delete(paths.SaveFilePath);
        File.Delete(paths.BackupFilePath);
        File.Delete(paths.SkinSavePath);

        // Only the in-memory entry is dropped and the grid rebuilt; the folder is not read again.
        _characters.Remove(saveFileName);

        CharactersChanged();
    }

    private void GetCharacters()
    {
        _characters.Clear();

        var directory = new DirectoryInfo(GamePathHelper.GetFolderPath(GameFolder.Characters));

        // The name without extension is both the load key and the dictionary key. An exception,
        // including Add on a key already present, is only logged, so that file is left out of the
        // list instead of shown as broken.
        foreach (var file in directory.EnumerateFiles("*.char"))
        {
            var fileName = Path.GetFileNameWithoutExtension(file.Name);

            try
            {
                var save = CharacterSaveManager.TryLoadCharacter(fileName);
                if (save == null)
                {
                    AddErrorPanel(fileName);
                    continue;
                }

                _characters.Add(save.SaveFileName, save);
            }
            catch (Exception e)
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning(
                    $"Error while loading player character file '{file}':\n{e}");
            }
        }
        
        // Backup files only fill in names the .char pass left out; a name whose .char load
        // returned null already has a broken entry and is skipped here.
        foreach (var file in directory.EnumerateFiles("*.back"))
        {
            var fileName = Path.GetFileNameWithoutExtension(file.Name);

            if (_characters.ContainsKey(fileName)) continue;

            try
            {
                var save = CharacterSaveManager.TryLoadCharacter(fileName);
                if (save == null)
                {
                    AddErrorPanel(fileName);
                    continue;
                }

                _characters.Add(save.SaveFileName, save);
            }
            catch (Exception e)
            {
                DorleZa.Shared.Helpers.WarningHelper.Warning(
                    $"Error while loading player character file '{file}':\n{e}");
            }
        }

        CharactersChanged();
    }

    /// <summary>
    /// The placeholder holds only the file name and the Broken flag, which the sort and
    /// CharacterListItem use to show it as unloadable.
    /// </summary>
    private void AddErrorPanel(string charName)
    {
        _characters.Add(charName, new Shared.Models.Player.PlayerCharacterSaveModel
        {
            SaveFileName = charName,
            Broken = true
        });
    }
}
