/*
 * Item stand that shows the item named by the "held-id" parameter as a floating icon. It has
 * collision only while it holds an item.
 */
using Calratec.Database;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Data;
using EntityComponents = Shared.Entity.Components.Component;

namespace Calratec.Entities.Controllers.Other;

public class ItemStandController : InteractableFurnitureController
{

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // Empty strings are treated as null, so an empty "held-id" counts as holding nothing and
        // removes collision.
        var heldItem = Parameters.GetStringNullIfEmpty("held-id");
        if (heldItem is not null)
        {
            Entity.SetFlag(EntityComponents.Collision);
        }
        else
        {
            Entity.RemoveFlag(EntityComponents.Collision);
        }
    }

    public override void BeforeRender()
    {
        var heldItem = Parameters.GetStringNullIfEmpty("held-id");
        if (heldItem == null) return;   
        // The icon is resolved in a chain: item id to item data, item data's icon to icon data,
        // then the icon itself.
        var item = ItemDataBase.GetItemDataOrMissing(heldItem).Icon;
        var iconData = IconDataBase.GetIconOrMissing(item);
        var icon = iconData.GetIconOrDefault();

        // The sprite is added every frame, 8 units up on Y and 12 on Z from the stand, without
        // shadows.
        DeferredRenderer.AddImmediateSprite(new ImmediateSprite()
        {
            Texture = icon.SpriteSheet.Texture,
            Color = Vector4.One,
            Frame = icon.SpriteSheet.GetFrame(icon.Frame),
            NoShadows = true,
            Position = Entity.Position + new Vector3(0f, 8f, 12f),
        });
    }
}
