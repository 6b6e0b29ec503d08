/*
 * Builds one world's row for the world picker from its loaded description: an icon, the name with
 * status notes, a column of dates and playtime, and the tier and size. The status depends on three
 * cases. A description marked broken disables the row and adds an error note. A world with no
 * folder under the saved-worlds path is labelled premade. Any other world lists backup,
 * last-played, playtime and creation details. The size text comes from GetWorldSizeLocaleString,
 * which other code in the assembly can also call.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.GameModels.Helpers;
using static DorleZa.Shared.Content;
using System;
using Calratec.Graphics;
using Shared.Text;
using ObteRa;
using Microsoft.Xna.Framework;
using System.IO;

namespace Calratec.MainMenu.Ui.Components
{
    public class WorldListItem : WorldCharacterToggleButtonBase
    {
        public WorldListItem(GameDescription worldModel)
        {
            StackPanel0.AddChild(new CandideImage
            {
                SpriteSheet = Content.SpriteSheet("media/interface/world_map_icon"),
                Scale = new Vector2(0.5f),
            });
            StackPanel1.AddChild(new CandideTextLabel
            {
                Text = worldModel.Name,
            });

            // A broken world can't be selected. Its warning uses the same colour whether enabled
            // or disabled, so it stays readable on the disabled row.
            if (worldModel.Broken)
            {
                StackPanel1.AddChild(new CandideTextLabel
                {
                    StringId = "Hosting_ErrorLoadingWorld",
                    TextStyle = CandideTextStyle.Main,
                    TextColor = StyleHelper.TextWarningColor,
                    DisabledTextColor = StyleHelper.TextWarningColor,
                });
                Enabled = false;
            }
            else if (!Directory.Exists(Path.Combine(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds), worldModel.Name)))
            {
                // No saved directory found for world, show it as premade.
                StackPanel2.AddChild(new CandideTextLabel
                {
                    Text = "Premade World",
                    TextStyle = CandideTextStyle.Main,
                    TextColor = StyleHelper.TextYellowColor,
                });
            }
            else
            {
                if (worldModel.LoadedFromBackup)
                {
                    StackPanel1.AddChild(new CandideTextLabel
                    {
                        StringId= "CharacterSelect_LoadedFromBackupFile",
                        TextStyle = CandideTextStyle.Main,
                        TextColor = StyleHelper.TextYellowColor,
                    });
                }

                // A null LastPlayed means the world was never played, so it is shown as newly
                // generated instead of a date. Dates are converted to local time and printed in
                // the culture's full date and short time pattern.
                if (worldModel.LastPlayed != null)
                {
                    StackPanel2.AddChild(new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("Ui_LastPlayedDateDisplay", worldModel.LastPlayed.Value.ToLocalTime().ToString("f")),
                        TextStyle = CandideTextStyle.MainSmall,
                    });
                }
                else
                {
                    StackPanel2.AddChild(new CandideTextLabel
                    {
                        StringId = "MainMenu_World_NewlyGenerated",
                        TextStyle = CandideTextStyle.MainSmall,
                        TextColor = StyleHelper.TextYellowColor,
                    });
                }
                // Playtime is in seconds and is shown only from one minute up. Hours come from
                // TotalHours, so they are not capped at 24: 3725 s gives 1 hour and 2 minutes, and
                // 90000 s gives 25 hours and 0 minutes.
                if (worldModel.TimePlayed >= 60)
                {
                    var timeSpan = TimeSpan.FromSeconds(worldModel.TimePlayed);
                    string displayString = StringDefinitions.GetFormatString("Ui_TimePlayedDisplay",
                        ((int)timeSpan.TotalHours).ToString(),
                        timeSpan.Minutes.ToString());
                    StackPanel2.AddChild(new CandideTextLabel
                    {
                        Text = displayString,
                        TextStyle = CandideTextStyle.MainSmall,
                    });
                }
                StackPanel2.AddChild(new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString("Ui_CreatedDateDisplay", worldModel.Created.ToLocalTime().ToString("f")),
                    TextStyle = CandideTextStyle.MainSmall,
                });
            }
            StackPanel3.AddChild(new CandideTextLabel
            {
                Text = worldModel.Tier.ToString(),
                HorizontalAlignment = HorizontalAlignment.Right,
            });
            StackPanel3.AddChild(new CandideTextLabel
            {
                Text = GetWorldSizeLocaleString(worldModel.Size),
            });
        }
        /// <summary>
        /// Maps a world size to its localized name. Any value outside the four listed sizes falls
        /// back to the generic error string.
        /// </summary>
        internal static string GetWorldSizeLocaleString(GameDescription.WorldSize worldSize)
        {
            string stringId;
            switch (worldSize)
            {
                case GameDescription.WorldSize.Tiny:
                    stringId = "CreateWorld_Tiny";
                    break;
                case GameDescription.WorldSize.Small:
                    stringId = "CreateWorld_Small";
                    break;
                case GameDescription.WorldSize.Medium:
                    stringId = "CreateWorld_Medium";
                    break;
                case GameDescription.WorldSize.Large:
                    stringId = "CreateWorld_Large";
                    break;
                default:
                    stringId = "Ui_Error";
                    break;
            }

            return StringDefinitions.GetString(stringId);
        }
    }
}
