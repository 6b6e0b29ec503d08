using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Shared.Models;
using System.Collections.Generic;

namespace Calratec.World.AutoTile
{
    public class AutoTile16TileSet
    {
        public readonly SpriteSheet Sprite;

        public enum AutoTile16TileType : byte
        {
            Neighbours = 0,
            AntiCorner = 1,
            CornersAndSides = 2
        }

        public AutoTile16TileType Type;

        /// <summary>
        /// Offsets the wholeland a bit, used for water bodies, currently only supporting negative offsets for water bodies
        /// </summary>
        public Microsoft.Xna.Framework.Point Offset;

        /// <summary>
        /// 32 slots: the low 16 for masks 0-15, the high 16 copy them when every mask given is
        /// below 16.
        /// </summary>
        public readonly MultiTilePattern[] MaskLookup = new MultiTilePattern[32];

        /// <summary>
        /// Reuses this list instead of creating a new one for eahc mask, but adds elemts based on
        /// how many maksValues there are
        /// </summary>
        private static readonly List<int>[] ReuseMaskSetupArr;

        /// <summary>
        /// Add all sime types of lists as capacity so none are needed
        /// </summary>
        static AutoTile16TileSet()
        {
            // One list per mask slot, reused across constructions; the static state makes building
            // two sets at once unsafe.
            ReuseMaskSetupArr = new List<int>[32];
            for(int i = 0; i < ReuseMaskSetupArr.Length; i++)
            {
                ReuseMaskSetupArr[i] = new List<int>(4);
            }
        }

        public AutoTile16TileSet(SpriteSheet sprite, int[] tileMasks)
        {
            Sprite = sprite;

            // Clear the lits
            for (int i = 0; i < ReuseMaskSetupArr.Length; i++)
            {
                ReuseMaskSetupArr[i].Clear();
            }

            bool dualMaskwork = true;

            // Negative masks mark frames that belong to no mask; a mask of 32 or more would index
            // past the array.
            for (int i = 0; i < tileMasks.Length; i++)
            {
                int mask = tileMasks[i];

                if (mask < 0)
                    continue;

                // Any mask of 16 or above means the sheet fills the upper half itself, so no
                // mirroring.
                if (mask >= 16)
                    dualMaskwork = false;

                ReuseMaskSetupArr[mask].Add(i);
            }

            if(dualMaskwork)
            {
                for (int i = 0; i < tileMasks.Length; i++)
                {
                    int mask = tileMasks[i];

                    if (mask < 0)
                        continue;

                    // Example: frame 7 with mask 3 goes into slots 3 and 19.
                    ReuseMaskSetupArr[mask + 16].Add(i);
                }
            }

            for (int i = 0; i < MaskLookup.Length; i++)
            {
                List<int> frames = ReuseMaskSetupArr[i];

                // Slots with no frames get a None pattern, which always yields frame 0.
                if (frames.Count == 0)
                {
                    MaskLookup[i] = new MultiTilePattern();
                    continue;
                }

                // ToArray copies, so clearing the shared lists for the next set leaves this
                // pattern intact.
                MaskLookup[i] = new MultiTilePattern(MultiTilePattern.Mode.Random, frames.ToArray());
            }

        }

        // This is used instad when doing animated grid (code for diagonal rules)
        public AutoTile16TileSet(SpriteSheet sprite, MultiTilePattern[] diagonalRuleLookup)
        {
            Sprite = sprite;
            // The given array is used as is, not copied, and is expected to hold 32 entries.
            MaskLookup = diagonalRuleLookup;
        }
    }
}
