/*
 * Item bit flags with one bit per category. Aliases such as Coin, Coins and IsCurrency share
 * Money's bit, so they are equal.
 */
using System;

namespace Shared.Models.Items;

[Flags]
public enum ItemFlag
{
    NoFlags = 0,
    None = NoFlags,
    Food = 1 << 0,
    Material = 1 << 1,
    Ammunition = 1 << 2, 
    Money = 1 << 3,
    Millable = 1 << 4,
    Quest = 1 << 5,
    Seed = 1 << 6,
    Offering = 1 << 7,
    NoFlag = NoFlags,
    Coin = Money,
    Coins = Money,
    IsCurrency = Money,
    CashsInToMoney = Money,
    ArrowContainer = Ammunition,
}
