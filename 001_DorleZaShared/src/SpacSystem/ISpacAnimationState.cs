/*
 * Declares the contract for an animation state that advances by elapsed time, reports its current
 * frame, direction and progress, and can restart or jump to a frame index.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;

namespace DorleZa.Shared.SpacSystem;

public interface ISpacAnimationState
{
    float TimeScale { get; set; }
    string StateName { get; }
    int CurrentDirection { get; set; }
    bool IsBlending { get; set; }

    void Update(float dt);
    bool IsDone();
    void Restart();

    SpacFrame GetCurrentFrame();
    int GetCurrentFrameIndex();
    float GetBaseDuration();
    float GetAnimationProgress();
    void SetIndex(int index);
}
