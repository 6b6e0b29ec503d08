/*
 * Loads the string table for a locale into StringDefinitions, replacing whatever table was loaded
 * before.
 */
using System.IO;

namespace Shared.Text;

public static class LocalizationManager
{
    public static void SetLocalization(string locale, string rootDirectory)
    {
        // Only done so testing can get translations through an id, good for localizing
        if (locale == SharedGlobals.TestingLanguageCode)
        {
            StringDefinitions.CurrentLanguageCode = locale;
            StringDefinitions.Strings.Clear();
            return;
        }
            
        string file = Path.Combine(rootDirectory, "localization/locale_" + locale);

        // The code is set and the table cleared before the existence check, so a missing file
        // leaves an empty table under the new language code.
        StringDefinitions.CurrentLanguageCode = locale;
        StringDefinitions.Strings.Clear();

        if (!File.Exists(file))
        {
            return;
        }

        using (FileStream fs = File.OpenRead(file))
        {
            using (BinaryReader reader = new BinaryReader(fs))
            {
                // File layout: an Int32 entry count, then that many key/value pairs stored as
                // BinaryReader length-prefixed strings. A repeated key keeps its last value.
                int length = reader.ReadInt32();

                for (int i = 0; i < length; i++)
                {
                    string key = reader.ReadString();
                    string value = reader.ReadString();

                    StringDefinitions.Strings[key] = new StringDefinition(value);
                }
            }
        }
    }
}
