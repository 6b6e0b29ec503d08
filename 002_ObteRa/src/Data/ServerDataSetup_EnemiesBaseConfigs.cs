/*
 * Builds the enemy group definitions as a list of EnemiesBaseConfig. Each entry names the entity
 * base id for its melee, ranged, two special, elite and boss roles, and one entry also names a
 * spawner. The role ids come from the EntityIds constants, while the spawner id is parsed from a
 * GUID literal. The method takes no input and reads no state, so the list depends only on this
 * code.
 */
using ObteRa.Data.Dungeons;
using Shared;

namespace ObteRa.Data;

public static class ServerDataSetup_EnemiesBaseConfigs
{
    /// <summary>
    /// A collection expression creates a new list on each call, so a caller that edits or sorts the
    /// result does not change what the next call returns. Entries keep the order written here.
    /// </summary>
    public static List<EnemiesBaseConfig> SetupEnemiesBaseConfigs()
    {
        // The same entity can fill different roles across entries: FallenCenturion is the elite of
        // enemies:fallen but the melee of enemies:fallen:elite. Slots left out, as in the
        // ghost_town entries, keep EnemiesBaseConfig's default values.
        return [
            new EnemiesBaseConfig
            {
                // Ids are plain colon-separated strings, and nothing here checks that they are
                // unique, so a repeated id would yield two entries. Each variant, such as :elite
                // or :volcanic, sets its own slots independently of its base entry.
                Id = "enemies:fallen",
                MeleeEntityBaseId = EntityIds.Fallen,
                RangedEntityBaseId = EntityIds.FallenCrawler,
                Special1EntityBaseId = EntityIds.FallenBloat,
                Special2EntityBaseId = EntityIds.JumpingSkull,
                EliteEntityBaseId = EntityIds.FallenCenturion,
                BossEntityBaseId = EntityIds.MagusMinerva
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:grey_satyrs",
                MeleeEntityBaseId = EntityIds.GreySatyrBarbarian,
                RangedEntityBaseId = EntityIds.GreySatyrRanger,
                Special1EntityBaseId = EntityIds.GreySatyrTiny,
                Special2EntityBaseId = EntityIds.AutoScorpio0,
                EliteEntityBaseId = EntityIds.GreySatyrBrute,
                BossEntityBaseId = EntityIds.MagusDiana
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:satyrs",
                MeleeEntityBaseId = EntityIds.SatyrBarbarian,
                RangedEntityBaseId = EntityIds.SatyrRanger,
                Special1EntityBaseId = EntityIds.SatyrTiny,
                Special2EntityBaseId = EntityIds.AutoScorpio1,
                EliteEntityBaseId = EntityIds.SatyrBrute,
                BossEntityBaseId = EntityIds.MagusMercury,
                SpawnerEntityBaseId = Guid.Parse("bd800ea6-2af9-4190-9cf6-2c482ea978c0")
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:fallen:elite",
                MeleeEntityBaseId = EntityIds.FallenCenturion,
                RangedEntityBaseId = EntityIds.SkeletonArcher,
                Special1EntityBaseId = EntityIds.FallenBloat,
                EliteEntityBaseId = EntityIds.SkeletonWarrior,
                BossEntityBaseId = EntityIds.MagusMars
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:fallen:volcanic",
                MeleeEntityBaseId = EntityIds.BurningFallen,
                RangedEntityBaseId = EntityIds.BurningFallenCrawler,
                Special1EntityBaseId = EntityIds.BurningFallenBloat,
                Special2EntityBaseId = EntityIds.BurningFallenCenturion,
                EliteEntityBaseId = EntityIds.AshenSkeletonWarrior,
                BossEntityBaseId = EntityIds.MagusVulcan
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:fallen:volcanic:elite",
                MeleeEntityBaseId = EntityIds.AshenSkeletonWarrior,
                RangedEntityBaseId = EntityIds.AshenSkeletonArcher,
                Special1EntityBaseId = EntityIds.AshenJumpingSkull,
                Special2EntityBaseId = EntityIds.MagusCeres,
                EliteEntityBaseId = EntityIds.FireElemental,
                BossEntityBaseId = EntityIds.LavaConstruct
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:fallen:ghost_town",
                EliteEntityBaseId = EntityIds.MagusVenus
            },
            new EnemiesBaseConfig
            {
                Id = "enemies:fallen:ghost_town:elite",
                EliteEntityBaseId = EntityIds.MagusOrcus,
                BossEntityBaseId = EntityIds.Wraith
            }
        ];
    }
}
