namespace ObteRa.Entities.ControllerSets.AutoBallista;

public static class ServerAutoBallistaEnemyController
{
    /// <summary>
    /// The state of a ballista that is being built: 3 until half of the required progress, then 4,
    /// and 0 (ready) once it is complete.
    /// </summary>
    public static int GetConstructionState(float currentProgress, float requiredProgress)
    {
        if (currentProgress >= requiredProgress) return 0;
        return currentProgress >= requiredProgress / 2 ? 4 : 3;
    }
}
