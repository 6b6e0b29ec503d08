namespace DorleZa.Shared.Forms;

/// <summary>
/// Marks a controller parameter that the entity editor edits as free text (a texture, mesh or
/// particle name).
/// </summary>
public class TextEditorFormType
{
}
