/*
 * Entity component holding an entity's drop table system.
 */
using DorleZa.Shared.Attributes;
using Shared.Models.DropTables;

namespace Shared.Entity.Components;

[EntityComponent]
public struct DropTableComponent
{
    public DropTableSystem DropTable;
}
