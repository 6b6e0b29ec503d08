namespace Calratec.Graphics;

/// <summary>
/// A particle's heat. UpdateTemperature cools it from StartTemperature towards room temperature
/// (300) at the rate DecaySpeed, and the renderer colours hot particles by Temperature.
/// </summary>
public struct TemperatureComponent
{
    public float StartTemperature;
    public float Temperature;
    public float DecaySpeed;

    /// <summary>
    /// Sets the rate so that 99 percent of the heat above room temperature is gone after the
    /// given number of seconds: e^(-k * seconds) = 0.01.
    /// </summary>
    public void SetDecayTime(float seconds)
    {
        DecaySpeed = MathF.Log(100f) / seconds;
    }
}
