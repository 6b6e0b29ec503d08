/*
 * Adds camera trauma every update in proportion to elapsed time, either until the duration passes
 * or, when the duration is not positive, until the owner stops calling Update.
 */
namespace Calratec.Graphics.VFX;

public class CameraShake
{
    private readonly float _strength;
    private readonly float _duration;
    private float _time;

    public bool Finished;


    public CameraShake(float strength, float duration = -1f)
    {
        _strength = strength;
        _duration = duration;
    }

    public void Update(float dt)
    {
        if (_duration > 0f)
        {
	        _time += dt;
	        if (_time > _duration)
	        {
		        Finished = true;
		        return;
	        }
        }
        
        // Scaling by dt * 60 keeps the trauma added per second independent of frame rate, e.g.
        // strength 0.1 adds about 6 per second.
        Globals.Game.Camera.AddTrauma(_strength * dt * 60f);
    }
}
