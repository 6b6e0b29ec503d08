/*
 * Lists the worlds to pick from, gathered from the saved-worlds folder and then the premade folder
 * under the content root, newest first. GetWorlds rebuilds the shared _worlds list, and
 * WorldsChanged then rebuilds the grid from it. Both run each time the window is shown and after a
 * delete or clone. Each row holds a WorldListItem in column 0. Worlds with a folder under the
 * saved-worlds path also get a delete button in column 1 and a clone button in column 2. Picking a
 * row stores it as the selected world and advances the controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calratec.CandideUI;
using Calratec.CalratecUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Helpers;
using Calratec.Graphics;
using Calratec.MainMenu.Ui.Components;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa;
using Shared;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps
{
    public class SelectWorldWindow : AbstractStepsWindow
    {
        /// <summary>
        /// Column 0 fills the remaining width for the world rows, and columns 1 and 2 size to the
        /// delete and clone buttons.
        /// </summary>
        private readonly CandideGrid _gridList = new()
        {
            ColumnsProportions = { Proportion.Fill, Proportion.Auto, Proportion.Auto },
        };
        private readonly List<GameDescription> _worlds = [];

        public SelectWorldWindow() : base(true)
        {
            StepsTitle = StringDefinitions.GetString("MainMenu_SelectWorld");

            var backButton = new CandideIconLabelButton("arrow:left", IconSet.DefaultIconFlag, 50)
            {
                StringId = "Ui_Back",
                OnClickAction = MainMenuUi.Controller.Back,
            };

            var scrollViewer = new CandideVerticalScrollViewer
            {
                Margin = new CandideThickness(0, 12, 0, 0),
                MinWidth = 300,
                Height = 320 + 40,
            };
            scrollViewer.SetChild(_gridList);

            MainPanel.AddChild(scrollViewer);
            MainPanel.AddChild(new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Thickness = 1,
                Margin = new CandideThickness(0, 2, 0, 6),
                DecorationType = HorizontalDecorationType.Large,
            });

            // Create opens world creation as a temporary state that the controller inserts,
            // instead of moving to the next step.
            MainPanel.AddChild(new CandideLabelButton(120)
            {
                StringId = "MainMenu_CreateNew",
                HorizontalAlignment = HorizontalAlignment.Center,
                Padding = new CandideThickness(7, 5, 7, 7),
                OnClickAction = () => MainMenuUi.Controller.InsertTemporaryState(MainMenuPanelState.CreatingWorld),
                OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
            });


            MainPanel.AddChild(backButton);
        }

        /// <summary>
        /// The list is reloaded before the base class handles showing, so changes on disk appear
        /// every time the window opens.
        /// </summary>
        protected override void OnWindowShown()
        {
            GetWorlds();
            base.OnWindowShown();
        }

        /// <summary>
        /// Removes the world's saved folder with all its contents, and its world map by GameId. It
        /// then reloads the whole list from disk, so the RemoveAt here matters only until that
        /// reload.
        /// </summary>
        private void DeleteWorld(GameDescription worldModel)
        {
            var directory = new DirectoryInfo(Path.Combine(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds), worldModel.Name));
            directory.Delete(true);

            WorldMapSaveManager.DeleteWorldMap(worldModel.GameId);

            var index = _worlds.FindIndex((model) => model == worldModel);
            _worlds.RemoveAt(index);

            GetWorlds();
        }

        private void GetWorlds()
        {
            _worlds.Clear();

            // Saved worlds
            var savedWorldsDirectory = new DirectoryInfo(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds));
            InsertWorlds(savedWorldsDirectory);

            // Hardcoded premade worlds
            savedWorldsDirectory = new DirectoryInfo(Globals.ContentManager.RootDirectory + "/premade_worlds");
            // The premade folder is optional, and a missing one adds nothing.
            if (savedWorldsDirectory.Exists)
            {
                InsertWorlds(savedWorldsDirectory);
            }

            // Sort by most recently played.
            _worlds.Sort((x, y) =>
                -DateTime.Compare(x.LastPlayed ?? x.Created, y.LastPlayed ?? y.Created));

            WorldsChanged();
        }

        private void InsertWorlds(DirectoryInfo directory)
        {
            // Folders with no files directly inside are skipped. A description that loads as null
            // becomes a broken placeholder, and a load that throws is logged and skipped. A folder
            // whose name matches a listed world's name is skipped, so a saved world, read first,
            // hides a premade one with the same name.
            foreach (var world in directory.EnumerateDirectories())
            {
                var worldName = world.Name;
                if (world.EnumerateFiles().Any())
                {
                    try
                    {
                        var worldInfo = ObteRa.Saving.GameSaveManager.LoadGameDescriptionFromDirectory(world.FullName);
                        if (worldInfo == null)
                        {
                            AddErrorPanel(worldName);
                            continue;
                        }
                        if (_worlds.Exists(x => x.Name == worldName) == false)
                        {
                            _worlds.Add(worldInfo);
                        }
                    }
                    catch (Exception e)
                    {
                        WarningHelper.Warning($"Error while loading world data for '{worldName}':\n{e}");
                    }
                }
            }
        }

        /// <summary>
        /// Placeholder for an unreadable world folder, which WorldListItem shows disabled with an
        /// error note. Its Created is the current time, so the newest-first sort places it near the
        /// top.
        /// </summary>
        private void AddErrorPanel(string worldName)
        {
            _worlds.Add(new GameDescription
            {
                Name = worldName,
                Broken = true,
                Modded = false,
                Created = DateTime.UtcNow,
                GameId = Guid.Empty,
                Size = GameDescription.WorldSize.Small,
                Tier = 0,
            });
        }

        private void WorldsChanged()
        {
            _gridList.ClearChildren();

            int row = 0;
            foreach (var model in _worlds)
            {
                // Insert new list item.
                var listItem = new WorldListItem(model)
                {
                    GridColumn = 0,
                    GridRow = row,
                };

                // Captures this row's model, so each row selects its own world.
                listItem.Clicked += (object sender, EventArgs e) =>
                {
                    MainMenuUi.Controller.JoinGameState.SelectedWorld = model;

                    MainMenuUi.Controller.Next();
                };

                _gridList.AddChild(listItem);

                // Remove button is not available for Preset worlds.
                if (Directory.Exists(Path.Combine(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds), model.Name)))
                {
                    var deleteButton = new CandideIconButton("ui:no", IconSet.DefaultIconFlag)
                    {
                        GridColumn = 1,
                        GridRow = row,
                        OnClickedSoundEvent = "event:/interface/cancel",
                        GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_Delete" }],
                        OnClickAction = () =>
                    {
                        // Without a desktop to host the confirmation modal, the click does
                        // nothing. The delete itself runs only when the modal is confirmed.
                        if (Desktop is not { } desktop)
                            return;

                        CandideModalWindow.ShowConfirmationModal(
                            desktop,
                            StringDefinitions.GetFormatString("MainMenu_World_DeleteConfirmationModal", model.Name),
                            () => DeleteWorld(model));
                    },
                        VerticalAlignment = VerticalAlignment.Center,
                    };

                    _gridList.AddChild(deleteButton);

                    _gridList.AddChild(new UiDebugButton(60)
                    {
                        Text = "Clone",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center,
                        OnClickAction = () =>
                        {
                            CloneWorld(model);
                        },
                        GridColumn = 2,
                        GridRow = row,
                    });
                }
                row++;
            }
        }

        /// <summary>
        /// Copies the world's folder next to itself under the world's name plus " - Copy", adding a
        /// number when that name is taken. If "Alpha - Copy" exists, i becomes 2 and "Alpha - Copy
        /// (2)" is tried, then (3), and so on.
        /// </summary>
        private void CloneWorld(GameDescription model)
        {
            // Get the directory of the model
            var sourceDir = model.FolderPath;
            var sourcePathInfo = new DirectoryInfo(sourceDir);

            // Create a new directory name
            var sourcePath = sourcePathInfo.Parent!.FullName;
            var destDirName = sourcePath + "/" + model.Name + " - Copy";

            var actualDestDirName = destDirName;
            var i = 1;
            while (Directory.Exists(actualDestDirName))
            {
                i++;
                actualDestDirName = $"{destDirName} ({i})";
            }

            // Copy the directory
            FileHelper.Copy(sourceDir, actualDestDirName);

            // Reload worlds
            GetWorlds();
        }
    }
}
