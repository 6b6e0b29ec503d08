/*
 * Declares a static helper with one method that takes a batched inventory update message and
 * returns without reading it or changing any game state.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Items;
using ObteRa.MessageModels.Inventories;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.GameModels.Helpers;

public static class SimpleInventoryMessagesHelper
{
    public static void SmashMessage(SimpleInventoryManyUpdatesMessage message)
    {
        
    }
}
