/*
 * Time-based effect helpers: a layered sine flicker, and a spawner that turns an average
 * per-second rate into whole calls for one frame.
 */
using System;

#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace DorleZa.Shared.Helpers {
    public static class EffectHelper {
        /// <summary>
        /// The fixed seed 0 makes the fractional spawn decisions repeat the same sequence on every
        /// run; every SpawnParticles call shares this instance.
        /// </summary>
        public static readonly Random ParticleSpawnRandomSource = new(0);

        /// <summary>
        /// phaseShift moves the flicker along in time after speed scales it.
        /// </summary>
        public static float FlickerHelper(float time, float speed = 1f, float strength = 1f, float baseValue = 0, float phaseShift = 0) {
            // 1.75 is the sum of the three wave amplitudes (1 + 0.5 + 0.25), which keeps the
            // flicker within plus or minus strength around baseValue.
            strength /= 1.75f;

            time = time * speed + phaseShift;
            var flicker = 1f * MathF.Sin(time * 3.0f)
                          + 0.5f * MathF.Sin(time * 4.7921f)
                          + 0.25f * MathF.Sin(time * 7.1233454f);

            flicker *= strength;
            return baseValue + flicker;
        }

        /// <summary>
        ///     毎秒の平均アクション数に応じて、差分時刻の間にアクションを実行する。
        /// </summary>
        /// <param name="deltaTime">差分時刻</param>
        /// <param name="actionsPerSecond">毎秒の平均アクション数</param>
        /// <param name="action">アクション処理</param>
        public static void SpawnParticles(this float deltaTime, float actionsPerSecond, Action action) {
            // This is the expected number of calls, capped at 10. For example, 25 per second over
            // dt 0.1 gives 2.5, so two calls run and a third runs only when the random draw is
            // below the leftover 0.5. Zero or negative input runs nothing.
            var actionsToSpawn = actionsPerSecond * deltaTime;
            actionsToSpawn = Math.Min(actionsToSpawn, 10f);
            while (actionsToSpawn > 0) {
                if (actionsToSpawn >= 1.0f)
                    action();
                else if (RandomHelper.NextFloat(ParticleSpawnRandomSource) < actionsToSpawn) action();

                actionsToSpawn -= 1f;
            }
        }
    }
}
