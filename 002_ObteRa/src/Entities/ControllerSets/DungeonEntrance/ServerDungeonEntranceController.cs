/*
 * Declares two controllers whose initialization does nothing; the first also carries a "hidden"
 * controller parameter attribute with the value false.
 */
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using ObteRa.Entities;
using ObteRa.SyncStrategies;
using Shared;
namespace ObteRa.Entities.ControllerSets.DungeonEntrance;

[ControllerParameter("hidden", false)]
public class ServerDungeonEntranceController : AbstractController
{
    public override void EntityInitialize()
    {
    }
}

public class ServerDungeonExitPortalController : AbstractController
{
    public override void EntityInitialize()
    {
    }
}
