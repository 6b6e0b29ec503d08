/*
 * Optional ids linking a quest instance to a citizen and a spawned entity.
 */
using System;

namespace Shared.Models.Quests;

public class QuestParameters
{
    public Guid? CitizenId;
    public Guid? SpawnedQuestRelatedEntityId;
}
