/*
 * Describes a blessing by id, name and icon, with an optional function that maps an entity to an
 * aura id and modified aura arguments.
 */
using Shared.Aura.Args;
using Shared.Entity;
using Shared.Text;

namespace Shared.Models.Gods;

public class Blessing
{
    public required string Id;
    public StringId Name;
    public required string IconId;

    public Func<EntityWrapper, (string Id, AbstractAuraArgs ModifiedArgs)?>? GetAura;
    public string? OnApplyNodeName;
}
