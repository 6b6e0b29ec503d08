using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Shared.Aura;

/// <summary>
/// How an aura shows on its entity (sounds, particles, animations, light), on the side that draws
/// it.
/// </summary>
public interface IAuraVisuals
{
    void Update(EntityWrapper entity, float dt);
    void OnAuraFirstApplyVisuals(EntityWrapper target, bool isStatic);
    void OnAuraApplyVisuals(EntityWrapper target);
    void OnAuraFinished(EntityWrapper target);
    void Dispose();
    /// <summary>
    /// Plays the named looping animation on the target, offset from it, under the key, for the
    /// duration.
    /// </summary>
    void PlayLoopingVfx(string animationId, EntityWrapper target, Vector3 offset, string key, float duration);
}
