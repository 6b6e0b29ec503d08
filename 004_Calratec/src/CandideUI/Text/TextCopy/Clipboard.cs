namespace Calratec.CandideUI.Text.TextCopy;

/// <summary>
/// The system clipboard, through the TextCopy package.
/// </summary>
public static class Clipboard
{
    public static void SetText(string text) => global::TextCopy.ClipboardService.SetText(text);

    public static string? GetText() => global::TextCopy.ClipboardService.GetText();
}
