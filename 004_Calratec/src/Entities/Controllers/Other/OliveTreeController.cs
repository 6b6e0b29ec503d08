/*
 * Olive tree controller with no behaviour of its own: initialization, damage handling and updates
 * all defer directly to FruitTreeController.
 */
namespace Calratec.Entities.Controllers.Other;
using Microsoft.Xna.Framework;
using Shared.Combat;

public class OliveTreeController : FruitTreeController
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }
}
