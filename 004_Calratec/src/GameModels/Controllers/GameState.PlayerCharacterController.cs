/*
 * Small setters that write a character flag or the current blessing onto player models.
 */
using Calratec.Multiplayer.Models;
using Shared.Models.Player;

namespace Calratec.GameModels.Controllers;

public static class PlayerCharacterController
{
    public static void SetFlag(ClientPlayerCharacter player, string flagId, float value1, float value2, bool isStatic)
    {
        // Stores a new flag object, replacing any flag already under this id rather than changing
        // it in place.
        player.Character.Flags[flagId] = new CharacterFlag()
        {
            IsStatic = isStatic,
            Value1 = value1,
            Value2 = value2
        };
    }
    
    public static void SetCurrentBlessing(PlayerCharacterModel characterModel, string currentBlessing)
    {
        characterModel.CurrentBlessing = currentBlessing;
    }
}
