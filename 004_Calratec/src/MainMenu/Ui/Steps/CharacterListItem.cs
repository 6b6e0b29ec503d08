/*
 * Builds one entry in the character list from a loaded save: a preview sprite in StackPanel0, the
 * name and warnings in StackPanel1, date and play-time lines in StackPanel2 and a skill total in
 * StackPanel3. A save flagged Broken gets only its file name, an unable-to-load warning and an
 * empty preview, and the constructor returns there, so none of the character model is read for it.
 */
using System;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.Graphics;
using Calratec.GameModels.Managers;
using Calratec.MainMenu.Ui.Components;
using Calratec.Database;
using Calratec.Entities.Animations;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps;

public class CharacterListItem : WorldCharacterToggleButtonBase
{
    public CharacterListItem(Shared.Models.Player.PlayerCharacterSaveModel saveModel)
    {
        var model = saveModel.CharacterModel;

        if (saveModel.Broken)
        {
            StackPanel1.AddChild(new CandideTextLabel { Text = saveModel.SaveFileName });
            StackPanel1.AddChild(new CandideTextLabel
            {
                StringId = "CharacterSelect_UnableToLoad",
                TextStyle = CandideTextStyle.MainSmall,
                TextColor = StyleHelper.TextWarningColor
            });

            // The provider returns (null, null) on every call, so the placeholder is given no
            // sprite collection or state; LookAtMouse is set only on this broken-save preview.
            StackPanel0.AddChild(new CandideSpacDisplay(() => (null, null))
            {
                LookAtMouse = true
            });

            return;
        }

        StackPanel1.AddChild(new CandideTextLabel { Text = model.Name });
        // A null last-played time marks a character that has never been played, which gets the
        // yellow newly-created label instead; the "f" format gives the full date with short time,
        // converted to local time first.
        if (model.LastPlayedDateTime != null)
        {
            StackPanel2.AddChild(new CandideTextLabel
            {
                Text = StringDefinitions.GetFormatString("Ui_LastPlayedDateDisplay",
                    model.LastPlayedDateTime.Value.ToLocalTime().ToString("f")),
                TextStyle = CandideTextStyle.MainSmall
            });
        }
        else
        {
            StackPanel2.AddChild(new CandideTextLabel
            {
                StringId = "MainMenu_Character_NewlyCreated",
                TextStyle = CandideTextStyle.MainSmall,
                TextColor = StyleHelper.TextYellowColor
            });
        }

        // TimePlayed is read as seconds, and anything under a minute shows no line. For 5430
        // seconds the span is 1 h 30 min 30 s, giving hours "1" and minutes "30"; hours come from
        // the truncated TotalHours, so 90000 seconds shows 25 rather than wrapping at a day, while
        // Minutes stays within 0-59.
        if (model.TimePlayed >= 60)
        {
            var timeSpan = TimeSpan.FromSeconds(model.TimePlayed);
            StackPanel2.AddChild(new CandideTextLabel
            {
                Text = StringDefinitions.GetFormatString("Ui_TimePlayedDisplay",
                    ((int)timeSpan.TotalHours).ToString(),
                    timeSpan.Minutes.ToString()),
                TextStyle = CandideTextStyle.MainSmall
            });
        }

        StackPanel2.AddChild(new CandideTextLabel
        {
            Text = StringDefinitions.GetFormatString("Ui_CreatedDateDisplay",
                model.CreatedDateTime.ToLocalTime().ToString("f")),
            TextStyle = CandideTextStyle.MainSmall
        });

        if (saveModel.LoadedFromBackup)
        {
            StackPanel1.AddChild(new CandideTextLabel
            {
                StringId = "CharacterSelect_LoadedFromBackupFile",
                TextStyle = CandideTextStyle.MainSmall,
                TextColor = StyleHelper.TextYellowColor
            });
        }

        // The shown number is the sum of every value in Skills.Favours, e.g. values 3, 5 and 2
        // give 10; an empty collection shows 0.
        var sumSkills = 0;
        foreach (var pair in model.Skills.Favours)
        {
            sumSkills += pair.Value;
        }
        
        StackPanel3.AddChild(new CandideTextLabel { Text = sumSkills.ToString() });

        // If this animation collection isn't found, the item simply has no preview.
        var spac = SpacDataBase.GetSpacOrNull("player_new_animations");
        if (spac != null)
        {
            // The state machine has a single looping "idle" animation and is switched to it at
            // once, so the preview has a current state from the start.
            var animationStateMachine = new AnimationStateMachine(spac,
                [new SpacAnimationArguments("idle", true)], []);
            
            animationStateMachine.SetState("idle");
            
            // The provider returns the current state's Spac together with the state; if the
            // current state isn't a PlayerSpacState, both values are null.
            var spacDisplay = new CandideSpacDisplay(() =>
            {
                var state = animationStateMachine.CurrentState as PlayerSpacState;
                
                return (state?.Spac, state);
            })
            {
                Direction = 2,
                Skins = new SpacSkins()
            };
            // Equipment slots may be null; only filled slots pass their BaseDataId to the skin,
            // along with the model's appearance.
            PlayerSkinManager.ApplySkin(spacDisplay.Skins, model.Appearance,
                saveModel.Equipment.Where(i => i != null).Select(i => i.BaseDataId).ToList());
            
            StackPanel0.AddChild(spacDisplay);
        }
    }
}
