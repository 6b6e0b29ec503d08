/*
 * Holds the settings for building one spac state by animation name. Omitting the exit time sets
 * HasExitTime to false and ExitTime to 1; base speed defaults to 1.
 */
namespace Calratec.Entities.Animations;

public class SpacAnimationArguments
{
    public readonly string AnimationName;
    public readonly bool Loop;
    public readonly bool HasExitTime;
    public readonly float ExitTime;
    public readonly float BaseAnimationSpeed;

    public SpacAnimationArguments(string animationName, bool loop, float baseAnimationSpeed = 1f, float? exitTime = null)
    {
        AnimationName = animationName;
        Loop = loop;
        BaseAnimationSpeed = baseAnimationSpeed;

        if (exitTime != null)
        {
            HasExitTime = true;
            ExitTime = exitTime.Value;
        }
        else
        {
            HasExitTime = false;
            ExitTime = 1;
        }
    }
}
