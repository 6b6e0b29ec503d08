using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Calratec.CandideUI.Text.TextCopy;

/// <summary>
/// The system clipboard, through the platform's clipboard tool: clip and PowerShell on Windows,
/// pbcopy and pbpaste on macOS, xsel on Linux. Without the tool the text is not copied and
/// GetText returns null.
/// </summary>
public static class Clipboard
{
    private static Os CurrentOs =>
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Os.Windows
        : RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? Os.Linux
        : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? Os.MacOsx
        : Os.Unknown;

    public static void SetText(string text)
    {
        var (program, arguments) = CurrentOs switch
        {
            Os.Windows => ("clip", ""),
            Os.MacOsx => ("pbcopy", ""),
            Os.Linux => ("xsel", "--clipboard --input"),
            _ => (null, null),
        };
        Run(program, arguments, text);
    }

    public static string? GetText()
    {
        var (program, arguments) = CurrentOs switch
        {
            Os.Windows => ("powershell", "-NoProfile -Command Get-Clipboard"),
            Os.MacOsx => ("pbpaste", ""),
            Os.Linux => ("xsel", "--clipboard --output"),
            _ => (null, null),
        };
        return Run(program, arguments, null);
    }

    /// <summary>
    /// Runs the tool, writing input to it when given, and returns what it printed; null when it
    /// could not run.
    /// </summary>
    private static string? Run(string? program, string? arguments, string? input)
    {
        if (program == null)
            return null;
        try
        {
            using var process = Process.Start(new ProcessStartInfo(program, arguments ?? "")
            {
                RedirectStandardInput = input != null,
                RedirectStandardOutput = input == null,
                UseShellExecute = false,
                CreateNoWindow = true,
            });
            if (process == null)
                return null;
            if (input != null)
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                process.WaitForExit();
                return null;
            }
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.TrimEnd('\r', '\n');
        }
        catch (System.ComponentModel.Win32Exception)
        {
            return null;
        }
    }
}
