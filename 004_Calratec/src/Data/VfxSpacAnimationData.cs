/*
 * Ties a required id to a SpacId, an animation name and SpacRenderingArgs, all set on creation;
 * TimeScale stays null unless given.
 */
using Calratec.Graphics.VFX;

namespace Calratec.Data;

public class VfxSpacAnimationData
{
    public required string Id;
    public required string SpacId;
    public required string AnimationName;
    public required SpacRenderingArgs SpacRenderingArgs;
    public float? TimeScale;
}
