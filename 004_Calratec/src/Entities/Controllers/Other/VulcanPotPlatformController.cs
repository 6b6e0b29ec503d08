/*
 * Attaches a controller whose only override, entity initialization, does nothing.
 */
using DorleZa.Shared.Attributes;
using Calratec.Graphics;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class VulcanPotPlatformController : AbstractController
{
    public override void EntityInitialize()
    {
    }
}
