/*
 * Counts seconds down from the last value given to SyncTimer or the constructor, stopping at zero,
 * and formats what is left. Until one of those has set a value, GetTimeString returns "-".
 */
using System;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.Toolkit
{
    public class PredictionCountdownClock
    {
        private float _currentTime;
        public bool HasBeenInitialized;

        public PredictionCountdownClock() { }
        public PredictionCountdownClock(float currentTime)
        {
            _currentTime = currentTime;
            HasBeenInitialized = true;
        }

        public void SyncTimer(float syncValue)
        {
            if (!HasBeenInitialized)
                HasBeenInitialized = true;

            _currentTime = syncValue;
        }

        public void Update(GameTime gameTime)
        {
            // For example, a clock synced to 10 that gets one Update with 0.25 s elapsed holds
            // 9.75; any result below zero is clamped to 0.
            _currentTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_currentTime < 0)
                _currentTime = 0;
        }

        public string GetTimeString(ClockStringFormat format)
        {
            if (!HasBeenInitialized)
                return "-";

            // Only HMS is handled; any other format throws.
            return format switch
            {
                ClockStringFormat.HMS =>
                    TimeTextHelper.GetTimeLeftDisplayCombined(totalSeconds: _currentTime),
                _ => throw new ArgumentOutOfRangeException(paramName: nameof(format), actualValue: format, message: null)
            };
        }
    }
}
