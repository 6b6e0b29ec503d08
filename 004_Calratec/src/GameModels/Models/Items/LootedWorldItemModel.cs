using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.GameModels.Models.Items;

/// <summary>
/// A world item that is being picked up: it flies from StartingPosition to the looting entity while
/// LootingTimer runs.
/// </summary>
public class LootedWorldItemModel
{
    public WorldItemModel WorldItem;
    public Guid LootingEntityId;
    public float LootingTimer;
    public Vector3 StartingPosition;
    public int LootedAmount;
    public IconData Icon;
}
