/*
 * Opens a URL in the Steam overlay when asked to and the Steam API is initialised, and otherwise
 * with Process.Start. If either attempt throws, the catch retries through the OS: shell execute on
 * Windows, xdg-open on Linux and open on macOS. Other platforms do nothing, and a failure during
 * this retry is not caught.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Shared.Steam;
using Steamworks;

namespace Calratec.Toolkit;

public static class UrlHelper
{
    /// <summary>
    /// Information regarding OpenInBrowser: https://stackoverflow.com/a/43232486/12702729
    /// </summary>
    public static void OpenUrl(string url, bool preferOpenInOverlay = false)
    {
        try
        {
            if (preferOpenInOverlay && SteamManager.Initialized)
            {
                SteamFriends.ActivateGameOverlayToWebPage(url);
                return;
            }
            
            Process.Start(url);
        }
        catch
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                Process.Start("xdg-open", new[] { url });
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                Process.Start("open", new[] { url });
            }
        }
    }
}
