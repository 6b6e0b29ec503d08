/*
 * Request to give a citizen a gift taken from an inventory slot, and the result of that attempt.
 */
using System;
using Shared.Models.Citizens;

namespace ObteRa.MessageModels.Citizens;

public class GiveCitizenGiftRequest
{
    public Guid SourceInventoryId;
    public Guid CitizenId;
    public int RemoveAmount;
    public int TargetSlotIndex;
}

public class GiveCitizenGiftResponse
{
    public CitizenGiftResult Result;
}
