namespace Calratec.Dialogue;

/// <summary>
/// A Yarn project: the program the dialogue runs, the text of its lines by language and the
/// lines' metadata tags. The script's own text serves every language that has no text of its own.
/// </summary>
public class YarnProject
{
    private readonly YarnLocalization _baseLocalization;
    private readonly Dictionary<string, YarnLocalization> _localizations = new();

    public YarnProject(Yarn.Program program)
    {
        Program = program;
        LineMetadata = new LineMetaData(program.LineTags);
        _baseLocalization = new YarnLocalization(program.LineTexts);
    }

    public Yarn.Program Program { get; }

    public LineMetaData LineMetadata { get; }

    /// <summary>
    /// Makes the language's text ready for GetLocalization.
    /// </summary>
    public void EnsureLocaleLoaded(string localeCode)
    {
        _localizations.TryAdd(localeCode, _baseLocalization);
    }

    public YarnLocalization GetLocalization(string localeCode) =>
        _localizations.GetValueOrDefault(localeCode, _baseLocalization);
}

/// <summary>
/// The text of a project's lines in one language, by line id.
/// </summary>
public class YarnLocalization
{
    private readonly Dictionary<string, string> _strings;

    public YarnLocalization(Dictionary<string, string> strings)
    {
        _strings = strings;
    }

    /// <summary>
    /// The line's text, or null when the language has none for it.
    /// </summary>
    public string? GetLocalizedString(string lineId) => _strings.GetValueOrDefault(lineId);
}
