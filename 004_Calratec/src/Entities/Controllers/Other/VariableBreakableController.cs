/*
 * Breakable variant of the variable-texture controller. When break_on_touch is set, any entity
 * collision flags the entity, and the next Update deletes it as broken instead of updating it.
 */
using DorleZa.Shared.Attributes;

using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using DorleZa.Shared.Models.Particle;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("break_on_touch", false)]
public class VariableBreakableController : VariableTextureController
{
    public bool BreakOnTouch;
    
    /// <summary>
    /// Set during collision handling and acted on in Update, so deletion happens on the next Update
    /// rather than inside the collision callback.
    /// </summary>
    private bool _shouldDie;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        BreakOnTouch = Parameters.GetBool("break_on_touch");
    }

    public override void Update(GameTime gameTime)
    {
        if (_shouldDie)
        {
            Entity.Delete(new EntityRemoveInfo(){RemoveType = EntityRemoveType.Broken});
            return;
        }

        base.Update(gameTime);
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity,
        Vector3 thisNewVelocity, Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        if (BreakOnTouch)
        {
            _shouldDie = true;
        }
        
        // The base collision result is still returned, so breaking doesn't change how this
        // collision resolves.
        return base.OnEntityCollision(otherEntity, thisOldVelocity, thisNewVelocity, otherOldVelocity, otherNewVelocity, out overrideVelocity);
    }
}
