namespace ObteRa.Models.Citizen
{
    /// <summary>
    /// A request moves through these in order, then goes back to waiting for the next one.
    /// </summary>
    public enum CitizenRequestStatus
    {
        // If citizen is not available to make request
        // Or if so happens they have no requests right now
        None,
        // Citizen has a request ready to trigger, and is actively looking for a player
        NewRequest,
        // Player has interacted with the request
        PlayerHasInteracted,
        // Citizen has been satisfied, resetting timer, making new request when ready
        PlayerHasFinishedRequest,

        // The same states under the names that the client's citizens and dialogue use.
        NeedsNewRequest = None, Available = NewRequest, AlreadyAccepted = PlayerHasInteracted, Done = PlayerHasFinishedRequest, Fulfilled = PlayerHasFinishedRequest,
    }
}
