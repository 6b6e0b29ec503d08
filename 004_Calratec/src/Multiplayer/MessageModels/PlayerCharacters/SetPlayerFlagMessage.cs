/*
 * Names a flag by string for a player character, with two float values.
 */
namespace ObteRa.MessageModels.PlayerCharacters;

public class SetPlayerFlagMessage
{
    public Guid PlayerCharacterId;
    public string FlagId;
    public float FlagValue1;
    public float FlagValue2;
}
