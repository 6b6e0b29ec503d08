/*
 * Response data: a compatibility flag, a release version and a password protection flag.
 */
using DorleZa.Shared.Models;

namespace ObteRa.MessageModels.Players;

public class CheckVersionResponse
{
    public bool Compatible;
    public ReleaseVersion Version;
    public bool IsPasswordProtected;
}
