/*
 * Two Roman numeral sizes, small and medium; Small, being zero, is the default.
 */
namespace Calratec.CandideUI.Components;

public enum RomanNumeralVariant
{
    Small,
    Medium
}
