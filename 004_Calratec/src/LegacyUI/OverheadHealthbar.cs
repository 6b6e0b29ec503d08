/*
 * Holds and draws the state of an overhead health bar and, for the player, an energy bar. Update
 * runs each frame against an entity: it reads current health, energy and stats and forecasts
 * healing and damage from active auras. Damaged, Healed and SpentEnergy are called as events
 * occur; they restart fade windows and accumulate amounts. Draw layers those amounts as fractions
 * of the maximum and draws nothing once both hide timers have run out. Because this is a struct,
 * it must be updated in place through a field or reference, since changes made to a copy are lost.
 */
using System;
using Calratec.Entities.Auras;
using Shared.Aura;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.LegacyUI
{
    public struct OverheadHealthbar
    {
        public bool Visible;
        /// <summary>
        /// Selects the layout in Draw. A value of 1 adds an exact-health layer and a recent-healing
        /// layer; any other value draws only ceiling-rounded layers.
        /// </summary>
        public int Mode;
        /// <summary>
        /// In the summed mode, _recentDamageTimer counts down from just under one second while
        /// _actualRecentDamage sums the hits inside that window; RecentDamage is the faded amount
        /// shown.
        /// </summary>
        private float _recentDamageTimer;
        private float _actualRecentDamage;
        public float RecentDamage;
        private float _recentHealingTimer;
        public float RecentHealing;
        public float IncomingHeals;
        public float IncomingDamage;
        public float CurrentHealth;
        public float CurrentMaxHealth;
        /// <summary>
        /// Chooses between one summed damage window and a ring buffer of separate hits that each
        /// fade over three seconds.
        /// </summary>
        public bool UseDamageHistory;
        private int _damageHistoryIndex;
        /// <summary>
        /// Ring buffer of hit amounts and their remaining lifetimes, allocated on the first hit in
        /// history mode. A timer of zero or less marks a free or expired entry.
        /// </summary>
        private (float damage, float timer)[] _damageHistory;
        /// <summary>
        /// Seconds left before the health bar hides; it drains at a rate scaled by health and by
        /// forecast changes.
        /// </summary>
        private float _hideTimer;
        // energy
        private float _recentEnergyLossTimer;
        private float _actualRecentEnergyLoss;
        public float RecentEnergyLoss;
        public float CurrentEnergy;
        public float CurrentMaxEnergy;
        private float _energyHideTimer;
        public void Update(EntityWrapper entity, float dt)
        {
            // Entities without a health component leave every field untouched, energy included.
            if (!entity.Mask.HasFlags(Component.Health))
                return;
            // Forecasts and RecentDamage are rebuilt from scratch each frame, while RecentHealing
            // persists until its own timer expires.
            IncomingHeals = 0;
            IncomingDamage = 0;
            RecentDamage = 0;
            CurrentHealth = entity.Health;
            CurrentMaxHealth = entity.Stats.Get("Health");
            if (UseDamageHistory)
            {
                if (_damageHistory != null)
                {
                    _recentDamageTimer -= dt;
                    // Once the newest hit's lifetime has passed, all entries are zeroed at once
                    // rather than aged one by one.
                    if (_recentDamageTimer < 0f)
                    {
                        ClearHistory();
                    }
                    else
                    {
                        for (var i = 0; i < _damageHistory.Length; i++)
                        {
                            ref var entry = ref _damageHistory[i];
                            // Entries that have already expired, or that expire during this frame,
                            // add nothing.
                            if (entry.timer <= 0f)
                                continue;
                            entry.timer -= dt;
                            if (entry.timer <= 0f)
                                continue;
                            // Each live hit adds its damage, weighted by its remaining lifetime
                            // passed through From1To0Between and QuadOut.
                            RecentDamage += entry.timer.From1To0Between(1f, 0f).QuadOut() * entry.damage;
                        }
                    }
                }
            }
            else
            {
                _recentDamageTimer -= dt;
                // When the window closes the accumulator is reset, so the next hit starts a fresh
                // sum.
                if (_recentDamageTimer < 0f)
                {
                    _actualRecentDamage = 0f;
                }
                else
                {
                    // The window value passes through From1To0Between(0.1, 0) and CubeIn before it
                    // scales the summed damage.
                    var compared = _recentDamageTimer.From1To0Between(0.1f, 0f);
                    RecentDamage = compared.CubeIn() * _actualRecentDamage;
                }
            }

            _recentHealingTimer -= dt;
            // RecentHealing is cleared only after no heal has arrived for the full window.
            if (_recentHealingTimer < 0f)
            {
                RecentHealing = 0;
            }

            if (entity.Auras != null)
            {
                foreach (var t in entity.Auras)
                {
                    if (t is HealingOverTimeAura hova)
                    {
                        var args = hova.Args;
                        if (args.HiddenHealing)
                            continue;

                        // Auras with a negative duration are left out of the forecast.
                        if (args.Duration < 0)
                            continue;

                        var state = hova.State;
                        // Counts the ticks remaining, with an allowance of a fifth of a tick
                        // added. With 1 s ticks, 3.5 s left and 0.3 s on the healing timer, (0.2 +
                        // 3.5 - 0.3) / 1 = 3.4, which rounds up to 4 ticks; at 10 per tick that
                        // forecasts 40.
                        var ticksLeft = MathF.Ceiling(
                            (args.TimeBetweenTicks * 0.2f + state.TimeLeft - state.HealingTimer) /
                            args.TimeBetweenTicks);
                        var incomingHealing = args.HealingPerTick * ticksLeft;
                        IncomingHeals += incomingHealing;
                    }
                    else if (t is DamageOverTimeAura dova)
                    {
                        var args = dova.Args;
                        if (args.Duration < 0)
                            continue;

                        var state = dova.State;
                        // Damage ticks are counted from the time left alone. For example, 2.5 s
                        // left at 1 s per tick gives 3 ticks, each worth the state's total damage
                        // for one tick against this entity.
                        var ticksLeft = MathF.Ceiling(state.TimeLeft / args.TimeBetweenTicks);
                        var incomingDamage = state.GetTickDamage(entity, args).GetTotalDamage() * ticksLeft;
                        IncomingDamage += incomingDamage;
                    }
                }
            }

            // The hide timer's drain rate comes from current health, placed between 35% of maximum
            // and 5 by the helper chain, and ends in the range 1 to 0.05.
            var extraHideTimerMulti = (CurrentHealth.From0To1Between(CurrentMaxHealth * 0.35f, 5f)).QuadOut()
                .InterpolateBetween(1, 0.05f);
            // Any forecast of at least 1 heal or damage halves the drain. At a rate of 1, a fresh
            // 2 s timer then lasts 4 s.
            if (IncomingHeals >= 1 || IncomingDamage >= 1)
            {
                extraHideTimerMulti *= 0.5f;
            }

            _hideTimer -= dt * extraHideTimerMulti;

            RecentEnergyLoss = 0;
            {
                var currentEnergy = entity.Energy;

                // Energy changes are found by comparing with last frame's value. The first Update
                // therefore counts the entity's whole energy as a gain, which only reduces any
                // loss being tracked.
                if (currentEnergy < CurrentEnergy)
                {
                    // we have just lost energy
                    SpentEnergy(CurrentEnergy - currentEnergy);
                }
                else if (currentEnergy > CurrentEnergy)
                {
                    // we have just gotten energy
                    EnergyGained(currentEnergy - CurrentEnergy);
                }

                // Stored after the comparison, so the next frame measures its change from this
                // value.
                CurrentEnergy = currentEnergy;
                CurrentMaxEnergy = entity.Stats.Get("Energy");
                _recentEnergyLossTimer -= dt;
                if (_recentEnergyLossTimer < 0f)
                {
                    _actualRecentEnergyLoss = 0f;
                }
                else
                {
                    var compared = _recentEnergyLossTimer.From1To0Between(0.1f, 0f);
                    RecentEnergyLoss = compared.CubeIn() * _actualRecentEnergyLoss;
                }
            }

            // Same drain calculation as for the health bar, using the energy figures.
            var extraHideTimerMultiEnergy = (CurrentEnergy.From0To1Between(CurrentMaxEnergy * 0.35f, 5f)).QuadOut()
                .InterpolateBetween(1, 0.05f);

            _energyHideTimer -= dt * extraHideTimerMultiEnergy;
        }

        public void Damaged(float damage)
        {
            // Every hit shows the health bar for a fresh two seconds.
            _hideTimer = _hideTimerMax;
            if (!UseDamageHistory)
            {
                // Each hit reopens the window, so hits less than a second apart keep adding to one
                // sum.
                _recentDamageTimer = _recentDamageTimerMax;
                _actualRecentDamage += damage;
                return;
            }

            _damageHistory ??= new (float damage, float timer)[_damageHistoryMax];
            // In history mode _recentDamageTimer is kept open for as long as the newest entry
            // lives, so Update keeps the history until every entry has expired.
            _recentDamageTimer = _damageLogTime;
            // Writes at the current ring position and advances it. The 33rd hit wraps to index 0
            // and overwrites the oldest entry.
            _damageHistory[_damageHistoryIndex] = (damage, _damageLogTime);
            _damageHistoryIndex = (_damageHistoryIndex + 1) % _damageHistory.Length;
        }

        public void Healed(float healing)
        {
            _hideTimer = _hideTimerMax;
            _recentHealingTimer = _recentHealingTimerMax;
            // Heals within the window add up; the sum is dropped once a full window passes with no
            // new heal.
            RecentHealing += healing;
        }

        public void SpentEnergy(float energyLost)
        {
            _energyHideTimer = _hideTimerMax;
            _recentEnergyLossTimer = _recentEnergyLossTimerMax;
            // Losses within the window add up and are drawn as the part beyond current energy.
            _actualRecentEnergyLoss += energyLost;
        }

        public void EnergyGained(float energyGained)
        {
            if (_actualRecentEnergyLoss <= 0f)
                return;

            // Gains reduce the tracked loss but never below zero: losing 30 and then gaining 10
            // leaves 20 to show.
            _actualRecentEnergyLoss = MathF.Max(0f, _actualRecentEnergyLoss - energyGained);
        }
        
        public void Draw(SpriteBatch batch, EntityWrapper entity)
        {
            if (!Visible)
                return;

            if (_hideTimer <= 0 && _energyHideTimer <= 0)
                return;

            var uiScale = Globals.InterfaceScale;
            var screenCenter = new Vector2(batch.GraphicsDevice.Viewport.Width, batch.GraphicsDevice.Viewport.Height) / 2;
            // A null entity means the player's own bar, drawn at screen centre in gold. Other
            // entities are placed at their screen position in silver.
            var isPlayer = entity == null;
            var color = FillBarRenderer.StyleColor.Gold;
            var endStyle = FillBarRenderer.EndStyle.LaurelsBentOverlap;
            if (_hideTimer > 0)
            {
                var position = screenCenter;
                if (!isPlayer)
                {
                    position = Vector2.Transform(entity.Position.ToScreenSpace(), Globals.Game.Camera.GetMatrix());
                    color = FillBarRenderer.StyleColor.Silver;
                }

                // Raises the bar 44 units above its anchor, scaled with the camera.
                position += (new Vector2(0, -44) * Globals.CameraScale);
                var width = GetHealthbarWidth(CurrentMaxHealth);
                // Each layer is a fraction of maximum health. With 40 of 100 health, 10 incoming
                // healing and 15 recent damage, yellow reaches 0.65, green 0.5, and purple and red
                // both 0.4.
                if (Mode == 1)
                {
                    var incomingHeals = IncomingHeals;
                    var greenDamageStart = (this.CurrentHealth + incomingHeals) / CurrentMaxHealth;
                    var yellowDamageStart = (this.CurrentHealth + incomingHeals + RecentDamage) /
                                            CurrentMaxHealth;
                    var health = this.CurrentHealth / CurrentMaxHealth;
                    var showHealth = MathF.Ceiling(this.CurrentHealth) / CurrentMaxHealth;
                    var healing = RecentHealing / CurrentMaxHealth;

                    FillBarRenderer.DrawFillBar2(batch, position, width, FillBarRenderer.HorizontalAlignment.Center,
                        uiScale, color, endStyle, yellowDamageStart, FillBarRenderer.FillColor.Yellow,
                        greenDamageStart, FillBarRenderer.FillColor.Green, health, FillBarRenderer.FillColor.Purple,
                        showHealth, FillBarRenderer.FillColor.Red, healing, FillBarRenderer.FillColor.Green);
                }
                else
                {
                    var incomingHeals = IncomingHeals;
                    // Rounding up keeps a fractional remainder visible: 0.3 health out of 100
                    // draws a red fill of 0.01 rather than 0.003.
                    var greenDamageStart = MathF.Ceiling(CurrentHealth + incomingHeals) / CurrentMaxHealth;
                    var yellowDamageStart = MathF.Ceiling(CurrentHealth + incomingHeals + RecentDamage) /
                                            CurrentMaxHealth;
                    var redbar = MathF.Ceiling(CurrentHealth) / CurrentMaxHealth;

                    FillBarRenderer.DrawFillBar2(batch, position, width, FillBarRenderer.HorizontalAlignment.Center,
                        uiScale,
                        color, endStyle, yellowDamageStart, FillBarRenderer.FillColor.Yellow, greenDamageStart,
                        FillBarRenderer.FillColor.Green, redbar, FillBarRenderer.FillColor.Red);
                }
            }

            // Only the player shows an energy bar, placed 8 units below screen centre.
            if (isPlayer && _energyHideTimer > 0)
            {
                var position = screenCenter + new Vector2(0, 8) * Globals.CameraScale;
                var width = GetEnergybarWidth(CurrentMaxEnergy);
                // The gold layer spans current energy plus the faded recent loss, with both ends
                // rounded up as in the health bar.
                var recentEnergyLoss = CurrentEnergy + RecentEnergyLoss;
                var yellowDamageStart = MathF.Ceiling(recentEnergyLoss) / CurrentMaxEnergy;
                var currentEnergy = MathF.Ceiling(CurrentEnergy) / CurrentMaxEnergy;

                FillBarRenderer.DrawFillBar2(batch, position, width, FillBarRenderer.HorizontalAlignment.Center,
                    uiScale,
                    color, endStyle, yellowDamageStart, FillBarRenderer.FillColor.Gold,
                    new Color(150, 150, 150), currentEnergy, FillBarRenderer.FillColor.Yellow);
            }
        }

        /// <summary>
        /// Setting every timer to zero marks all entries free; the array itself is kept for reuse.
        /// </summary>
        public void ClearHistory()
        {
            if (_damageHistory == null)
                return;

            for (var i = 0; i < _damageHistory.Length; i++)
            {
                _damageHistory[i].timer = 0;
            }
        }

        public void Reset()
        {
            // Energy tracking and Mode are left as they are.
            ClearHistory();

            RecentDamage = 0;
            RecentHealing = 0;
            _recentDamageTimer = 0;
            _recentHealingTimer = 0;
            // With the hide timer at zero, the health bar stays hidden until the next Damaged or
            // Healed call.
            _hideTimer = 0;
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        public void Show()
        {
            Visible = true;
        }

        /// <summary>
        /// Fade windows last just under one second.
        /// </summary>
        private const float _recentDamageTimerMax = 0.999f;
        private const float _recentHealingTimerMax = 0.999f;
        /// <summary>
        /// Ring buffer length, and the number of seconds each logged hit lives.
        /// </summary>
        private const int _damageHistoryMax = 32;
        private const float _damageLogTime = 3f;
        private const float _hideTimerMax = 2f;
        private const float _recentEnergyLossTimerMax = 0.999f;

        /// <summary>
        /// Width grows with maximum health through From0To1Between(50, 500), SineOut and
        /// InterpolateBetween(50, 200), then is truncated to an int.
        /// </summary>
        public static int GetHealthbarWidth(float maxHealth)
        {
            return (int)maxHealth.From0To1Between(50, 500)
                .SineOut()
                .InterpolateBetween(50, 200);
        }

        /// <summary>
        /// Same shaping as the health bar width, but with the energy range starting at 100 instead
        /// of 50.
        /// </summary>
        public static int GetEnergybarWidth(float maxEnergy)
        {
            return (int)maxEnergy.From0To1Between(100, 500)
                .SineOut()
                .InterpolateBetween(50, 200);
        }
    }
}
