/*
 * Sway state for one object, driven by global wind. Initialize starts Timer at a random negative
 * offset so objects sway out of phase. Update advances the timer faster in stronger wind, and
 * GetBaseRotation turns it into a flicker value.
 */
using System;
using DorleZa.Shared.Helpers;

namespace Calratec.GameModels.Systems.Weather;

public struct WindSway
{
    public float Timer;
    public float SwaySpeed;

    public void Initialize(float swaySpeed)
    {
        Timer = RandomHelper.NextFloat(Globals.ParticleRandom, -10000f, -1000f);
        SwaySpeed = swaySpeed;
    }

    public void Update(float dt)
    {
        Timer += dt * SwaySpeed * GameState.Wind;
    }

    public float GetBaseRotation()
    {
        var wind = GameState.Wind;
        // Wind within ±1 gives no base lean. Beyond that, the excess is scaled by 1.5: wind 3
        // gives (3 − 1) × 1.5 = 3, and wind −2 gives −1.5.
        if (Math.Abs(wind) <= 1f)
        {
            wind = 0f;
        }
        else
        {
            wind -= Math.Sign(GameState.Wind);
            wind *= 1.5f;
        }

        return EffectHelper.FlickerHelper(Timer, 1f, GameState.Wind * 3f, wind);
    }
}
