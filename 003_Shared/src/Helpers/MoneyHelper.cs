/*
 * Converts between a money total, held as a ulong count of the smallest unit, and four coin types
 * numbered 0 to 3, each worth 100 times the one before. Coin types map to and from item id
 * strings. The splitting methods take the remainder for types 0 to 2 and the whole quotient for
 * type 3, so type 3 absorbs everything above. Stack limits and a search for the largest evenly
 * dividing coin decide how one stack can hold a sum.
 */
using System;

using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models.Items;

namespace Shared.Helpers
{
    public static class MoneyHelper
    {
        /// <summary>
        /// Returns the same strings as GetCoinItemId, and GetCoinType reverses the mapping; any
        /// type outside 0 to 3 throws ArgumentException.
        /// </summary>
        public static string GetCoinIcon(int coinType)
        {
            switch (coinType)
            {
                case 0:
                    return "money";
                case 1:
                    return "money:1";
                case 2:
                    return "money:2";
                case 3:
                    return "money:3";
            }

            throw new ArgumentException($"GetCoinIcon: Invalid coin type");
        }

        public static string GetCoinItemId(this int coinType)
        {
            switch (coinType)
            {
                case 0:
                    return "money";
                case 1:
                    return "money:1";
                case 2:
                    return "money:2";
                case 3:
                    return "money:3";
            }

            throw new ArgumentException($"GetCoinItemId: Invalid coin type");
        }

        public static ulong GetMultiplierForCoinType(this int coinType)
        {
            switch (coinType)
            {
                case 0:
                    return 1;
                case 1:
                    return 100;
                case 2:
                    return 10_000;
                case 3:
                    return 1_000_000;
            }
            
            throw new ArgumentException($"{nameof(GetValueForCoin)}: Invalid coin type {coinType}");
        }
        
        /// <summary>
        /// A split never yields more than 99 coins of types 0 to 2, while type 3 takes the entire
        /// quotient, so type 3 has a much larger limit.
        /// </summary>
        public static int GetMaxItemStackForCoinType(int coinType)
        {
            const int coinMax = 999_999;
            switch (coinType)
            {
                case 0:
                    return coinMax;
                case 1:
                    return coinMax;
                case 2:
                    return coinMax;
                case 3:
                    return 1_073_741_822;
            }
            
            throw new ArgumentException($"{nameof(GetValueForCoin)}: Invalid coin type {coinType}");
        }
        
        /// <summary>
        /// Returns (value in this coin, has any higher or lower coin money)
        /// </summary>
        public static (ulong amountWithModifier, bool) GetValueForCoin(ulong money, int coinType)
        {
            ulong coinValue;
            switch (coinType)
            {
                case 0:
                    coinValue = money % 100;
                    break;
                case 1:
                    money /= 100;
                    coinValue = money % 100;
                    break;
                case 2:
                    money /= 10_000;
                    coinValue = money % 100;
                    break;
                case 3:
                    money /= 1_000_000;
                    coinValue = money;
                    break;
                default:
                    throw new ArgumentException($"{nameof(GetValueForCoin)}: Invalid coin type {coinType}");
            }
            
            return (coinValue, money-coinValue != 0);
        }
        
        /// <summary>
        /// Use GetValueForCoin instead, just incase u want to check if its out of the int bounds
        /// NOT RECOMMEND IN OFFICE NOR CLIENT WE DONT KNOW WHAT HOW U WILL USE IT
        ///
        /// </summary>
        [Obsolete("Will cause problems if money exceeds the 32 bit integer, use GetValueForCoin instead")]
        public static int GetIntValueForCoin(ulong money, int coinType)
        {
            // Only type 3 can exceed int.MaxValue, because the other types are reduced modulo 100;
            // in that case a warning is logged and the value is clamped.
            ulong coinValue = GetValueForCoin(money, coinType).Item1;
            
            if (coinValue > int.MaxValue)
            {
                WarningHelper.Warning($"{nameof(GetIntValueForCoin)}: Value for coin type {coinType} was bigger than the int.MaxValue.");
                return int.MaxValue;
            }
            return (int)coinValue;
        }
        

        /// <summary>
        /// The multiplier is applied and rounded per unit before multiplying by the amount.
        /// Math.Round sends halves to even, so price 5 at 0.5 gives 2.5, which rounds to 2, and 3
        /// units cost 6 rather than 8.
        /// </summary>
        public static ulong GetModifiedPriceValue(int amount, ulong price, double multiplier)
        {
            var priceAfterMult = (ulong)Math.Round(price * multiplier);
            return (ulong)amount * priceAfterMult;
        }

        /// <summary>
        /// Uses the same split as GetValueForCoin, but throws when the type-3 count passes its
        /// 1,073,741,822 stack limit, and throws ArgumentOutOfRangeException for an unknown index.
        /// </summary>
        public static int GetCoinAmountForMoney(ulong money, int coinIndex)
        {
            ulong val;
            switch (coinIndex)
            {
                case 0:
                    val = money % 100;
                    break;
                case 1:
                    money /= 100;
                    val = money % 100;
                    break;
                case 2:
                    money /= 10_000;
                    val = money % 100;
                    break;
                case 3:
                    money /= 1_000_000;
                    val = money;
                    if (val > 1_073_741_822)
                        throw new Exception("This should not be possible.");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            return (int)val;
        }
        
        /// <summary>
        /// Creates an array of coin stacks that satisfies the money amount given
        /// </summary>
        public static void CreateCoinsArrayForMoney(ulong money, Span<int> outArray)
        {
            // outArray needs at least four entries. For 1,234,567 it becomes [67, 45, 23, 1], and
            // summing each count times its multiplier gives the money back unless type 3 was
            // clamped.
            for (int coinType = 0; coinType < 4; coinType++)
            {
                outArray[coinType] = GetIntValueForCoin(money, coinType);
            }
        }

        /// <summary>
        /// Throws if not a valid money type
        /// </summary>
        public static int GetCoinType(string dataId)
        {
            switch (dataId)
            {
                case "money":
                    return 0;
                case "money:1":
                    return 1;
                case "money:2":
                    return 2;
                case "money:3":
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException("Unknown money coin ID " + dataId);
            }
        }

        /// <summary>
        /// Returns the coin type and amount for a new stack (assuming the target is empty),
        /// using the largest coin type that divides the money amount evenly.
        /// Returns (-1,-1) if the amount exceeds the max stack size of that coin type.
        /// </summary>
        public static (int coinType, int amount) GetCoinTypeAndStackSatisfyingMoney(ulong moneyAmount)
        {
            // The loop moves up while the next larger multiplier still divides the amount evenly.
            // For example, 30,000 divides by 100 and by 10,000 but not by 1,000,000, so it becomes
            // type 2 with 3 coins. 1,234,567 stops at type 0 and exceeds 999,999, so it returns
            // (-1, -1). Zero divides by every multiplier and gives (3, 0).
            int coinType = 0;
            for (; coinType < 3; coinType++)
            {
                ulong currencyDivider = GetMultiplierForCoinType(coinType+1);

                if (moneyAmount % currencyDivider != 0)
                    break;
            }
            
            ulong val = moneyAmount / GetMultiplierForCoinType(coinType);
            if (val > (ulong)GetMaxItemStackForCoinType(coinType))
                return (-1, -1); //should not be possible, as key items have null money slots assigned

            return (coinType, (int)val);
        }

    }
}
