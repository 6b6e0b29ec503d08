/*
 * Holds an entity's health, its cap and an invincibility window. DoDamage returns false only when
 * invincibility is enabled and the timer is still running. Otherwise it counts the hit as applied,
 * even for zero or negative damage, which changes nothing.
 */
using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Models;

namespace Shared.Entity.Components;

[EntityComponent]
public struct HealthComponent
{
    public float Health;
    public float MaxHealth;

    /// <summary>
    /// Amount of seconds of invincibility after being damaged
    /// </summary>
    public float InvincibilityTime;
    public float InvincibiltyTimer;

    public bool DoDamage(float damage, bool invinciblityEnabled)
    {
        if (invinciblityEnabled && InvincibiltyTimer > 0)
        {
            return false;
        }
        if (damage <= 0)
        {
            return true;
        }

        // Health above MaxHealth is clamped before the subtraction, so Health 120, MaxHealth 100
        // and damage 30 leave 70.
        Health = Math.Min(Health, MaxHealth);
        Health -= damage;

        if (Health > 0)
        {
            if (damage > 0 || Math.Abs(Health - MaxHealth) > 0.1f)
            {
                // The invincibility window starts only on a hit that leaves the entity alive, and
                // the timer is not counted down here.
                if (invinciblityEnabled)
                {
                    InvincibiltyTimer = InvincibilityTime;
                }
            }
        }
        return true;
    }
}
