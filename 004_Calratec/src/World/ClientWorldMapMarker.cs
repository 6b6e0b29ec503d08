/*
 * Describes a named map marker placed at a position within one world, with an icon and an optional
 * flag.
 */
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Models;
using System;

namespace Calratec.World
{
public class ClientWorldMapMarker
{
    public required Guid Id;
    public required string IconId;
    public required Vector2 Position;
    public required Guid WorldId;

    // The name that is shown
    public required string Name;

    public IconFlag? IconFlag;
}
}
