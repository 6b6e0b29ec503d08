/*
 * Adapts one spac animation to the machine's state interface, forwarding timing, direction and
 * frame queries to an inner spac state and drawing its sprites layered with skins. The constructor
 * picks the animation by name and marks every sprite with a non-default tag as hidden across all
 * of the spac's animations. When no animation matches, it builds an empty state.
 * SetPropertiesForEntity sets the direction from the entity before drawing. DrawPlayer then draws
 * the default sprites and the skin overlays for tagged sprites.
 */
using System.Linq;
using Calratec.Entities.Ai;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Animations;

public class PlayerSpacState : IAnimationState, ISpacAnimationState
{
    public string StateName { get; set; }
    public float TimeScale { get; set; } = 1f;

    [Unmanaged]
    public readonly Spac Spac;
    public readonly ISpacAnimationState SpacState;

    public int CurrentDirection { get => SpacState.CurrentDirection; set => SpacState.CurrentDirection = value; }

    public bool IsBlending
    {
        get => SpacState.IsBlending;
        set => SpacState.IsBlending = value;
    }

    public PlayerSpacState(Spac spac, SpacAnimationArguments args)
    {
        // If several animations share the name, the first one wins.
        SpacDirectionsAnimation spacDirectionsAnimations = spac.SpritesAnimations.FirstOrDefault(sda =>
        {
            return sda.AnimationName == args.AnimationName;
        });

        // Hide frames with skins
        var spacDirectionsArray = spac.SpritesAnimations;
        // Walks every animation of the spac, not just the chosen one, and writes Hidden into the
        // spac's own sprite arrays, so anything else reading this spac sees those sprites hidden
        // too.
        for (var k = 0; k < spacDirectionsArray.Length; k++)
        {
            var spacParts = spacDirectionsArray[k].SpritesAnimations;
            for (var i = 0; i < spacParts.Length; i++)
            {
                var frames = spacParts[i].Frames;

                foreach (var frame in frames)
                {
                    for (var j = 0; j < frame.Sprites.Length; j++)
                    {
                        if (frame.Sprites[j].Tag != SpacSpriteTag.Default)
                        {
                            frame.Sprites[j].Hidden = true;
                        }
                    }
                }
            }
        }

        Spac = spac;
        // With no animation named args.AnimationName the default one has no name and no sprites,
        // so the state is empty.
        StateName = spacDirectionsAnimations.AnimationName;
        if (spacDirectionsAnimations.SpritesAnimations == null)
        {
            SpacState = new EmptySpacAnimationState();
        }
        else
        {
            SpacState = new SpacAnimationState(spacDirectionsAnimations, spac.Directions, args.Loop, args.HasExitTime, args.ExitTime, args.BaseAnimationSpeed);
        }
    }

    public SpacFrame GetCurrentFrameForDirection(int direction)
    {
        SpacState.CurrentDirection = direction;
        return SpacState.GetCurrentFrame();
    }

    public void Update(float dt)
    {
        SpacState.TimeScale = TimeScale;
        SpacState.Update(dt);
    }

    public void SetPropertiesForEntity(EntityWrapper entity)
    {
        // The entity's facing is reduced to one of eight integer directions on the inner state;
        // the entity is also flagged as spac-drawn.
        SpacState.CurrentDirection = entity.Direction.DirectionTo8IntDirection();
        entity.UsesSpac = true;
    }

    
    public void DrawPlayer(EntityWrapper entity, SpacSkins skins)
    {
        float halfHeight = entity.Shape.BoundingBox.Height / 2;
        var frame = SpacState.GetCurrentFrame();

        // Each sprite gets a base depth 0.05 above the previous one, starting at 0, so the third
        // sprite gets 0.1 and sprites keep their array order in depth.
        float depthOffsetStep = 0.05f;
        float depthOffsetBase = -depthOffsetStep;
        
        foreach (var sprite in frame.Sprites)
        {
            depthOffsetBase += depthOffsetStep;

            var spriteSheet = GetSpriteSheet(sprite.SpriteSheetIndex);

            // X offset is kept, Y is half the bounding box height, and Z is minus the sprite's Y
            // offset minus half the sheet's sprite height. Example: offset (3, 10), sprite height
            // 32 and box height 16 give (3, 8, -26) added to the position.
            var spriteOffset = new Vector3(sprite.Offset.X, halfHeight, -sprite.Offset.Y - (spriteSheet.SpriteHeight / 2f));

            var position = entity.Position + spriteOffset;

            var spriteIndex = sprite.Frame;

            var drawDefaultSprite = true;

            // Only an outline sprite with an outline skin present skips its default sprite; every
            // other tag still draws the default sprite.
            switch (sprite.Tag)
            {
                case SpacSpriteTag.Outline when skins.Skins.ContainsKey(SpacSpriteTag.Outline):
                    drawDefaultSprite = false;
                    break;
                case SpacSpriteTag.Hair:
                    break;
                case SpacSpriteTag.Head:
                    break;
                case SpacSpriteTag.Body:
                    break;
                case SpacSpriteTag.Accessory:
                    break;
            }

            if (drawDefaultSprite)
            {
                DeferredRenderer.DrawSprite(position, spriteSheet, spriteIndex, sprite.Flip, sprite.DepthOffset + depthOffsetBase, sprite.Angle, Vector3.Zero, default(Vector4), entity.FlashColor);
            }

            // Each skin entry for the tag draws the sprite's variation in the entry's colour, if
            // the entry has a sheet for that variation.
            if (sprite.Tag != SpacSpriteTag.Default && skins.Skins.TryGetValue(sprite.Tag, out var entries))
            {
                foreach (var entry in entries)
                {
                    // Every entry uses the same offset, the step divided by the entry count plus
                    // one, placing them between this sprite's depth and the next sprite's base.
                    // With 3 entries the offset is 0.0125.
                    var depthOffset = depthOffsetStep / (entries.Count + 1);
                    if (entry.SpriteSheets.TryGetValue(sprite.VariationName, out var variationSpriteSheet))
                    {
                        DeferredRenderer.DrawSprite(position, variationSpriteSheet, spriteIndex, sprite.Flip, sprite.DepthOffset + depthOffsetBase + depthOffset, sprite.Angle, Vector3.Zero, entry.Color, entity.FlashColor);
                    }
                }
            }
        }
    }

    public SpriteSheet GetSpriteSheet(int index)
    {
        return Spac.SpriteSheets[index];
    }

    public bool IsDone()
    {
        return SpacState.IsDone();
    }

    public void Restart()
    {
        SpacState.Restart();
    }

    /// <summary>
    /// Explicit implementation: the frame data is reachable only through ISpacAnimationState, since
    /// the public GetCurrentFrame returns an index.
    /// </summary>
    SpacFrame ISpacAnimationState.GetCurrentFrame()
    {
        return SpacState.GetCurrentFrame();
    }

    /// <summary>
    /// Both frame methods return the inner state's frame index.
    /// </summary>
    public int GetCurrentFrame() => SpacState.GetCurrentFrameIndex();

    public int GetCurrentFrameIndex() => SpacState.GetCurrentFrameIndex();
    public float GetBaseDuration() => SpacState.GetBaseDuration();

    public float GetAnimationProgress() => SpacState.GetAnimationProgress();

    public void SetIndex(int index) => SpacState.SetIndex(index);
}
