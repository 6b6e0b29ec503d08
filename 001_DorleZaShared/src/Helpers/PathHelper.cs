using System;

namespace DorleZa.Shared.Helpers;

public class PathHelper
{
    /// <summary>
    /// Both paths must be absolute, or the Uri constructor throws UriFormatException.
    /// </summary>
    public static string GetRelativePath(string fromPath, string toPath)
    {
        // Folder must end in a slash to indicate that it's a path.
        Uri from = new Uri(fromPath);
        Uri to = new Uri(toPath);
        Uri relUri = from.MakeRelativeUri(to);
        // Unescapes so spaces and other escaped characters come back literal; separators stay '/'.
        string relPath = Uri.UnescapeDataString(relUri.ToString());
        return relPath;
    }
}
