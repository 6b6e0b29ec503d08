/*
 * Turns an inventory name key into display text, preferring the string that StringDefinitions
 * holds for it.
 */
using Shared.Text;

namespace Calratec.CandideUI.Helpers;

public static class InventoryNameHelper
{
    public static string GetInventoryName(string name)
    {
        if (StringDefinitions.TryGetString(name, out var value))
            return value;
        // This is reached only when TryGetString found nothing for the name. Each listed key is
        // then passed to GetString with that same key. Any other name falls back to the raw key,
        // so an unknown inventory still shows something readable.
        return name switch
        {
            "Object_Storage" => StringDefinitions.GetString("Object_Storage"),
            "Buildings_Output" => StringDefinitions.GetString("Buildings_Output"),
            "Buildings_Input" => StringDefinitions.GetString("Buildings_Input"),
            "Player_Inventory" => StringDefinitions.GetString("Player_Inventory"),
            "Player_Equipment" => StringDefinitions.GetString("Player_Equipment"),
            "Player_SecondaryEquipment" => StringDefinitions.GetString("Player_SecondaryEquipment"),
            "Player_Trash" => StringDefinitions.GetString("Player_Trash"),
            "Object_Chest" => StringDefinitions.GetString("Object_Chest"),
            "Object_Ballista_Inventory" => StringDefinitions.GetString("Object_Ballista_Inventory"),
            "Object_AbandonedChest" => StringDefinitions.GetString("Object_AbandonedChest"),
            "Object_DivineChest" => StringDefinitions.GetString("Object_DivineChest"),
            "Object_StorageBox" => StringDefinitions.GetString("Object_StorageBox"),
            _ => name
        };
    }
}
