/*
 * A light that follows an entity, follows a projectile slot, or stays at a fixed point, and
 * recomputes its color on each update. The color is Args.Color, scaled by a fade multiplier when
 * fading is on and then by the time-of-day curve when the world uses time-based light. Position
 * adds Args.Offset to the tracked point. VfxPlayer owns the instances and removes each one once
 * Finished is set.
 */
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Graphics.VFX;

public class VfxLightSource
{
    public VfxLightSourceArgs Args;
    public float Time = 0;
    public bool Finished;
    public Vector3 CurrentColor;

    private readonly EntityWrapper _target;
    private readonly int? _projectileId;
    private Vector3 _internalPosition = Vector3.Zero;
    public Vector3 Position => _internalPosition + Args.Offset;

    public VfxLightSource(EntityWrapper target, int? projectileId, Vector3? position)
    {
        _target = target;
        _projectileId = projectileId;
        if (position.HasValue)
        {
            _internalPosition = position.Value;
        }
    }

    public void Update(float dt)
    {
        Time += dt;
        // An entity target takes precedence over a projectile id. With neither, the position
        // passed to the constructor stays fixed.
        if (_target != null)
        {
            if (_target.Removed)
            {
                Finished = true;
                return;
            }
            _internalPosition = _target.Position;
        }
        else if (_projectileId.HasValue)
        {
            _internalPosition = GameState.ProjectileSystem.Position[_projectileId.Value].Vector;
        }

        // With IgnoreDuration set, the light lasts until its target is removed or the list is
        // cleared.
        if (!Args.IgnoreDuration && Time > Args.Duration)
        {
            Finished = true;
            return;
        }

        if (Args.Fade)
        {
            var fadeAmount = Fade.GetTransparencyMultiplier(Time, Args.Duration, Args.FadeType, Args.FadeTime);
            CurrentColor = Args.Color * fadeAmount;
        }
        else
        {
            CurrentColor = Args.Color;
        }

        // Exterior worlds always apply the curve. Interiors apply it only when their lighting
        // properties enable it; otherwise the factor is 1.
        var timeBasedLightCurve = WorldHandler.Mode == WorldHandler.WorldMode.Exterior || InteriorWorldHandler.World.SharedWorld.LightingProperties.TimeBasedLights ? AmbienceSystem.GetTimeBasedLightCurve() : 1;
        CurrentColor *= timeBasedLightCurve;
    }
}
