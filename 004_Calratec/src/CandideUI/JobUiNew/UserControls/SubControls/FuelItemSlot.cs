/*
 * Turns an item dropped into this slot into fuel for one job source. A drop is accepted only when
 * no cooldown is running, the item has a positive fuel amount, and both its inventory and its slot
 * can be found. The base slot then shows the item, a fire animation plays over the slot, and a
 * request naming the inventory, slot, expected item and source is sent. The one-second timer set
 * at that point also drives Update, which clears the shown item once the timer runs out.
 */
using ObteRa.MessageModels.Buildings;
using ObteRa.Models;
using Calratec.CalratecUI.Components.Holder;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class FuelItemSlot : ItemGiftSlot
{
    private readonly Guid _jobId;
    private readonly Guid _sourceId;
    private float _timer;

    public FuelItemSlot(Guid jobId, SourceModel sourceModel)
    {
        _jobId = jobId;
        // Only the source id is kept from the model, and it is the target of every fuel request.
        _sourceId = sourceModel.Id;
        AcceptsPickup = false;
    }

    public override void SetCommittedGift(Guid? inventoryId, ItemInstanceModel itemInstance, int? stackAmount)
    {
        // The timer stays above zero for one second after a gift, so drops during the animation
        // are ignored.
        if (_timer > 0)
        {
            return;
        }

        // Items with no fuel data, or with a fuel amount of zero or less, are refused before
        // anything is shown or sent.
        if (itemInstance?.Data.Fuel is not { Amount: > 0 })
        {
            return;
        }

        if (!inventoryId.HasValue || !GameState.TryGetActiveInventory(inventoryId.Value, out var inventory))
        {
            return;
        }

        // The request carries a slot index as well as the expected item id, so the item's current
        // slot is looked up in the live inventory.
        if (!inventory.Model.TryGetSlotIndex(itemInstance.Id, out var slotIndex))
        {
            return;
        }

        base.SetCommittedGift(inventoryId, itemInstance, stackAmount);

        // At 60 frames a second, Update subtracts about 0.017 per frame, so the item stays shown
        // for about 60 frames.
        _timer = 1;
        CandideUiAnimationSystem.PlayHolderAnimation(CalculateScreenPosition(), ActualBounds.Size.ToVector2(), HolderAnimationType.Fire);

        BuildingsService.Send_TryTurnItemIntoFuelForSource(new TryTurnItemIntoFuelForSourceMessage
        {
            ExpectedItemInstanceId = itemInstance.Id,
            InventoryId = inventory.Model.Id,
            SlotIndex = slotIndex,
            SourceId = _sourceId,
            StackAmount = stackAmount
        });
    }

    public override void Update(GameTime gameTime)
    {
        _timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

        // Once the timer is negative, the shown item is cleared on every frame, not just once.
        if (_timer < 0)
        {
            ItemInstance = null;
        }
        
        base.Update(gameTime);
    }
}
