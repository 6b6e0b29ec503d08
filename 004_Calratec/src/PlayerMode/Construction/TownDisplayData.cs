/*
 * Required town name, icon, id and core building id for display.
 */
using System;

namespace Calratec.PlayerMode.Construction;

public struct TownDisplayData
{
    public required string TownName;
    public required string TownIcon;
    public required Guid TownId;
    public required Guid TownCoreBuildingId;
}
