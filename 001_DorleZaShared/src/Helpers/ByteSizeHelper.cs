using System;

namespace DorleZa.Shared.Helpers;

/// <summary>
/// Formats a signed byte count using binary units with three decimals, e.g. 1536 gives "1.500 KB".
/// </summary>
public static class ByteSizeHelper
{
    public static string GetBytesReadable(Int64 i)
    {
        // Get absolute value
        Int64 absolute_i = (i < 0 ? -i : i);
        // Determine the suffix and readable value
        string suffix;
        double readable;
        // Each branch shifts by ten bits less than its unit, so the final divide by 1024 leaves
        // three decimals of fraction, e.g. 3 MB = 3145728 >> 10 = 3072, /1024 = 3.000 MB.
        if (absolute_i >= 0x1000000000000000) // Exabyte
        {
            suffix = "EB";
            readable = (i >> 50);
        }
        else if (absolute_i >= 0x4000000000000) // Petabyte
        {
            suffix = "PB";
            readable = (i >> 40);
        }
        else if (absolute_i >= 0x10000000000) // Terabyte
        {
            suffix = "TB";
            readable = (i >> 30);
        }
        else if (absolute_i >= 0x40000000) // Gigabyte
        {
            suffix = "GB";
            readable = (i >> 20);
        }
        else if (absolute_i >= 0x100000) // Megabyte
        {
            suffix = "MB";
            readable = (i >> 10);
        }
        else if (absolute_i >= 0x400) // Kilobyte
        {
            suffix = "KB";
            readable = i;
        }
        else
        {
            // Below 1024 the count is printed whole with no fraction.
            return i.ToString("0 B"); // Byte
        }
        // Divide by 1024 to get fractional value
        readable = (readable / 1024);
        // Return formatted number with suffix
        return readable.ToString("0.000 ") + suffix;
    }
}
