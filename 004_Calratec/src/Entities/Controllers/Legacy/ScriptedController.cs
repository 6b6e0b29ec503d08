/*
 * Hands entity events to a script imported by the id in the "script" controller parameter. Each
 * hook forwards to the matching script callback when one is set, and otherwise does nothing or
 * returns a fixed default.
 */
using Calratec.Database.Importers;
using Calratec.Scripts;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy;

[DorleZa.Shared.Attributes.ControllerParameterAttribute("script", "")]
internal class ScriptedController : AbstractController
{
    private Script _script;

    public override void EntityInitialize()
    {
        string scriptID = Parameters.GetString("script", "");

        // An empty id yields a placeholder script named "no script", so _script is never null
        // after initialization and the hooks only need to null-check the callbacks.
        if (scriptID.Length > 0)
        {
            _script = ScriptImporter.ImportEvent(scriptID, Entity);
        }
        else
        {
            _script = new Script("", "no script", Entity);
        }
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity, Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = new Vector3();
        _script.OnEntityCollision?.Call(otherEntity);
        return false;
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // Without a handler the method returns true. With one, the script's first return value is
        // unboxed to bool, so it must be a bool.
        if (_script.OnOutOfHealth is null)
        {
            return true;
        }
        else
        {
            return (bool)_script.OnOutOfHealth.Call()[0];
        }
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        _script.OnProjectileHit?.Call(id);
        return true;
    }

    public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        _script.OnTerrainCollision?.Call();
    }

    public override void Update(GameTime gameTime)
    {
        _script.Update?.Call(gameTime.ElapsedGameTime.TotalSeconds);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        if (_script.OnInteract != null)
        {
            // Unlike the other hooks, interaction goes through the script's own Call rather than
            // the callback's.
            _script.Call(_script.OnInteract, otherEntity);
        }
    }

    public override AbstractController Clone(EntityWrapper entity)
    {
        // MemberwiseClone copies the _script reference, so EntityInitialize is re-run to give the
        // clone its own script bound to the new entity.
        ScriptedController clone = (ScriptedController)this.MemberwiseClone();
        clone.Entity = entity;
        clone.EntityInitialize();
        return clone;
    }
}
