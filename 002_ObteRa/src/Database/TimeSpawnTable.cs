namespace ObteRa.Database;

/// <summary>
/// The spawn settings of one difficulty, by day and by night.
/// </summary>
public class TimeSpawnTable
{
    public DifficultySpawnTable? Day;
    public DifficultySpawnTable? Night;
}
