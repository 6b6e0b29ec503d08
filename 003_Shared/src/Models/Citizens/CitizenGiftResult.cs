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

    Good = Lovely
}
