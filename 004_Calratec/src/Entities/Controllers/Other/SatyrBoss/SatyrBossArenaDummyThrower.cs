/*
 * Attaches a controller whose only override, entity initialization, does nothing.
 */
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.SatyrBoss;

public class SatyrBossArenaDummyThrower : AbstractController
{
    public override void EntityInitialize()
    {
    }
}
