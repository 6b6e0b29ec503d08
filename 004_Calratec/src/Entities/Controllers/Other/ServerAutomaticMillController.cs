namespace ObteRa.Entities.ControllerSets.AutomaticMill;

public static class ServerAutomaticMillController
{
    /// <summary>
    /// Progress is counted in whole turns of the spinner, whichever way it turns.
    /// </summary>
    public static float CalculateProgress(float previousRotation, float rotation) => MathF.Abs(rotation - previousRotation) / MathHelper.TwoPi;
}
