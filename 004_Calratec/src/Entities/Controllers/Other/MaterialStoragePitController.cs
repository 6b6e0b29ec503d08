/*
 * Material storage pit controller with no behaviour of its own; EntityInitialize is empty, so
 * everything else comes from AbstractController.
 */
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other
{
    public class MaterialStoragePitController : AbstractController
    {
        public override void EntityInitialize()
        {
        }
    }
}
