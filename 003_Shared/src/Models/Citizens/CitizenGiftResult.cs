namespace Shared.Models.Citizens;

/// <summary>
/// How a citizen reacted to a gift; Cancelled means no gift was given.
/// </summary>
public enum CitizenGiftResult
{
    Lovely,
    Ok,
    Bad,
    Cancelled,

    Good = Lovely,
    // A gift window closed without a gift, or a failed request: no gift was given.
    Error = Cancelled
}
