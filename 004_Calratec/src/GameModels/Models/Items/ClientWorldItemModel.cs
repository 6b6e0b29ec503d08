using DorleZa.Shared.Graphics;
using Shared.Models.Items;

namespace Calratec.GameModels.Models.Items;

/// <summary>
/// A world item lying in the current world, with the icon and shadow it is drawn with.
/// </summary>
public class ClientWorldItemModel
{
    public WorldItemModel WorldItem;
    public bool DropShadow;
    public IconData Icon;
}
