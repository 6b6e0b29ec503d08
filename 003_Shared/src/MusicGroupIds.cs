/*
 * Music group keys: a boss default, one boss of its own, a daytime default and the desert.
 */
namespace Shared;

public static class MusicGroupIds
{
    public const string BossDefault = "music_group:boss:default";
    public const string BossPyzifax = "music_group:boss:pyzifax";
    public const string DefaultDay = "music_group:day";
    public const string Desert = "music_group:desert";
}
