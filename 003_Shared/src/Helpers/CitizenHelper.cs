/*
 * Maps a citizen's hunger and happiness levels to stat modifiers, each paired with the id of the
 * stat it targets. Hunger falls into one of six fixed tiers held in static arrays, so the same
 * arrays and modifier instances are handed out on every call. Happiness modifiers are built fresh
 * on each call and scale with the happiness value. Every modifier is tagged with a
 * StatModifierType that names its source.
 */
using System;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Models.Player;
using Shared.Models.Stats;

namespace Shared.Helpers
{
    public static class CitizenHelper
    {
        /// <summary>
        /// Guid.NewGuid runs once, when the class is first initialised, so these ids stay fixed
        /// within a process but differ between runs and between separate processes.
        /// </summary>
        public static readonly Guid HungerModifiersId = Guid.NewGuid();
        public static readonly Guid HappinessModifiersId = Guid.NewGuid();
        
        /// <summary>
        /// The tiers run from strongest (Hunger1) to weakest (Hunger005). Each lowers efficiency
        /// through a negative multiplier and happiness through a flat amount, and every tier except
        /// Hunger005 also lowers loyalty gain. Because GetHungerStatModifiers returns these arrays
        /// directly, editing a returned element changes it for every later caller.
        /// </summary>
        private static readonly (string statId, StatModifier mod)[] Hunger1 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -1 }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -10 }}),
            ("Citizen_LoyaltyGain", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -1 }}),
        };
        private static readonly (string statId, StatModifier mod)[] Hunger075 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -0.75f }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -8 }}),
            ("Citizen_LoyaltyGain", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -0.75f }}),
        };  
        private static readonly (string statId, StatModifier mod)[] Hunger05 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -0.5f }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -6 }}),
            ("Citizen_LoyaltyGain", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -0.5f }}),
        };  
        private static readonly (string statId, StatModifier mod)[] Hunger025 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -0.25f }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -4 }}),
            ("Citizen_LoyaltyGain", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -0.15f }}),
        };  
        private static readonly (string statId, StatModifier mod)[] Hunger01 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -0.1f }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -2 }}),
            ("Citizen_LoyaltyGain", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -0.05f }}),
        };  
        private static readonly (string statId, StatModifier mod)[] Hunger005 = {
            ("Citizen_Efficiency", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Multiplier = -0.05f }}),
            ("Citizen_Happiness", new StatModifier(){ Type = StatModifierType.Hunger, ModificationData = new StatModificationData { Additive = -1 }}),
        };
        
        public static (string statId, StatModifier mod)[] GetHungerStatModifiers(float currentHunger)
        {
            // The arms are tested top to bottom, so each tier covers the range up to the next
            // higher bound. For example, 0.8 selects Hunger075, exactly 0.75 selects Hunger05, and
            // anything at or below 0.05 gets an empty array. NaN fails every relational pattern
            // and also ends with the empty array.
            return currentHunger switch
            {
                >= 1f => Hunger1,
                > 0.75f => Hunger075,
                > 0.5f => Hunger05,
                > 0.25f => Hunger025,
                > 0.1f => Hunger01,
                > 0.05f => Hunger005,
                _ => Array.Empty<(string statId, StatModifier mod)>()
            };
        }
        
        /// <summary>
        /// Efficiency and expertise always receive the same multiplier, because both entries
        /// compute it from the same expression.
        /// </summary>
        public static (string statId, StatModifier mod)[] GetHappinessStatModifiers(float currentHappiness)
        {
            // Happiness of 1 or more raises both stats by Lerp(0.03, 3, h/100), so 50 gives 0.03 +
            // 2.97 × 0.5 = 1.515. Values from 0 up to but not including 1 add nothing. Negative
            // values use Lerp(-0.02, -0.99, -h/100), so -50 gives -0.505. MathHelper.Lerp does not
            // clamp, so magnitudes beyond 100 go past 3 and -0.99. Only NaN reaches the final
            // discard arm.
            return currentHappiness switch
            {
                >= 1f =>
                [
                    (
                        "Citizen_Efficiency",
                        new StatModifier()
                        {
                            Type = StatModifierType.Happiness,
                            ModificationData = new StatModificationData()
                            {
                                Multiplier = MathHelper.Lerp(0.03f, 3f, currentHappiness / 100f)
                            }
                        }
                    ),
                    (
                        "Citizen_Expertise",
                        new StatModifier()
                        {
                            Type = StatModifierType.Happiness,
                            ModificationData = new StatModificationData()
                            {
                                Multiplier = MathHelper.Lerp(0.03f, 3f, currentHappiness / 100f)
                            }
                        }
                    ),
                ],
                >= 0f => Array.Empty<(string statId, StatModifier mod)>(),
                < 0f =>
                [
                    (
                        "Citizen_Efficiency",
                        new StatModifier()
                        {
                            Type = StatModifierType.Happiness,
                            ModificationData = new StatModificationData()
                            {
                                Multiplier = MathHelper.Lerp(-0.02f, -0.99f, -currentHappiness / 100f)
                            }
                        }
                    ),
                    (
                        "Citizen_Expertise",
                        new StatModifier()
                        {
                            Type = StatModifierType.Happiness,
                            ModificationData = new StatModificationData()
                            {
                                Multiplier = MathHelper.Lerp(-0.02f, -0.99f, -currentHappiness / 100f)
                            }
                        }
                    ),
                ],
                _ => Array.Empty<(string statId, StatModifier mod)>()
            };
        }

        
    }
}
