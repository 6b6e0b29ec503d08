using System.Text.RegularExpressions;
using DorleZa.Shared.Graphics;

namespace DorleZa.Shared.Models.SpritesAnimationCollections
{
    /// <summary>
    /// A sprite animation collection ready to play: sprites point at their sheet by index, angles are
    /// in radians. Copies share the animations and only differ in their sheets.
    /// </summary>
    public class Spac
    {
        private static readonly Regex VariationSuffix = new(@"-\d*$");

        public string Name = "";
        public int Directions = 1;
        public SpriteSheet[] SpriteSheets = [];
        public SpacDirectionsAnimation[] SpritesAnimations = [];

        /// <summary>
        /// Builds the runtime form. A sprite's sheet index is that of the sheet whose texture carries
        /// its sheet name (0 when none does, as on a server that loads no textures), and its
        /// variation name is the tier suffix of that name ("-2" for "body-2", else empty), the key
        /// that skins keep their sheets under.
        /// </summary>
        public static Spac ParseSpacData(SpacData data)
        {
            var sheets = data.SpriteSheets ?? [];
            var spac = new Spac
            {
                Name = data.Name,
                Directions = data.Directions,
                SpriteSheets = (SpriteSheet[])sheets.Clone(),
                SpritesAnimations = new SpacDirectionsAnimation[data.SpritesAnimations?.Length ?? 0]
            };

            for (var a = 0; a < spac.SpritesAnimations.Length; a++)
            {
                var animationData = data.SpritesAnimations![a];
                var directions = animationData.SpritesAnimations ?? [];
                var animation = new SpacDirectionsAnimation
                {
                    AnimationName = animationData.AnimationName,
                    SpritesAnimations = new SpacAnimation[directions.Length]
                };
                for (var d = 0; d < directions.Length; d++)
                {
                    var frames = directions[d].Frames ?? [];
                    animation.SpritesAnimations[d].Frames = frames.Select(frame => new SpacFrame
                    {
                        TickLength = frame.TickLength,
                        Sprites = (frame.Sprites ?? []).Select(spriteData => ParseSprite(spriteData, sheets)).ToArray(),
                        Triggers = (frame.VfxTriggers ?? []).Select(SpacVfxTrigger.FromSpacData).ToArray()
                    }).ToArray();
                }

                spac.SpritesAnimations[a] = animation;
            }

            return spac;
        }

        private static SpacSprite ParseSprite(SpacSpriteData spriteData, SpriteSheet[] sheets)
        {
            var sprite = SpacSprite.FromSpacData(spriteData);
            var name = spriteData.SpriteSheetName ?? "";
            sprite.SpriteSheetIndex = Math.Max(0, Array.FindIndex(sheets, sheet => sheet?.Texture?.Name == name));
            sprite.VariationName = VariationSuffix.Match(Path.GetFileName(name)).Value;
            return sprite;
        }

        /// <summary>
        /// The animation with that name.
        /// </summary>
        public SpacDirectionsAnimation GetDirectionsAnimation(string animationName)
        {
            foreach (var animation in SpritesAnimations)
            {
                if (animation.AnimationName == animationName)
                    return animation;
            }

            throw new ArgumentException($"Spac '{Name}' has no animation '{animationName}'.", nameof(animationName));
        }

        /// <summary>
        /// The same animations drawn from other sheets, given in the order of this spac's sheets.
        /// </summary>
        public Spac GetCopyWithOtherSpriteSheets(params SpriteSheet[] spriteSheets)
        {
            var copy = (Spac)MemberwiseClone();
            copy.SpriteSheets = spriteSheets;
            return copy;
        }

        /// <summary>
        /// The same animations with every sheet's colours swapped through a row of the palette image.
        /// </summary>
        public Spac GetVersionWithPalette(string palettePath, int paletteRow)
        {
            return GetCopyWithOtherSpriteSheets(SpriteSheets.Select(sheet => new SpriteSheet(
                Content.GetTextureWithPaletteSwap(sheet.Texture.GraphicsDevice, sheet.Texture.Name, palettePath, paletteRow),
                sheet.NormalMap, sheet.MetalMap, sheet.SpriteWidth, sheet.SpriteHeight, sheet.Offset)).ToArray());
        }
    }
}
