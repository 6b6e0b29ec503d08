using DorleZa.Shared.Graphics;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    /// <summary>
    /// The stored form of a sprite animation collection ("spac"): its sheets and, per animation, one
    /// list of frames for each direction. Sprites name their sheet by the sheet texture's name.
    /// </summary>
    public class SpacData
    {
        public string Name = "";
        public int Directions = 1;
        public SpriteSheet[] SpriteSheets = [];
        public SpacDirectionsAnimationData[] SpritesAnimations = [];
    }
}
