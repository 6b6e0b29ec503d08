/*
 * Supplies localized text for Yarn lines by reading strings directly from the project's
 * localization, using the language code taken from Globals.LanguageCode when the provider is
 * created. Because each lookup is direct, PrepareForLines does nothing and LinesAvailable always
 * returns true.
 */
using System.Collections.Generic;
using System;

namespace Calratec.Dialogue
{
    public class TextLineProvider : LineProviderBehaviour
    {
        override public LocalizedLine GetLocalizedLine(Yarn.Line line)
        {
            var ts = YarnProject.GetLocalization(_textLanguageCode).GetLocalizedString(line.ID);

            var lineProvider = new LocalizedLine()
            {
                TextID = line.ID,
                RawText = ts,
                Substitutions = line.Substitutions,
                Metadata = YarnProject.LineMetadata?.GetMetadata(line.ID) ?? Array.Empty<string>()
            };

            return lineProvider;
        }
        override public void PrepareForLines(IEnumerable<string> lineIDs)
        {
        }

        public override bool LinesAvailable => true;

        public override string LocaleCode => _textLanguageCode;

        readonly string _textLanguageCode = Globals.LanguageCode;
    }
}
