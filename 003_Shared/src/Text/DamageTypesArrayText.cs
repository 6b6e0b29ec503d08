/*
 * Turns a DamageTypesArray into display text: each damage type with a positive value, paired with
 * its icon, either as a grid block or as an inline rich-text line. Both branches first collect the
 * positive entries and return an empty string when there are none. Text is built in one static
 * StringBuilder that is cleared on entry, so the returned string must be taken before the next
 * call.
 */
using System.Collections.Generic;
using System.Text;
using Shared.Combat;

namespace Shared.Text;

public static class DamageTypesArrayText
{
    /// <summary>
    /// Uses a static StringBuilder, dont use this method inside another use of this method
    /// </summary>
    public static string GetDescriptionText(this DamageTypesArray damage, bool asGrid)
    {
        Sb.Clear();

        if (asGrid)
        {
            string format = StringDefinitions.GetString("Grid_DealXDamageIcon");

            List<(string icon, float value)> damages = new List<(string icon, float value)>();
                
            // Only values above zero are kept. For Types {5, 0, 3}, two entries are formatted,
            // paired with the icons at indices 0 and 2.
            for (int i = 0; i < damage.Length; i++)
            {
                float dmg = damage.Types[i];
                  
                if (dmg > 0)
                {
                    damages.Add((DamageTypes.Icons[i], dmg));
                }
            }

            if (damages.Count == 0)
            {
                return string.Empty;
            }
            
            // There is actually elements
            Sb.Append("$G");
            
            // The grid text is wrapped in $G and $r markers, with one entry per line and no
            // newline after the last entry.
            for (int i = 0; i < damages.Count; i++)
            {
                Sb.Append(string.Format(format, damages[i].value, damages[i].icon));

                if (i != damages.Count - 1)
                {
                    Sb.Append('\n');
                }
            }

            Sb.Append("$r");
        }
        else
        {
            string format = StringDefinitions.GetString("Item_DealXDamageIcon_Rtf");
            
            List<(string icon, float value)> damages = new List<(string icon, float value)>();
                
            for (int i = 0; i < damage.Length; i++)
            {
                float dmg = damage.Types[i];
                  
                if (dmg > 0)
                {
                    damages.Add((DamageTypes.Icons[i], dmg));
                }
            }

            if (damages.Count == 0)
            {
                return string.Empty;
            }
            
            // Entries after the first get a ", " prefix. A newline also follows every entry but
            // the last, so between two entries the text holds a newline followed by ", ".
            bool appendedFirst = false;
            
            // There is actually elements
            for (int i = 0; i < damages.Count; i++)
            {
                if (appendedFirst)
                {
                    Sb.Append(", ");
                }

                appendedFirst = true;
                
                Sb.Append(string.Format(format, damages[i].value, damages[i].icon));

                if (i != damages.Count - 1)
                {
                    Sb.Append('\n');
                }
            }
        }

        return Sb.ToString();
    }

    private static readonly StringBuilder Sb = new StringBuilder();
}
