/*
 * Defines the destructable object sets for dungeon themes, each mapping pot, barrel, crate and two
 * special pot slots to base ids parsed from fixed GUID strings.
 */
using ObteRa.Data.Dungeons;

namespace ObteRa.Data
{
    public static class ServerDataSetup_DestructablesBaseConfigs
    {
        public static List<DestructablesBaseConfig> SetupDestructablesBaseConfigs()
        {
            // Both sets share the same two special pot ids and differ only in pot, barrel and
            // crate. Guid.Parse throws FormatException if any string is edited into an invalid
            // form.
            return [ new DestructablesBaseConfig() { Id = "destructables:satyrs:desert", PotBaseId = Guid.Parse("66d90c02-7210-4555-b1a4-b94ecca354fb"), BarrelBaseId = Guid.Parse("3c0a1fcb-f786-4a14-a126-8384beabbb75"), 
                CratesBaseId = Guid.Parse("2bf2585b-33cd-40e6-a396-9f678c8c5249"), Special1PotBaseId = Guid.Parse("01c5bbd7-c922-4e2b-8404-32facdb40d2f"), Special2PotBaseId = Guid.Parse("dd6159af-6963-490b-8f42-a91b469a152c")},
            new DestructablesBaseConfig() { Id = "destructables:volcanic:foundry", PotBaseId = Guid.Parse("05657109-e1db-49f5-9fa9-c3f04407bb27"), BarrelBaseId = Guid.Parse("bccbcefb-76bf-4279-b509-549bb35d3d4b"), 
                CratesBaseId = Guid.Parse("aac708b8-1a9e-47d1-b1f5-dbb76c36829b"), Special1PotBaseId = Guid.Parse("01c5bbd7-c922-4e2b-8404-32facdb40d2f"), Special2PotBaseId = Guid.Parse("dd6159af-6963-490b-8f42-a91b469a152c")},
            ];
        }
    }
}
