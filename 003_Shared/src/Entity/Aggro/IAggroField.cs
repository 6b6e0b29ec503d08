/*
 * Aggro range checks on 2D positions, plus filling a caller-supplied list with the entities that
 * trigger an owner's aggro.
 */
using Microsoft.Xna.Framework;

namespace Shared.Entity.Aggro;

public interface IAggroField
{
    bool CheckIfLostTarget(Vector2 position, Vector2 targetPosition);

    bool CheckIfTriggerDistance(Vector2 position, Vector2 targetPosition);

    void GetTriggeringEntities(EntityWrapper owner, List<EntityWrapper> resultList);
}
