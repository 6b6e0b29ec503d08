namespace Shared.Models.Quests.Objectives;

/// <summary>
/// TownCore is the zero value, and the default for an unset interaction.
/// </summary>
public enum PlayerObjectiveInteractionType
{ // Related to the quest giver, because these will all most likely also give the player something.
    /// <summary>
    /// Interacts with the town core. This can be used to by e.g. to pay the town core by using her interactions.
    /// </summary>
    TownCore,
    Altar,
    Citizen,
    Leatherworker,
    FoodStorage,

    // The same interactions under the names the client reports them by: opening the town's
    // overview, the altar, the leatherworker's workshop or the food store's chest, and talking to
    // a citizen.
    TownOverviewCheck = TownCore,
    ReligiousBuildingOpen = Altar,
    LeatherWorkshopOpen = Leatherworker,
    ChestOpen = FoodStorage,
    Conversation = Citizen,
}
