/*
 * Animation timing: 60 ticks per second, so TickRate is 1/60.
 */
namespace DorleZa.Shared;

public static class AnimationConstants
{
    public const int TicksPerSecond = 60;
    public const float TickRate = 1f / TicksPerSecond;
    public const float DefaultFrameTickAmount = 6.0f;
}
