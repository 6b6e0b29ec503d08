/*
 * Turns a number of seconds into display text through StringDefinitions format keys, in three
 * styles: one fractional unit, one rounded-up short unit, or hours, minutes and seconds combined.
 * Numbers are written with the invariant culture, so fractions use a period.
 */
using System.Globalization;
using System.Text;

namespace Shared.Text;

public static class TimeTextHelper
{
    public static string SecondsToDescriptionText(this float seconds)
    {
        if (seconds < 0f)
            return StringDefinitions.GetFormatString("Ui_SecondsDisplay", 0.ToString());

        float minutes = seconds / 60f;
        float hours = seconds / 3600f;
        float days = seconds / 86400f;

        // Picks the largest unit that reaches 1 and keeps the fraction: 5400 seconds gives "1.5"
        // for Ui_HourDisplay.
        if (days >= 1f)
            return StringDefinitions.GetFormatString("Ui_DayDisplay", days.ToString(CultureInfo.InvariantCulture));
        if (hours >= 1f)
            return StringDefinitions.GetFormatString("Ui_HourDisplay", hours.ToString(CultureInfo.InvariantCulture));
        if (minutes >= 1f)
            return StringDefinitions.GetFormatString("Ui_MinutesDisplay", minutes.ToString(CultureInfo.InvariantCulture));

        return StringDefinitions.GetFormatString("Ui_SecondsDisplay", seconds.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetTimeDisplayShortened(float timeLeft)
    {
        if (timeLeft < 0f)
            return string.Empty;

        // The test is strictly greater and the value is rounded up: 3601 seconds shows 2 hours,
        // while exactly 3600 falls to the minute branch and shows 60.
        if (timeLeft > 3600f)
            return StringDefinitions.GetFormatString("HourDisplay_Shortened", Math.Ceiling(timeLeft / 3600f).ToString(CultureInfo.InvariantCulture));

        if (timeLeft > 60f)
            return StringDefinitions.GetFormatString("MinutesDisplay_Shortened", Math.Ceiling(timeLeft / 60f).ToString(CultureInfo.InvariantCulture));

        return StringDefinitions.GetFormatString("SecondsDisplay_Shortened", Math.Ceiling(timeLeft).ToString(CultureInfo.InvariantCulture));
    }

    public static string GetTimeLeftDisplayCombined(this float totalSeconds)
    {
        // TotalHours includes whole days, so 90000 seconds gives 25 hours; Minutes and Seconds are
        // the remaining parts, with fractions of a second dropped.
        TimeSpan time = TimeSpan.FromSeconds(totalSeconds);
        double hours = time.TotalHours;
        int minutes = time.Minutes;
        int seconds = time.Seconds;

        var builder = new StringBuilder();
        if (hours >= 1d)
        {
            builder.Append(StringDefinitions.GetFormatString("HourDisplay_Shortened", ((int)hours).ToString(CultureInfo.InvariantCulture)));
        }

        if (minutes >= 1)
        {
            if (builder.Length > 0)
                builder.Append(" ");
            builder.Append(StringDefinitions.GetFormatString("MinutesDisplay_Shortened", minutes.ToString(CultureInfo.InvariantCulture)));
        }

        // Seconds are always appended, even at 0: 3600 gives the hour text, a space and "0"
        // seconds, and 3725 gives 1, 2 and 5.
        if (builder.Length > 0)
            builder.Append(" ");
        builder.Append(StringDefinitions.GetFormatString("SecondsDisplay_Shortened", seconds.ToString(CultureInfo.InvariantCulture)));

        return builder.ToString();
    }
}
