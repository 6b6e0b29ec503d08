/*
 * Moves the entity between its spawn position and the spawn position plus the "target_position"
 * offset: State 1 eases toward the target and State 2 back. Interaction and server state changes
 * reset Timer, which restarts the easing.
 */
using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class PuzzleMovableController : AbstractController
{
    private Vector3 _offsetPosition;
    private Vector3 _targetPosition, _returnPosition;
    private float _moveTime;

    public override void EntityInitialize()
    {
        _offsetPosition = Parameters.GetVector3("target_position");
        _moveTime = Parameters.GetFloat("time", 1);
        // Both endpoints are fixed once at initialization from the spawn position.
        _targetPosition = Entity.Position + _offsetPosition;
        _returnPosition = Entity.Position;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
        Timer = 0;
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        Timer = 0;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        Timer += Entity.Fdt;
        switch (State)
        {
            case 1:
                // The lerp starts from the current position each frame, so steps compound. The
                // ratio Timer/_moveTime is clamped to 0..1. With the default time of 1, after 0.5
                // s the factor is BounceOut(0.5), and from 1 s on it stays BounceOut(1). Any other
                // State leaves the position unchanged.
                Entity.Position = Vector3.Lerp(Entity.Position, _targetPosition, InterpolationHelper.BounceOut((Timer / _moveTime).Limit0To1()));
                break;
            case 2:
                Entity.Position = Vector3.Lerp(Entity.Position, _returnPosition, InterpolationHelper.BounceOut((Timer / _moveTime).Limit0To1()));
                break;
        }
    }
}
