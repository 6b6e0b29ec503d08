/*
 * Holds the shared combat data: a nine-slot per-type damage vector with element-wise arithmetic,
 * the records that carry a hit from attacker to victim, and helpers for attack flags and hit
 * effects. A hit is described by DamageInfo, whose HitInfo holds the DamageTypesArray amounts. Its
 * outcome goes into DamageResult, which keeps the DamageInfo it came from. GetViolenceVector reads
 * both the result and that DamageInfo to turn knockback, criticals and damage relative to the
 * victim's max health into a direction and intensity for effects. DamageTypes fixes the index of
 * each type, and each loop over the vector covers the nine slots it sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Shared.Constants;
using Shared.Models;
using Shared.Models.Items;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Entity;

namespace Shared.Combat
{
    /// <summary>
    /// AttackType is treated as a bit mask. HasFlags needs every bit of flag, while HasAnyFlags
    /// needs just one. For mask A|B and flag A|C, the first returns false and the second true. A
    /// zero flag makes HasFlags true but HasAnyFlags false.
    /// </summary>
    public static class AttackTypeExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static bool HasFlags(this AttackType mask, AttackType flag) => (mask & flag) == flag;

        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static bool HasAnyFlags(this AttackType mask, AttackType flag) => (mask & flag) != 0;

        /// <summary>
        /// The ref receiver changes the caller's own variable in place, so these must be called on
        /// a variable or field, not on a value returned by a property.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static void SetFlag(this ref AttackType mask, AttackType flags) => mask |= flags;

        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static void RemoveFlag(this ref AttackType mask, AttackType flags) =>
            mask &= ~flags;

        /// <summary>
        /// XOR flips each bit named in flags: bits that were set are cleared, and bits that were
        /// clear are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
        public static void ToggleFlag(this ref AttackType mask, AttackType flags) => mask ^= flags;
    }

    /// <summary>
    /// Carries the inputs of one hit: who struck whom, with which HitInfo, where, how fast, and
    /// through which skill or spell.
    /// </summary>
    public class DamageInfo
    {
        public DamageVfx DamageVfx;
        public DamageSourceType DamageSourceType;
        public AttackType AttackType;
        public EntityWrapper Victim;
        public EntityWrapper SourceEntity;
        public HitInfo HitInfo;
        public Vector3? HitPosition;
        public Vector3? HitVelocity;
        /// <summary>
        /// FromNetwork, ShowDamageText and TotalDamageOverride are not constructor parameters, so
        /// they keep false, true and null unless set afterwards.
        /// </summary>
        public bool FromNetwork;
        public bool ShowDamageText = true;
        public float? TotalDamageOverride;
        public string AssociatedSkillId;
        public string SpellId;

        public DamageInfo(DamageVfx damageVfx, DamageSourceType damageSourceType, EntityWrapper victim, HitInfo hitInfo,
            EntityWrapper sourceEntity, Vector3? hitPosition, Vector3? hitVelocity, AttackType attackType,
            string associatedSkillId = null, string spellId = null)
        {
            DamageVfx = damageVfx;
            DamageSourceType = damageSourceType;
            Victim = victim;
            // HitInfo is a struct, so this stores a copy, but its Damage and Resisted arrays are
            // references still shared with the caller's copy.
            HitInfo = hitInfo;
            SourceEntity = sourceEntity;
            HitPosition = hitPosition;
            HitVelocity = hitVelocity;
            AttackType = attackType;
            AssociatedSkillId = associatedSkillId;
            SpellId = spellId;
        }
    }

    /// <summary>
    /// DamageInfo is a required member, so every object initializer must set it. GetViolenceVector
    /// reads its HitInfo and HitVelocity without a null check.
    /// </summary>
    public class DamageResult
    {
        public float TotalDamageTaken;
        public float BlockedDamage;
        public bool CountAsHit;
        public DamageVfx DamageVfx;
        public HitInfo HitInfo;
        public EntityWrapper SourceEntity;
        public Guid? SourceEntityId;
        public required DamageInfo DamageInfo;
    }

    public static class DamageResultHelper
    {
        /// <summary>
        /// A null result yields a fixed vector pointing along +Z with intensity 0.5. Otherwise the
        /// intensity is built from a knockback part, scaled on a critical, plus a damage part
        /// measured against half of max health.
        /// </summary>
        public static ViolenceVector GetViolenceVector(this DamageResult damageResult, float victimMaxHealth)
        {
            float violencePercentage = 0.0f;
            Vector3 directionVector = new(0f, 0f, 1f);

            if (damageResult == null)
            {
                return new ViolenceVector
                {
                    DamageVfx = new DamageVfx { Type = DamageVfxType.Default, Modifier = DamageVfxModifier.Normal },
                    Direction = directionVector,
                    ViolencePercentage = 0.5f
                };
            }

            // Knockback of 160 contributes 0.75. Nothing clamps the value, so knockback of 320
            // alone gives 1.5.
            violencePercentage += (damageResult.HitInfo.Knockback / 160f * 0.75f);
            directionVector = damageResult.HitInfo.KnockbackDirection;
            // When the knockback direction can't be normalized, the hit velocity is used instead,
            // or the zero vector when there is none, passed through NormalizeReturnSafe.
            if (!directionVector.TryNormalize(out directionVector))
                directionVector = (damageResult.DamageInfo.HitVelocity ?? Vector3.Zero).NormalizeReturnSafe();

            // The critical flag comes from the HitInfo stored on DamageInfo, not from the result's
            // own HitInfo used for knockback above. The 1.5 factor scales only the knockback part,
            // because the damage part is added afterwards.
            if (damageResult.DamageInfo.HitInfo.Critical)
            {
                violencePercentage *= 1.5f;
            }

            // A max health near zero would make the threshold zero and the division below
            // meaningless, so 0.5 is used instead.
            float maxDamageThreshold = victimMaxHealth / 2f;
            if (victimMaxHealth <= 1e-06f)
            {
                maxDamageThreshold = 0.5f;
            }

            // Worked example: max health 100 gives a threshold of 50. A critical with knockback 80
            // and 25 damage gives 80/160*0.75 = 0.375, times 1.5 = 0.5625, plus Lerp(0, 0.2,
            // 25/50) = 0.1, for 0.6625 in total.
            if (damageResult.TotalDamageTaken >= maxDamageThreshold)
            {
                violencePercentage += 0.2f;
            }
            else if (damageResult.TotalDamageTaken <= 0)
            {
                // Zero or negative damage also discards the knockback part, so such a hit produces
                // no violence at all.
                violencePercentage = 0f;
            }
            else
            {
                violencePercentage += MathHelper.Lerp(0, 0.2f, damageResult.TotalDamageTaken / maxDamageThreshold);
            }

            return new ViolenceVector
            {
                DamageVfx = damageResult.DamageVfx,
                Direction = directionVector,
                ViolencePercentage = violencePercentage,
            };
        }
    }

    /// <summary>
    /// Types and Icons are parallel to the constants: the entry at each constant's index belongs to
    /// that type. A new type has to be added to both arrays, the constants and MaxTypes together.
    /// </summary>
    public static class DamageTypes
    {
        public static readonly string[] Types =
        [
            "True", // 0
            "Slashing", // 1
            "Piercing", // 2
            "Bludgeoning", // 3
            "Pyro", // 4
            "Chloro", // 5
            "Aqua", // 6
            "Cosmo", // 7
            "Necro", // 8
        ];

        /// <summary>
        /// Icon keys don't always match the type names: Pyro uses "fire", Chloro "nature" and Aqua
        /// "water".
        /// </summary>
        public static readonly string[] Icons =
        [
            "true", // 0
            "slashing", // 1
            "piercing", // 2
            "bludgeoning", // 3
            "fire", // 4
            "nature", // 5
            "water", // 6
            "cosmo", // 7
            "necro", // 8
        ];

        public const int True = 0;
        public const int Slashing = 1;
        public const int Piercing = 2;
        public const int Bludgeoning = 3;
        public const int Pyro = 4;
        public const int Chloro = 5;
        public const int Aqua = 6;
        public const int Cosmo = 7;
        public const int Necro = 8;

        /// <summary>
        /// One past the last physical damage type id
        /// </summary>
        public const int MaxPhysical = Bludgeoning + 1;

        /// <summary>
        /// Max damage types including True damage
        /// </summary>
        public const int MaxTypes = 9;
    }

    /// <summary>
    /// Damage types array.
    ///  8 damage types + 9th True damage element.
    ///  True = 0
    ///  Slashing = 1
    ///  Piercing = 2
    ///  Bludgeoning = 3
    ///  Pyro = 4
    ///  Chloro = 5
    ///  Aqua = 6
    ///  Cosmo = 7
    ///  Necro = 8
    /// </summary>
    [DuplicatesOk]
    public class DamageTypesArray : System.Collections.IEnumerable
    {
        /// <summary>
        /// A single instance shared by every user of Zero. Writing into it through the indexer,
        /// Add, Scale or SetDamages changes it for all of them.
        /// </summary>
        public static readonly DamageTypesArray Zero = new();

        /// <summary>
        /// The reference is readonly but the slots are not. The length is always nine, indexed by
        /// the DamageTypes constants.
        /// </summary>
        public readonly float[] Types = new float[DamageTypes.MaxTypes];

        public int Length = DamageTypes.MaxTypes;

        public DamageTypesArray()
        {
        }

        /// <summary>
        /// Each element is converted with Convert.ToSingle and the first nine are copied. The
        /// sequence must hold at least nine values or Array.Copy throws; any values beyond nine are
        /// ignored.
        /// </summary>
        public DamageTypesArray(IEnumerable<object> arr)
        {
            Array.Copy(arr.Select(Convert.ToSingle).ToArray(), 0, Types, 0, DamageTypes.MaxTypes);
        }

        /// <summary>
        /// The implicit cast hands over the live array, but the float[] constructor copies it into
        /// the new instance's own array, so the clone is independent.
        /// </summary>
        public DamageTypesArray Clone() => new DamageTypesArray((float[]) this);

        public DamageTypesArray(float[] types)
        {
            // A null array leaves all nine slots zero. A non-null one needs at least nine values,
            // unlike the explicit cast below, which pads shorter arrays.
            if (types == null)
                return;

            Array.Copy(types, 0, Types, 0, DamageTypes.MaxTypes);
        }

        /// <summary>
        /// Arguments follow the DamageTypes index order, and omitted ones stay zero. The aura-table
        /// constructor forwards here, which puts fire in Pyro, nature in Chloro, arctic in Aqua,
        /// holy in Cosmo and shadow in Necro, with True left at zero.
        /// </summary>
        public DamageTypesArray(
            float @true = 0, float slashing = 0, float piercing = 0, float bludgeoning = 0, float pyro = 0,
            float chloro = 0, float aqua = 0, float cosmo = 0, float necro = 0
        )
        {
            Types[0] = @true;
            Types[1] = slashing;
            Types[2] = piercing;
            Types[3] = bludgeoning;
            Types[4] = pyro;
            Types[5] = chloro;
            Types[6] = aqua;
            Types[7] = cosmo;
            Types[8] = necro;
        }

        /// <summary>
        /// The damages under the names that the older spell tables use (see DamageType).
        /// </summary>
        public DamageTypesArray(float physicalDmg = 0, float fireDmg = 0, float coldDmg = 0, float lightningDmg = 0, float reflectDmg = 0)
        {
            // Indices here come from DamageType, not DamageTypes, so which of the nine slots each
            // argument fills depends on DamageType's values.
            Types[DamageType.Physical] = physicalDmg;
            Types[DamageType.Fire] = fireDmg;
            Types[DamageType.Cold] = coldDmg;
            Types[DamageType.Lightning] = lightningDmg;
            Types[DamageType.Reflect] = reflectDmg;
        }

        /// <summary>
        /// The damages under the element names that the aura tables use.
        /// </summary>
        public DamageTypesArray(float bludgeoning, float piercing, float slashing, float arctic, float fire, float nature, float shadow, float holy)
            : this(0, slashing, piercing, bludgeoning, fire, nature, arctic, holy, shadow)
        {
        }

        /// <summary>
        /// These accessors also index through DamageType, so they read and write the same storage
        /// as the indexer.
        /// </summary>
        public float Bash { get => Types[DamageType.Bash]; set => Types[DamageType.Bash] = value; }
        public float Cut { get => Types[DamageType.Cut]; set => Types[DamageType.Cut] = value; }
        public float Thrust { get => Types[DamageType.Thrust]; set => Types[DamageType.Thrust] = value; }
        public float Fire { get => Types[DamageType.Fire]; set => Types[DamageType.Fire] = value; }
        public float Earth { get => Types[DamageType.Earth]; set => Types[DamageType.Earth] = value; }
        public float Poison { get => Types[DamageType.Poison]; set => Types[DamageType.Poison] = value; }
        /// <summary>
        /// Impact, below, uses the same slot as Bash, so setting either one changes both.
        /// </summary>
        public float Magical { get => Types[DamageType.Magical]; set => Types[DamageType.Magical] = value; }
        /// <summary>
        /// The blunt damage of a landing impact, as the client's catapult sets it.
        /// </summary>
        public float Impact { get => Types[DamageType.Bash]; set => Types[DamageType.Bash] = value; }

        /// <summary>
        /// Returning a ref lets callers update a slot in place, as in arr[i] += x. An index outside
        /// 0 to 8 throws.
        /// </summary>
        public ref float this[int index] => ref Types[index];

        /// <summary>
        /// Adds to one damage type, so tables can list { type, amount } pairs.
        /// </summary>
        public void Add(byte type, float amount) => Types[type] += amount;

        /// <summary>
        /// The damages in type order; the serializer stores the array as this sequence and rebuilds
        /// it through the IEnumerable constructor.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator() => Types.GetEnumerator();

        /// <summary>
        /// Every operator builds a new instance and leaves its operands unchanged. This one
        /// multiplies slot by slot: {2, 3, …} * {0.5, 2, …} gives {1, 6, …}.
        /// </summary>
        public static DamageTypesArray operator *(DamageTypesArray a, DamageTypesArray b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] * b[i];
            }

            return c;
        }

        public static DamageTypesArray operator +(DamageTypesArray a, DamageTypesArray b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] + b[i];
            }

            return c;
        }

        /// <summary>
        /// An int or float scalar is added to all nine slots, True included. Adding 1 to an array
        /// raises its total by 9.
        /// </summary>
        public static DamageTypesArray operator +(DamageTypesArray a, int b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] + b;
            }

            return c;
        }

        public static DamageTypesArray operator +(int b, DamageTypesArray a)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] + b;
            }

            return c;
        }

        public static DamageTypesArray operator +(DamageTypesArray a, float b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] + b;
            }

            return c;
        }

        public static DamageTypesArray operator *(DamageTypesArray a, int b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] * b;
            }

            return c;
        }

        /// <summary>
        /// Both division overloads divide floats, so a zero divisor yields infinity or NaN rather
        /// than an exception.
        /// </summary>
        public static DamageTypesArray operator /(DamageTypesArray a, float b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] / b;
            }

            return c;
        }

        public static DamageTypesArray operator /(DamageTypesArray a, int b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] / b;
            }

            return c;
        }

        public static DamageTypesArray operator *(DamageTypesArray a, float b)
        {
            var c = new DamageTypesArray();
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                c[i] = a[i] * b;
            }

            return c;
        }

        /// <summary>
        /// This returns the live backing array, not a copy, so writes through the result change
        /// this instance.
        /// </summary>
        public static implicit operator float[](DamageTypesArray damageTypesArray)
        {
            return damageTypesArray.Types;
        }

        /// <summary>
        /// Shorter arrays are padded with zeros and longer ones truncated to the first nine. For
        /// example, {1, 2, 3} becomes {1, 2, 3, 0, 0, 0, 0, 0, 0}.
        /// </summary>
        public static explicit operator DamageTypesArray(float[] floats)
        {
            if (floats.Length != DamageTypes.MaxTypes)
            {
                var filled = new float[DamageTypes.MaxTypes];
                // fill entire array
                for (var i = 0; i < Math.Min(floats.Length, DamageTypes.MaxTypes); i++)
                {
                    filled[i] = floats[i];
                }

                return new DamageTypesArray(filled);
            }

            return new DamageTypesArray(floats);
        }

        /// <summary>
        /// Sums all nine slots, True included, so negative entries reduce the total.
        /// </summary>
        public float GetTotalDamage()
        {
            float total = 0;
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                total += Types[i];
            }


            return total;
        }

        /// <summary>
        /// Overwrites all nine slots, so any type not passed is reset to zero rather than kept.
        /// </summary>
        public void SetDamages(
            float @true = 0, float slashing = 0, float piercing = 0, float bludgeoning = 0, float pyro = 0,
            float chloro = 0, float aqua = 0, float cosmo = 0, float necro = 0
        )
        {
            Types[0] = @true;
            Types[1] = slashing;
            Types[2] = piercing;
            Types[3] = bludgeoning;
            Types[4] = pyro;
            Types[5] = chloro;
            Types[6] = aqua;
            Types[7] = cosmo;
            Types[8] = necro;
        }

        /// <summary>
        /// Picks the index of the largest positive slot. Ties keep the earlier index, so Slashing 5
        /// and Pyro 5 give Slashing.
        /// </summary>
        public DamageVfxType GetVfxTypeByBiggestDamage()
        {
            var currentMAx = -1;
            var currentValue = 0f;

            for (var i = 0; i < Types.Length; i++)
            {
                var newValue = Types[i];
                // With the strict comparison against a start of 0, zero or negative slots are
                // never chosen.
                if (newValue <= currentValue) continue;
                currentMAx = i;
                currentValue = newValue;
            }

            // When no slot is positive, the index stays -1 and falls to the default arm.
            return currentMAx switch
            {
                DamageTypes.True => DamageVfxType.Default,
                DamageTypes.Slashing => DamageVfxType.Slashing,
                DamageTypes.Piercing => DamageVfxType.Piercing,
                DamageTypes.Bludgeoning => DamageVfxType.Bludgeoning,
                DamageTypes.Pyro => DamageVfxType.Incinerating,
                DamageTypes.Chloro => DamageVfxType.Enchanting,
                DamageTypes.Aqua => DamageVfxType.Enchanting,
                DamageTypes.Cosmo => DamageVfxType.Enchanting,
                DamageTypes.Necro => DamageVfxType.Enchanting,
                _ => DamageVfxType.Default
            };
        }

        /// <summary>
        /// Scales in place, unlike the * operator, which returns a new array.
        /// </summary>
        public void Scale(float scale)
        {
            for (var i = 0; i < DamageTypes.MaxTypes; ++i)
            {
                Types[i] *= scale;
            }
        }

        public override string ToString()
        {
            return $"Total: {GetTotalDamage()} - {string.Join(", ", Types)}";
        }

        /// <summary>
        /// Adds in place, slot by slot, unlike the + operator, which returns a new array.
        /// </summary>
        public void Add(DamageTypesArray other)
        {
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                Types[i] += other[i];
            }
        }

        /// <summary>
        /// Collapses every type into True damage while keeping the total. {2, 3, 0, 0, 0, 0, 0, 0,
        /// 5} becomes {10, 0, 0, 0, 0, 0, 0, 0, 0}.
        /// </summary>
        public void MoveAllDamageToTrueDamage()
        {
            float sumDamageTypes = 0;

            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                sumDamageTypes += Types[i];
                Types[i] = 0;
            }

            // Slot 0 was zeroed inside the loop after being added, so setting it last leaves just
            // the sum.
            Types[0] = sumDamageTypes;
        }
    }

    /// <summary>
    /// The damage arrays are references inside a struct. A default HitInfo has Damage and Resisted
    /// null, and copies of a HitInfo share the same arrays.
    /// </summary>
    public struct HitInfo
    {
        public bool Critical;
        public DamageTypesArray Damage;
        public DamageTypesArray Resisted;
        public float Knockback;
        public float ResistedKnockbackPercentage;
        public Vector3 KnockbackDirection;
        public float StunPower;

        /// <summary>
        /// Gives the same sum as Damage.GetTotalDamage(). Damage must be set, since a default
        /// HitInfo would throw here.
        /// </summary>
        public float DamageSum()
        {
            float sum = 0;
            for (var i = 0; i < DamageTypes.MaxTypes; i++)
            {
                sum += Damage[i];
            }

            return sum;
        }
    }
}
