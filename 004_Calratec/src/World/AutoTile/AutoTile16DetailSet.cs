/*
 * Holds settings for scattering extra detail frames from a sprite sheet: chance, offset range and
 * flipping.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System;

namespace Calratec.World.AutoTile
{
public class AutoTile16DetailSet
{
    public required SpriteSheet Sprite;

    public int[] DetailFrames = Array.Empty<int>();

    public float DetailsChance = 0.05f;

    public Vector2 MaxOffset;

    public bool RandomFlipping = true;
}
}
