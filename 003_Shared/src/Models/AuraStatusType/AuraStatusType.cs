using Shared.Text;

namespace Shared.Models.AuraStatusType;

/// <summary>
/// Kind of status an aura puts on its target (burning, poisoned, ...), shown with its icon.
/// </summary>
public class AuraStatusType
{
    public string Id = string.Empty;
    public StringId DisplayName;
    public string IconId = string.Empty;
}
