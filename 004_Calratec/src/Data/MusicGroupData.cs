/*
 * Groups music event names under an id, with a boss music priority.
 */
namespace Calratec.Data;

public class MusicGroupData
{
    public required string Id;
    public required string[] EventNames;
    public int BossMusicPriority;
}
