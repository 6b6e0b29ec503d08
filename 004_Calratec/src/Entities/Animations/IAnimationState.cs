
using Shared.Entity;
namespace Calratec.Entities.Animations;

public interface IAnimationState
{
    float TimeScale { get; set; }
    public void Update(float dt);
    /// <summary>
    /// Sets the start properties for an entity
    /// </summary>
    public void SetPropertiesForEntity(EntityWrapper entity);
    public bool IsDone();
    public string StateName { get; set; }
    public void Restart();
    int GetCurrentFrame();
    /// <summary>
    /// Gets the current frame/index for the state.
    /// *NOTE*
    /// States like jump, will have 5+ frames yet frame animation only consists of 3
    /// states. The state handles the final CurrentFrame.
    /// .
    /// </summary>
    /// <returns></returns>
    int GetCurrentFrameIndex();
}
