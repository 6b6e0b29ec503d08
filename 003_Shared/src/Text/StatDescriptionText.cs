/*
 * Writes stat text into a caller-supplied StringBuilder: the lines a modification adds to one
 * stat, the stat lists of a citizen aura instance or aura definition, and a full stat sheet. Aura
 * and sheet text is wrapped in $S and $r markers with lines joined by newlines. Each stat's icon,
 * name and format come from EntityStatsDataBase by data id.
 */
using System.Collections.Generic;
using System.Text;
using Shared.Data;
using Shared.Models.Auras;
using Shared.Models.Stats;

namespace Shared.Text;

public static class StatDescriptionText
{
    public static void GetStatModificationText(this StatDescription statData, StatModificationData modificationData, StringBuilder sb)
    {
        bool shouldApplyNewLine = false;
        
        // Skips zero values and adds a newline only between lines actually written, so a
        // modification with just one nonzero multiplier yields a single line with no leading
        // break.
        void Create(float val, bool isPercentage, string statText)
        {
            if (val == 0)
            {
                return;
            }
            
            if (shouldApplyNewLine)
            {
                sb.Append('\n');
            }
            else
            {
                shouldApplyNewLine = true;
            }
            
            // The custom format has positive, negative and zero sections. As a percentage, 0.25
            // gives "+ 25%" and -0.1 gives "- 10%". Otherwise, 2.5 gives "+ 2.5" and 3 gives "+
            // 3". The template receives the value text, icon and translated name as {0}, {1} and
            // {2}.
            sb.Append(string.Format(statText, isPercentage ? $"{val:'+ '#0%;'- '#0%;''}" : $"{val:'+ '##0.##;'- '##0.##;''}", statData.Icon,
                    statData.Name.GetTranslation()));
        }
        
        // Only the additive part follows the stat's own percentage setting. Every multiplier is
        // shown as a percentage, always in this fixed order.
        Create(modificationData.Additive, statData.IsPercentage, StringDefinitions.GetString("Grid_Stats_Additive"));
        Create(modificationData.AdditiveMultiplier, true, StringDefinitions.GetString("Grid_Stats_AdditiveMultiplier"));
        Create(modificationData.BaseMultiplier, true, StringDefinitions.GetString("Grid_Stats_BaseMultiplier"));
        Create(modificationData.BonusMultiplier, true, StringDefinitions.GetString("Grid_Stats_BonusMultiplier"));
        Create(modificationData.Multiplier, true, StringDefinitions.GetString("Grid_Stats_Multiplier"));
    }
    
    public static void GetTextDescription(this CitizenAuraModel citizenAura, StringBuilder sb)
    {
        // The flag becomes true after the first stat, so a newline goes before every later stat.
        // With no stats, only the aura name is written, without the $S/$r block.
        bool first = false;
        
        CitizenAuraInfo info = CitizenAuraDatabase.GetAuraOrMissing(citizenAura.DataId);
        sb.Append(info.Name.GetTranslation());

        if (citizenAura.Stats.Count == 0)
        {
            return;
        }
        
        sb.Append("$S");
        
        foreach ((string dataId, StatModificationData mod) in citizenAura.Stats)
        {
            if (first)
            {
                sb.Append('\n');
            }
            else
            {
                first = true;
            }
                
            EntityStatsDataBase.GetStatOrMissing(dataId).GetStatModificationText(mod, sb);
        }
        
        sb.Append("$r");
    }
    
    public static void GetTextDescription(this CitizenAuraInfo citizenAura, StringBuilder sb)
    {
        bool first = false;
        
        sb.Append(citizenAura.Name.GetTranslation());

        if (citizenAura.StatsToAdd.Count == 0)
        {
            return;
        }
        
        sb.Append("$S");
        
        foreach ((string dataId, StatModificationData mod) in citizenAura.StatsToAdd)
        {
            if (first)
            {
                sb.Append('\n');
            }
            else
            {
                first = true;
            }
                
            EntityStatsDataBase.GetStatOrMissing(dataId).GetStatModificationText(mod, sb);
        }
        
        sb.Append("$r");
    }

    public static void GetTextDescription(this Dictionary<string, Stat> citizenStats, bool onlyDisplayBaseStats, StringBuilder sb)
    {
        bool shouldApplyNewLine = false;
        
        // Unlike the modification helper, this writes every stat, zero included, formatting the
        // value with the stat's own format string. The markers are written even for an empty
        // dictionary.
        void Create(float val, string stringFormat, string statText, string icon, string name)
        {
            if (shouldApplyNewLine)
            {
                sb.Append('\n');
            }
            else
            {
                shouldApplyNewLine = true;
            }
            
            sb.Append(string.Format(statText, val.ToString(stringFormat), icon, name));
        }
        
        sb.Append("$S");
        
        foreach ((string dataId, Stat stat) in citizenStats)
        {
            StatDescription sd = EntityStatsDataBase.GetStatOrMissing(dataId);
                
            Create(onlyDisplayBaseStats ? stat.BaseValue : stat.CalculatedValue, sd.StringFormat, StringDefinitions.GetString("Grid_Stats_Stat"), sd.Icon, sd.Name.GetTranslation());
        }

        sb.Append("$r");
    }
}
