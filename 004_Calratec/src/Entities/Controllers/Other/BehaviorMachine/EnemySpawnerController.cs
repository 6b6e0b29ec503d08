/*
 * A controller with no behaviour of its own: initialization is empty.
 */
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class EnemySpawnerController() : AbstractController
{
    public override void EntityInitialize()
    {
    }
};
