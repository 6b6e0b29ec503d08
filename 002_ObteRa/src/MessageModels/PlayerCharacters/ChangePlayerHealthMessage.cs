/*
 * A health value, with a flag telling whether to set health to that value outright.
 */
namespace ObteRa.MessageModels.PlayerCharacters
{
    public struct ChangePlayerHealthMessage
    {
        public required float Value;
        public required bool SetHealth;
    }
}
