/*
 * Groups sprite-sheet frame indices by their tagged type, giving each of 15 types its own list of
 * candidate frames.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Calratec.World.AutoTile
{
public class AutoTile8EdgeSet
{
    public readonly SpriteSheet Sprite;

    public readonly List<int>[] TypeFrameLookup = new List<int>[15];

    public readonly float DetailsChance = 0.1f;

    public AutoTile8EdgeSet(SpriteSheet sprite, int[] tileTypes)
    {
        Sprite = sprite;

        for (int i = 0; i < TypeFrameLookup.Length; i++)
        {
            TypeFrameLookup[i] = [];
        }

        for(int i = 0; i < tileTypes.Length; i++)
        {
            int type = tileTypes[i];

            // Frames of type 5 go into no list, and types outside 0–14 throw.
            if (type == 5)
                continue;

            TypeFrameLookup[type].Add(i);
        }
    }
}
}
