/*
 * Clock string formats; HMS is the only member.
 */
namespace Calratec.Toolkit;

public enum ClockStringFormat
{
    HMS
}
