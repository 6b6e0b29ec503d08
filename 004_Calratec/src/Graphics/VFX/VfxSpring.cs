using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat.Projectiles;
using Shared.Entity;

namespace Calratec.Graphics.VFX;

/// <summary>
/// A line from an entity to another entity or to a projectile, such as a tether or a grappling
/// hook's rope. When it is told to finish, or its projectile is gone, the far end pulls back to the
/// start over RetractingTime seconds; it ends at once if either entity is removed.
/// </summary>
public class VfxSpring
{
    public static Color Color = new(120, 90, 60);
    public const float Thickness = 1f;

    public readonly EntityWrapper From;
    public readonly EntityWrapper? To;
    public readonly int? ProjectileId;
    public float RetractingTime;
    public bool Finished;

    private Vector3 _end;
    private bool _retracting;
    private float _retractedTime;

    public VfxSpring(EntityWrapper from, EntityWrapper to)
    {
        From = from;
        To = to;
        _end = to.Position;
    }

    public VfxSpring(EntityWrapper from, int projectileId)
    {
        From = from;
        ProjectileId = projectileId;
        _end = GameState.ProjectileSystem.Position[projectileId].Vector;
    }

    public void SetFinished()
    {
        if (RetractingTime <= 0) Finished = true;
        else _retracting = true;
    }

    public void Update(float dt)
    {
        if (From.Removed || (To != null && To.Removed))
        {
            Finished = true;
            return;
        }

        if (_retracting)
        {
            _retractedTime += dt;
            if (_retractedTime >= RetractingTime) Finished = true;
            return;
        }

        if (To != null)
        {
            _end = To.Position;
        }
        else if (ProjectileId is { } id)
        {
            if (GameState.ProjectileSystem.Mask[id] == ProjectileMask.None) SetFinished();
            else _end = GameState.ProjectileSystem.Position[id].Vector;
        }
    }

    public void Draw(SpriteBatch batch)
    {
        var start = From.Position;
        var end = _end;
        if (_retracting && RetractingTime > 0)
        {
            end = Vector3.Lerp(end, start, Math.Clamp(_retractedTime / RetractingTime, 0f, 1f));
        }
        batch.DrawLine(start.ToScreenSpace(), end.ToScreenSpace(), Color, Thickness);
    }
}
