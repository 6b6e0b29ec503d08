/*
 * Declares a material storage controller that takes a resource id and a storage type parameter,
 * and whose initialization does nothing.
 */
using DorleZa.Shared.Attributes;
using ObteRa.Models;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.MaterialStorage
{
    [ControllerParameter("resource_id", "")]
    [ControllerParameter(typeof(IOStorageType), "type", IOStorageType.Storage)]
    public class ServerMaterialStorageFluidContainerController : AbstractController
    {
        public override void EntityInitialize()
        {
        }
    }
}
