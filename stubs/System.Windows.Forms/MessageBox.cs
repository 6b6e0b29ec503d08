// Stand-in for the few System.Windows.Forms calls the game makes: Windows Forms cannot load in
// this .NET 10 process. A message box writes its caption and text to standard error and answers
// as a dialog closed without a choice would; no window of the game is a Windows Forms control.
namespace System.Windows.Forms;

public static class MessageBox
{
    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        Console.Error.WriteLine($"[{icon}] {caption}: {text}");
        return buttons switch
        {
            MessageBoxButtons.OK => DialogResult.OK,
            MessageBoxButtons.YesNo => DialogResult.No,
            _ => DialogResult.Cancel,
        };
    }
}

public enum MessageBoxButtons
{
    OK,
    YesNo,
    CancelTryContinue,
}

public enum MessageBoxIcon
{
    Warning,
    Error,
}

public enum DialogResult
{
    OK,
    Cancel,
    Yes,
    No,
    TryAgain,
    Continue,
}

public class Control
{
    /// <summary>
    /// Null: no window handle belongs to a Windows Forms control here.
    /// </summary>
    public static Control? FromHandle(IntPtr handle) => null;

    /// <summary>
    /// The form this control is on; a control on no form gives null.
    /// </summary>
    public Form? FindForm() => this as Form;
}

public class Form : Control
{
    public bool TopMost { get; set; }
}
