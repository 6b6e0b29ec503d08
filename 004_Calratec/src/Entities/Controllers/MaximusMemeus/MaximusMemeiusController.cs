/*
 * Reuses the MagusOrcus creature controller unchanged, except that after base initialization its
 * animation state machine draws at double scale.
 */
using Calratec.Scripts.Entities.Creatures.Magus;
namespace Calratec.Entities.Controllers.MaximusMemeus;

public class MaximusMemeiusController : MagusOrcusController
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _animationStateMachine.Args.Scale = 2.0f;
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        base.Update(gameTime);
    }
}
