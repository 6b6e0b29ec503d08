/*
 * Entity component with a nullable carried id, a carry offset and a player-steal switch.
 */
using System;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;

namespace Shared.Entity.Components;

[EntityComponent]
public struct Carrier
{
    public Guid? CarriedId;

    public Vector3 Offset;

    public bool AllowPlayerSteal;
}
