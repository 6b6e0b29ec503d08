/*
 * Simulates items lying in the world and plays out their pickup. Each Update moves every item that
 * is not at rest under gravity and terrain collision until it settles. It then animates each
 * looted item toward its looter for LootTime seconds before removing it, plays a sound for the
 * local player and shows floating text. StabilizeWorldItems is a separate pass that treats an area
 * as floor at a fixed height, where falling items bounce or stop. Both passes skip items with
 * InRest set.
 */
using System.Runtime.CompilerServices;
using Calratec.Data;
using Calratec.Entities.PlayerState;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Items;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.GameModels.Systems;

public static class WorldItemSystem
{
    public const float LootTime = 0.3f;
    
    /// <summary>
    /// Radius-6 circle used for each item's collision against terrain.
    /// </summary>
    public static readonly CollisionCircle WorldItemCollision = new CollisionCircle(6);
    
    public static void Update(float dt)
    {
        CollisionSpecialGroup specialCollisionGroup = WorldHandler.GetEntityCollisionGroup();
        
        foreach ((Guid id, ClientWorldItemModel clientWorldItem) in GameState.WorldItems)
        {
            WorldItemModel worldItem = clientWorldItem.WorldItem;
            
            if (worldItem.InRest)
            {
                continue;
            }

            Vector2 position = worldItem.Position.ToVector2();
            
            float floorHeight = WorldHandler.HeightAtPoint(position, worldItem.Position.Z);
            
            worldItem.FloorHeight = floorHeight;
            
            float zDifference = worldItem.Fall(floorHeight, dt);

            // Items that fall below a height of -31 are deleted instead of being simulated
            // further.
            if (worldItem.Position.Z < -31f)
            {
                WorldItemManager.RemoveWorldItem(worldItem.Id);
                continue;
            }

            // Reinterprets the X and Y of the item's Vector3 as a Vector2 reference, so the
            // collision calls write the corrected position straight into the item while Z is
            // untouched.
            ref Vector2 positionRef = ref Unsafe.As<Vector3, Vector2>(ref worldItem.Position);
            // The target point is computed once, so the second collision check is given the same
            // destination as the first.
            Vector2 newPosition = positionRef + worldItem.Velocity.ToVector2() * dt;
            
            WorldHandler.CheckMovableObjectTerrainCollision(dt, ref positionRef, ref worldItem.Velocity, newPosition,
                worldItem.Position.Z, CollisionMasks.None, WorldItemCollision);
            
            specialCollisionGroup.CheckMovableObjectVsTerrainCollision(dt, ref positionRef, ref worldItem.Velocity, newPosition,
                worldItem.Position.Z, CollisionMasks.None, WorldItemCollision, Vector2.Zero);
            
            // The item settles once the Fall result is within 0.05 and its speed is under 0.1
            // (compared squared as 0.01); settled items are skipped from then on.
            if (zDifference <= 0.05f && worldItem.Velocity.LengthSquared() < 0.1f * 0.1f)
            {
                worldItem.InRest = true;
            }
        }

        foreach ((Guid id, LootedWorldItemModel lootedWorldItem) in GameState.LootedWorldItems)
        {
            bool finishedLooting = false;
            bool isLocalPlayer = false;

            // If the looter is gone, the item finishes at once with no animation and no pickup
            // text.
            if (GameState.Entities.TryGetValue(lootedWorldItem.LootingEntityId, out var entity))
            {
                lootedWorldItem.LootingTimer += dt;

                // The target is offset from the looter by 8 in both Y and Z.
                Vector3 lootToPosition = entity.Position + new Vector3(0, 8, 8);

                // This is the timer's fraction of LootTime before easing; 0.15 s gives 0.5, and on
                // the final frame the fraction can exceed 1.
                float interpolation = lootedWorldItem.LootingTimer / LootTime;

                interpolation = InterpolationHelper.BackOut(interpolation);
                
                lootedWorldItem.WorldItem.Position = Vector3.Lerp(lootedWorldItem.StartingPosition, lootToPosition, interpolation);
            
                if (lootedWorldItem.LootingTimer >= LootTime)
                {
                    finishedLooting = true;

                    if (Globals.Game.Player.Id == lootedWorldItem.LootingEntityId)
                    {
                        isLocalPlayer = true;
                    }
                }
            }
            else
            {
                finishedLooting = true;
            }

            if (finishedLooting)
            {
                ItemData itemData = ItemDataBase.GetItemDataOrMissing(lootedWorldItem.WorldItem.DataId);

                // Sounds are chosen by the local player's character entity id, while the text
                // below needs isLocalPlayer, which is set only when the animation ran to its end
                // for the local player.
                if (lootedWorldItem.LootingEntityId == GameState.LocalPlayer.EntityId)
                {
                    if (itemData.Flags.HasFlag(ItemFlag.Coins))
                    {
                        SoundPlayer.PlayEventOneShot("event:/items/coin_pickup");
                    }
                    else if (lootedWorldItem.WorldItem.Type == WorldItemModel.WorldItemType.FurniturePiece)
                    {
                        Globals.Game.Player.EmitSoundOneShot("event:/items/pickup_furniture");
                    }
                    else
                    {
                        Globals.Game.Player.EmitSoundOneShot("event:/items/pickup_item");
                    }
                }
                
                // The item is removed whether or not the local player was the looter, and
                // processing of remote pickups stops here.
                GameState.LootedWorldItems.Remove(id);

                if ( ! isLocalPlayer)
                {
                    continue;
                }

                if (lootedWorldItem.WorldItem.Type == WorldItemModel.WorldItemType.FurniturePiece)
                {
                    FurnitureManager.SpawnFurniturePickupText(lootedWorldItem.WorldItem.DataId, lootedWorldItem.LootedAmount, Globals.Game.Player.Position.ToScreenSpace());
                    continue;
                }
                
                // A display name override wins over the translated item name, and a blank result
                // shows no text.
                string appliedItemName = lootedWorldItem.WorldItem.DisplayNameOverride 
                                         ?? itemData.Name.GetTranslation();
                
                if (! string.IsNullOrWhiteSpace(appliedItemName))
                {
                    Color textColor = StyleHelper.GetItemTierColor(itemData.Tier);
                    
                    const float yOffset = 0.35f;
                    
                    FloatingTextSystem.AddNewFloatText(appliedItemName,
                        Globals.Game.Player.Position.ToScreenSpace(), textColor, itemData.Id, lootedWorldItem.LootedAmount, yOffset);
                }
            }
        }
    }

    /// <summary>
    /// Treats items inside the area as resting on a floor at the given height, and only items at or
    /// below that height are touched. An item moving down loses half its velocity, then either
    /// stops vertically or bounces. For example, velocity (10, 0, -20) halves to (5, 0, -10); the
    /// horizontal speed squared, 25, is at least 24 and -10 is not above -6, so Z flips to +10.
    /// </summary>
    public static void StabilizeWorldItems(RectangleF area, float height, float dt)
    {
        foreach (ClientWorldItemModel model in GameState.WorldItems.Values)
        {
            WorldItemModel worldItem = model.WorldItem;
            
            if (worldItem.InRest)
            {
                continue;
            }

            if ( ! area.Contains(worldItem.Position.ToVector2()))
            {
                continue;
            }

            float floorHeight = height;

            worldItem.FloorHeight = floorHeight;
            
            float zDifference = worldItem.Position.Z - floorHeight;
            
            if (zDifference > 0)
            {
                continue;
            }

            if (worldItem.Velocity.Z < 0)
            {
                worldItem.Velocity *= 0.5f;

                if (worldItem.Velocity.Z > -6 
                    || worldItem.Velocity.ToVector2().LengthSquared() < 24)
                {
                    worldItem.Velocity.Z = 0;
                }
                else
                {
                    worldItem.Velocity.Z *= -1f;
                }
            
                worldItem.Position.Z = floorHeight;
            }
            
            // zDifference is never positive at this point, so only the speed decides whether the
            // item settles.
            if (zDifference <= 0.05f && worldItem.Velocity.LengthSquared() < 0.1f * 0.1f)
            {
                worldItem.InRest = true;
            }
        }
    }
}
