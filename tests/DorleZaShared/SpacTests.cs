/*
 * Writes animation data to a temporary file and reads it back. The read data is parsed into
 * playable animations, and the test checks that angles, frames, offsets, variation names and
 * effect triggers carry over. Looking up an unknown animation must throw. A second test steps a
 * non-looping animation state far past its end and checks that it holds its last frame.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.SpacSystem;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

// CandideReflection.Instance fills its maps lazily and is not thread-safe, so these run one at a time.
[Collection("CandideReflection")]
public class SpacTests
{
    [Fact]
    public void AWrittenSpacFileParsesIntoPlayableAnimations()
    {
        // One named animation, walk, holds one animation per direction; Directions is 2 and two
        // animations are listed.
        var data = new SpacData
        {
            Name = "crab",
            Directions = 2,
            SpritesAnimations =
            [
                new SpacDirectionsAnimationData
                {
                    AnimationName = "walk",
                    SpritesAnimations =
                    [
                        new SpacAnimationData { Frames = [new SpacFrameData { TickLength = 0.1f, Sprites = [new SpacSpriteData { SpriteSheetName = "media/crab/walk-2", Angle = 90, Frame = 3, Offset = new Vector2(1, 2) }] }] },
                        new SpacAnimationData { Frames = [new SpacFrameData { TickLength = 0.2f, Sprites = [new SpacSpriteData { SpriteSheetName = "media/crab/walk" }], VfxTriggers = [new SpacVfxTriggerData { SpacId = "dust", Angle = 180 }] }] },
                    ]
                }
            ]
        };
        var path = Path.Combine(Path.GetTempPath(), $"spac-{Guid.NewGuid()}.spac");
        try
        {
            SpacWriter.WriteSpacToFile(data, path, CandideReflection.Instance);
            var read = SpacReader.ReadSpacFromFile(path, null!, null!, CandideReflection.Instance)!;

            var spac = Spac.ParseSpacData(read);

            Assert.Equal("crab", spac.Name);
            var walk = spac.GetDirectionsAnimation("walk");
            Assert.Equal(2, walk.SpritesAnimations.Length);
            var sprite = walk.SpritesAnimations[0].Frames[0].Sprites[0];
            // The sprite's Angle of 90 in the data comes out as π/2, so parsing converts degrees
            // to radians.
            Assert.Equal(MathHelper.PiOver2, sprite.Angle, 5);
            Assert.Equal(3, sprite.Frame);
            Assert.Equal(new Vector2(1, 2), sprite.Offset);
            // The sheet name ends in walk-2, so its variation name is "-2".
            Assert.Equal("-2", sprite.VariationName);
            var frame = walk.SpritesAnimations[1].Frames[0];
            // The second sheet name ends in plain walk, so its variation name is empty.
            Assert.Equal("", frame.Sprites[0].VariationName);
            Assert.Equal("dust", frame.Triggers[0].SpacId);
            // An animation name that is not in the data throws ArgumentException rather than
            // returning null.
            Assert.Throws<ArgumentException>(() => spac.GetDirectionsAnimation("swim"));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ANonLoopingStateHoldsItsLastFrameAfterALongStep()
    {
        // Three frames, each with a TickLength of 6.
        var frames = new[] { new SpacFrame { TickLength = 6 }, new SpacFrame { TickLength = 6 }, new SpacFrame { TickLength = 6 } };
        var die = new SpacDirectionsAnimation { AnimationName = "die", SpritesAnimations = [new SpacAnimation { Frames = frames }] };
        var state = new SpacAnimationState(die, 1, looping: false);

        // One second spans ten frames of 0.1 s, far past the last of three.
        state.Update(1f);

        // The last index is 2; a non-looping state stays on it and reports done instead of
        // wrapping to 0.
        Assert.Equal(2, state.GetCurrentFrameIndex());
        Assert.True(state.IsDone());
    }
}
