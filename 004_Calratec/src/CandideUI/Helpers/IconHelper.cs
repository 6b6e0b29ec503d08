/*
 * Reports whether an icon id is used by any god, by scanning GodsDataBase.DataMap linearly; null
 * or empty ids give false.
 */
using Shared.Data;
using Shared.Models.Gods;

namespace Calratec.CandideUI.Helpers;

public static class IconHelper
{
    public static bool IsIconGodPortrait(string iconId)
    {
        if (string.IsNullOrEmpty(iconId))
            return false;
        foreach (var (_, value) in GodsDataBase.DataMap)
        {
            if (value.IconId == iconId)
                return true;
        }

        return false;
    }
}
