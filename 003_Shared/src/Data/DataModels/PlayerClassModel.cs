/*
 * Holds a player class's starting items, clothes and skill setup; every object initializer must
 * set the required members.
 */
using System.Collections.Generic;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.DataModels;

public class PlayerClassModel
{
    public required string Id;

    public required StringId DisplayName;

    public required List<ItemAmount> StartingInventory;
    
    public required List<string> StartingClothes;
    
    public required string BonusSkill;

    public List<(string, int)>? SkillBonuses;
    
    public int? StartingFavourPoints;
}
