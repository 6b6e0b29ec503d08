/*
 * Builds the prop theme definitions, each keyed by a props:<group>:<setting> id. Every entry gives
 * a torch base id, and some also give a ground-light base id. Guid.Parse runs on every call and
 * throws FormatException if a literal is malformed. An entry that omits GroundLightBaseId keeps
 * the type's default value.
 */
using ObteRa.Data.Dungeons;

namespace ObteRa.Data;

public static class ServerDataSetup_PropsBaseConfigs
{
    public static List<PropsBaseConfig> SetupPropsBaseConfigs()
    {
        return [
            new PropsBaseConfig
            {
                // The same literals recur across entries: one torch GUID appears in three entries
                // and one ground-light GUID in two. Editing a literal here changes only this
                // entry, not the others that share its value.
                Id = "props:satyrs:desert",
                TorchBaseId = Guid.Parse("ce1d8275-23b8-48e6-bfb3-a036ee48cdea"),
                GroundLightBaseId = Guid.Parse("2b6db663-aa4d-46b6-ac2f-5bc01ffab19a")
            },
            new PropsBaseConfig
            {
                Id = "props:fallen:desert",
                TorchBaseId = Guid.Parse("ce1d8275-23b8-48e6-bfb3-a036ee48cdea")
            },
            new PropsBaseConfig
            {
                Id = "props:satyrs:cavern",
                TorchBaseId = Guid.Parse("18c1036b-e8cc-41d8-8d69-a860326077b6")
            },
            new PropsBaseConfig
            {
                Id = "props:volcanic:foundry",
                TorchBaseId = Guid.Parse("8f7a575f-b218-4301-90c6-c2af84e836eb"),
                GroundLightBaseId = Guid.Parse("1d90ab33-f590-42bf-8e7d-24b190cf36ec")
            },
            new PropsBaseConfig
            {
                Id = "props:volcanic:cavern",
                TorchBaseId = Guid.Parse("ce1d8275-23b8-48e6-bfb3-a036ee48cdea"),
                GroundLightBaseId = Guid.Parse("1d90ab33-f590-42bf-8e7d-24b190cf36ec")
            }
        ];
    }
}
