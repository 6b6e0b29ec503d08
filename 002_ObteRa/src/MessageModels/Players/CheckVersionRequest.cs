/*
 * Request data carrying one release version for a compatibility check.
 */
using DorleZa.Shared.Models;

namespace ObteRa.MessageModels.Players;

public class CheckVersionRequest
{
    public ReleaseVersion Version;
}
