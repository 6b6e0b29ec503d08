/*
 * Static description of a god: its id, localized name, icon and NoUnlocks flag.
 */
using Shared.Text;

namespace Shared.Models.Gods;

public class GodData
{
    public required string Id;
    public required StringId Name;
    public required string IconId;
    public bool NoUnlocks;
}
