/*
 * Snapshot handed to IAltarContext.SetState: for each of five areas, a HasChanged flag sits beside
 * the arguments carrying that area's new data. The flags are false in a default-initialised value.
 */
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;

namespace Calratec.CandideUI.WorshipUi.Altar;

public struct AltarState
{
    public Guid BuildingId;
    public bool BlessingsHasChanged;
    public AvailableBlessingsChangedArgs BlessingsArgs;
    public bool OfferingsHasChanged;
    public CurrentOfferingsChangedArgs CurrentOfferingsArgs;
    public bool InventoriesHasChanged;
    public GameStateActiveInventoriesArgs InventoriesArgs;
    
    public bool OrdinancesHasChanged;
    public AvailableOrdinancesChangedArgs OrdinancesArgs;
    
    public bool QuestsHasChanged;
    public GameStateWorldQuestsChangedArgs QuestsArgs;
}
