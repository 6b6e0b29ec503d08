using Shared.Models.Items;
using Shared.Models.Player;

namespace ObteRa.MessageModels.Players;

/// <summary>
/// The character a player logs in with: the character and what it carries, taken from its save.
/// </summary>
public class PlayerLoginModel
{
    public PlayerCharacterModel Character;
    public ItemInstanceModel[] Inventory = [];
    public ItemInstanceModel[] Equipment = [];
    public ItemInstanceModel[] SecondaryEquipment = [];
    public int Money;

    public static PlayerLoginModel FromSaveModel(PlayerCharacterSaveModel save)
    {
        return new PlayerLoginModel
        {
            Character = save.CharacterModel,
            Inventory = save.Inventory,
            Equipment = save.Equipment,
            SecondaryEquipment = save.SecondaryEquipment,
            Money = save.Money
        };
    }
}
