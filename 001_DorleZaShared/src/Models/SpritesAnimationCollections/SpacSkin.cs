/*
 * Skin settings: a Vector4 color, sprite sheets keyed by name, a HideBase flag and a depth offset.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    public struct SpacSkin
    {
        public Vector4 Color;

        public Dictionary<string, SpriteSheet> SpriteSheets;

        public bool HideBase;

        public float DepthOffset;
    }
}
