/*
 * Exports every string definition as an English CSV row with version "1" and an empty example
 * column, then puts the whole text on the clipboard.
 */
using System.Collections.Generic;
using System.Text;
using Calratec.CandideUI.Text;
using DorleZa.Shared;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using Shared.Text;
using static Calratec.Globals;

namespace Calratec;

public class LocalizationHelper
{
    public struct StringDefinitionsTableEntry
    {
        public string Language;
        public string Key;
        public string Text;
        public string EnglishExample;
        public string Version;
    }
    
    /// <summary>
    /// Columns are written as Language, Version, Key, Text, EnglishExample, which differs from the
    /// struct's field order, and only the last three are quoted. For example, key "greet" with text
    /// "Hi" becomes en,1,"greet","Hi","" followed by a newline.
    /// </summary>
    public void GenerateStuff()
    {
        List<StringDefinitionsTableEntry> entries = [];

        foreach (var (key, stringDefinition) in StringDefinitions.Strings)
        {
            entries.Add(new()
            {
                Key = key,
                Text = stringDefinition.Text,
                Language = "en",
                EnglishExample = string.Empty,
                Version = "1"
            });
        }

        StringBuilder sb = new();
        foreach (var entry in entries)
        {
            sb.Append($"{entry.Language},{entry.Version},\"{entry.Key}\",\"{entry.Text}\",\"{entry.EnglishExample}\"\n");
        }
        CandideUI.Text.TextCopy.Clipboard.SetText(sb.ToString());
    }
}
