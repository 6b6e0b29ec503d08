namespace Calratec.Entities.Controllers.Other;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Shared.Entity.Base;

/// <summary>
/// Picks a frame between the min and max frame parameters, based on the entity id.
/// </summary>
[ControllerParameter("min-frame", 0)]
[ControllerParameter("max-frame", 0)]
public class RandomFrameDecorController : AbstractController
{
    public override void EntityInitialize()
    {
        int minFrame = Parameters.GetInt("min-frame");
        int maxDiff = Parameters.GetInt("max-frame") - minFrame;

        if (maxDiff <= 0)
        {
            Entity.Frame = minFrame;
            return;
        }
        // Mod is used instead of % because hash codes can be negative. The result lies in [min,
        // max), so max-frame itself is never chosen.
        int randomFrame = MathExtension.Mod(Entity.Id.GetHashCode(), maxDiff) + minFrame;
        Entity.Frame = randomFrame;
    }
}
