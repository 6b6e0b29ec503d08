/*
 * Writes a blessing's text into a caller-supplied StringBuilder: an unlock line with the
 * translated name, then the description of the aura the blessing grants, if it grants one.
 */
using System.Text;
using Shared.Models.Auras;
using Shared.Models.Gods;
using Shared.Data;
using Shared.Aura.Args;

namespace Shared.Text;

public static class BlessingText
{
    public static void GetDescriptionText(this Blessing blessing, StringBuilder sb, ApplyAuraContext context)
    {
        sb.AppendLine(StringDefinitions.GetFormatString("Blessings_Unlock", blessing.Name.GetTranslation()));

        if (blessing.GetAura == null)
        {
            return;
        }
        
        (string dataId, AbstractAuraArgs additionalArgs)? aura = blessing.GetAura.Invoke(null);

        // GetAura is called with null. When it yields nothing, only the unlock line is written.
        if (!aura.HasValue)
        {
            return;
        }

        // When extra args are present they describe themselves. Otherwise the aura definition is
        // looked up by id and writes its own text.
        if (aura.Value.additionalArgs == null)
        {
            AuraDataBase.GetAuraOrMissing(aura.Value.dataId).GetTextDescription(sb, context);
        }
        else
        {
            aura.Value.additionalArgs.GetDescriptionText(sb, context);
        }
    }
}
