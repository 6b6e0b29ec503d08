/*
 * Applies a flash colour to an entity for a number of VFX frames, fading its alpha to zero over
 * that time unless fading is off, then sets the entity's flash to zero. The owner calls Update
 * each frame until Finished is set.
 */
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Models;

namespace Calratec.Graphics.VFX;

public class VfxFlash
{
	public Vector4 StartColor;
	public bool Finished;
	public Vector4 CurrentColor;
	public readonly EntityWrapper Target;
	public readonly bool FlashNoFading;
	public readonly float DurationSeconds;
	private float _totalElapsedTime;


	public VfxFlash(Vector4 startColor, int duration, EntityWrapper target, bool flashNoFading)
	{
		StartColor = startColor;
		CurrentColor = startColor;
		Target = target;
		FlashNoFading = flashNoFading;
		// The duration arrives in VFX frames and is converted to seconds here.
		DurationSeconds = duration * VfxPlayer.SecondsPerVfxFrame;
	}

	public void Update(float dt)
	{
		if (!FlashNoFading)
		{
			// Alpha is computed before this frame's dt is added, so the first update shows the
			// full start alpha.
			CurrentColor.W = MathHelper.Lerp(StartColor.W, 0, _totalElapsedTime / DurationSeconds);
		}

		if (Target.Removed)
		{
			Finished = true;
			return;
		}

		Target.FlashColor = CurrentColor;

		if (_totalElapsedTime >= DurationSeconds)
        {
            Finished = true;
            Target.FlashColor = Vector4.Zero;
        }
        
        _totalElapsedTime += dt;
    }
}
