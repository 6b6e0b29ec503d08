/*
 * Turns experience into skill levels and favour points for a player character and reports the
 * results. AddExperienceForWeaponHit scales a base of 40 by attack speed and passes it to
 * AddExperienceToSkillType. That method applies the skill's gain factor and works out how many
 * levels the stored experience covers. LevelUpSkill then raises the level one step at a time up to
 * 100, feeding each level's cost into a total that pays out favour points. It reports through
 * OnLevelUp, the skills service and OnFavourChanged, which feed the two static events.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Skills;
using ObteRa.Models;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Models;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Analytics;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Skill;
using static Calratec.GameModels.Managers.SkillsManager;

namespace Calratec.GameModels.Managers;

public static class SkillsManager
{
    /// <summary>
    /// Raised after every non-zero experience gain on a named skill: with the levels applied on a
    /// level-up, or with zero when experience rose without one.
    /// </summary>
    public static event SkillSystemChanged? SkillsChanged;
    /// <summary>
    /// Raised by OnFavourChanged only for the local player's character, carrying the change in
    /// favour points.
    /// </summary>
    public static event CurrentFavourChanged? FavourChanged;

    /// <summary>
    /// Callback when a skill has leveled.
    /// </summary>
    /// <param name="arg1"> The affected skill. </param>
    /// <param name="arg2"> the amount of levels gained. </param>
    private static void OnLevelUp(CharacterSkill arg1, int arg2)
    {
        ChatLogManager.SendLocalChatMessage(ChatLogMessage.FormatStringId("Skills_LevelUp_Chat", arg1.NameStringId, arg1.Level, ChatMessageType.Log));

        SkillsChanged?.Invoke(new SkillSystemChangedEventArgs(arg1, arg2));
    }

    public static void OnFavourChanged(PlayerCharacterModel playerCharacter, int currentPointsDelta, bool sendMessage = true)
    {
        // Favour changes on any other character are ignored, so neither the chat line nor
        // FavourChanged fires for them.
        if (GameState.LocalPlayer.Character.Character.EntityId != playerCharacter.EntityId)
        {
            return;
        }

        // Only gains are announced on the event bus and in chat; a zero or negative delta, or
        // sendMessage false, still raises FavourChanged below.
        if (sendMessage && currentPointsDelta > 0)
        {
            Globals.Game.ClientEventBusManager.SendEvent("gained-favour", currentPointsDelta);
            ChatLogManager.SendLocalChatMessage(ChatLogMessage.Format("Skills_NewFavourPoint_Chat", currentPointsDelta, ChatMessageType.Log));
        }

        FavourChanged?.Invoke(new FavourChangedEventArgs(playerCharacter, currentPointsDelta));
    }

    /// <summary>
    /// Grants skill experience to a skill.
    /// </summary>
    /// <param name="playerCharacter"> The player character model to grant experience to. </param>
    /// <param name="skillId"> The skill to grant experience to. </param>
    /// <param name="experience"> Amount of experience to grant. </param>
    public static void AddExperienceToSkillType(PlayerCharacterModel playerCharacter, string? skillId, float experience)
    {
        // A null skill or zero experience changes nothing and raises no event.
        if (skillId == null)
        {
            return;
        }

        if (experience == 0)
        {
            return;
        }

        var characterSkill = playerCharacter.Skills.CharacterSkills[skillId];

        characterSkill.CurrentExperience += experience * characterSkill.ExperienceGainFactor;

        var requiredExperienceToLevelUp = characterSkill.ExperienceRequiredToLevelUp;

        var levelsGained = 0;

        // Skill.Level is not raised here, so each next cost is read at Level + levelsGained. For
        // example, 50 stored plus 80 gained against a cost of 100 leaves 30 after one level, and
        // the loop stops if the next level costs more than 30.
        while (characterSkill.CurrentExperience >= requiredExperienceToLevelUp)
        {
            characterSkill.CurrentExperience -= requiredExperienceToLevelUp;
            levelsGained += 1;
            requiredExperienceToLevelUp = characterSkill.ExperienceRequiredToLevelUpAtLevel(characterSkill.Level + levelsGained);
        }

        if (levelsGained != 0)
        {
            LevelUpSkill(playerCharacter, characterSkill, levelsGained);
        }
        else
        {
            SkillsChanged?.Invoke(new SkillSystemChangedEventArgs(characterSkill, 0));
        }
    }

    /// <summary>
    /// Adds xp to the player based on the weapon <see cref="CharacterSkill"/>.
    /// </summary>
    /// <param name="playerCharacter"> The player to add experience to. </param>
    /// <param name="weaponClass"> The weapon type used. </param>
    /// <param name="weaponStatsAttackSpeed"> The used weapons attack speed in the used stat slot. </param>
    public static void AddExperienceForWeaponHit(PlayerCharacterModel playerCharacter, WeaponClass weaponClass, float weaponStatsAttackSpeed)
    {
        // Experience per hit is 40 times the attack speed; a speed of 1.5 gives 60 before the
        // skill's gain factor.
        var baseExperience = 40;

        if (weaponClass.SkillId != null)
        {
            AddExperienceToSkillType(playerCharacter, weaponClass.SkillId, baseExperience * weaponStatsAttackSpeed);
        }
    }

    /// <summary>
    /// Returns the number of levels left unapplied because the skill reached the cap of 100.
    /// </summary>
    private static int LevelUpSkill(PlayerCharacterModel playerCharacter, CharacterSkill skill, int amountOfLevels)
    {
        var levelsRemaining = amountOfLevels;
        var previousFavourPoints = playerCharacter.Skills.CurrentFavourPoints;

        while (levelsRemaining > 0)
        {
            if (skill.Level >= 100)
            {
                break;
            }

            // Each level's cost is read before the level rises, and it also feeds the
            // character-wide total that pays for favour.
            playerCharacter.Skills.TotalExperience += skill.ExperienceRequiredToLevelUp;

            var requiredExperienceForFavour = playerCharacter.Skills.ExperienceRequiredForNextFavour;

            // At most one favour point is granted per level, and the leftover total carries over;
            // a total of 250 against a 200 threshold yields one point with 50 left.
            if (playerCharacter.Skills.TotalExperience >= requiredExperienceForFavour)
            {
                playerCharacter.Skills.CurrentFavourPoints += 1;
                playerCharacter.Skills.FavourLevel += 1;
                playerCharacter.Skills.TotalExperience -= requiredExperienceForFavour;
            }

            skill.Level += 1;
            levelsRemaining--;
        }

        // Compares favour points before and after the loop, so this flag means favour was gained,
        // not that a skill level was.
        var levelupOccured = previousFavourPoints != playerCharacter.Skills.CurrentFavourPoints;
        
        // The new level is announced and sent only when at least one level was applied, reporting
        // the applied count rather than the requested one.
        if (levelsRemaining != amountOfLevels)
        {
            OnLevelUp(skill, amountOfLevels - levelsRemaining);
            SkillsService.Send_PlayerSkillsChanged(new PlayerSkillsChangedMessage
            {
                CurrentSkillLevel = skill.Level,
                SkillId = skill.SkillId
            });
        }

        if (levelupOccured)
        {
            OnFavourChanged(playerCharacter, playerCharacter.Skills.CurrentFavourPoints - previousFavourPoints);
            
            SoundPlayer.PlayEventOneShot("event:/player/player_gain_favourpoint");
        }

        return levelsRemaining;
    }

    public delegate void SkillSystemChanged(SkillSystemChangedEventArgs e);

    public delegate void CurrentFavourChanged(FavourChangedEventArgs e);
}

public class SkillSystemChangedEventArgs(CharacterSkill characterSkill, int levelChange)
{
    public readonly CharacterSkill CharacterSkill = characterSkill;
    public readonly int LevelChange = levelChange;
}

public class FavourChangedEventArgs(PlayerCharacterModel characterModel, int favourChange)
{
    public readonly PlayerCharacterModel CharacterModel = characterModel;
    public readonly int FavourChange = favourChange;
}
