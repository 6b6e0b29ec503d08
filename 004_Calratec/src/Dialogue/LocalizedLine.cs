using Yarn;

namespace Calratec.Dialogue;

/// <summary>
/// A line ready to show: its id, its text in the player's language before and after the inline
/// values are put in and the markup is read, and its metadata tags. A line that starts with
/// "Name: " names its speaker.
/// </summary>
public class LocalizedLine
{
    public string TextID;
    public string RawText;
    public string[] Substitutions;
    public string[] Metadata;
    public MarkupParseResult Text;

    /// <summary>
    /// The speaker's name, or null when the line names none.
    /// </summary>
    public string? CharacterName =>
        Text.TryGetAttributeWithName("character", out MarkupAttribute? character) && character.Properties.TryGetValue("name", out string? name)
            ? name
            : null;

    /// <summary>
    /// The text without the speaker's "Name: ".
    /// </summary>
    public MarkupParseResult TextWithoutCharacterName =>
        Text.TryGetAttributeWithName("character", out MarkupAttribute? character) ? Text.DeleteRange(character) : Text;
}
