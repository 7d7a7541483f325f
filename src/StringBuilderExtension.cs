/*
 * Extension helpers that write numbers and second counts as display text. Most formatters clear
 * the shared Global.defaultStringBuilder, fill it and return its ToString(), so callers must take
 * each string before another formatter reuses the builder. For the same reason, GetTimeFormat1 to
 * 3 copy each GetTimeStr result into a local first. AppendNumber writes integer digits lowest
 * first and reverses them in place with Swap. Localized pieces come from LanUtil.GetLanStr by
 * numeric id and are filled in by AppendFormat or string.Format.
 */
using System.Linq;
using System.Text;
using System;
using UnityEngine;

public static class StringBuilderExtension
{
    public static void Clear(this StringBuilder value)
    {
        value.Length = 0;
    }

    /// <summary>
    /// Reverses the characters from startIndex to endIndex inclusive by swapping pairs from both
    /// ends. For 3 to 7 it swaps 3 with 7 and 4 with 6, leaving 5 in place.
    /// </summary>
    public static void Swap(this StringBuilder sb, int startIndex, int endIndex)
    {
        if (endIndex < startIndex)
        {
            Debug.LogError("Invalid index.");
            return;
        }
        int len = (endIndex - startIndex + 1) / 2;
        for (int i = 0; i < len; i++)
        {
            char temp = sb[startIndex + i];
            sb[startIndex + i] = sb[endIndex - i];
            sb[endIndex - i] = temp;
        }
    }

    public static StringBuilder AppendNumber(this StringBuilder sb, int number)
    {
        // Digits go in after this index lowest first, then the sign, and the whole range is
        // reversed at the end.
        int index = sb.Length;

        var isNegative = false;
        uint unumber;
        if (number < 0)
        { 
            // Negating int.MinValue would overflow, so it is cast directly. Its bit pattern read
            // as uint is 2147483648, the correct magnitude.
            unumber = (uint)(number == int.MinValue ? number : -number);
            isNegative = true;
        }
        else
        {
            unumber = (uint)number;
        }

        do
        {
            sb.Append(charToInt[unumber % 10U]);
            unumber /= 10;
        }
        while (unumber != 0);

        if (isNegative)
        {
            sb.Append('-');
        }

        // Example: -305 appends "503-", and the reversal makes "-305". Zero still writes one digit
        // because of the do-while.
        sb.Swap(index, sb.Length - 1);
        return sb;
    }

    /// <summary>
    /// Splits seconds into days, hours, minutes and seconds, starts the output at the largest
    /// nonzero unit, and always ends with seconds. Example: 90061 gives 1 day, 1 hour, 1 minute and
    /// 1 second, filled into formats 4705, 4706, 4702 and 4372. 61 gives only 4702 and 4372.
    /// </summary>
    public static string FormatPassedTime1(this int secend)
    {
        int tmp = secend;
        var sec = tmp % 60;
        tmp = tmp / 60;
        var minute = tmp % 60;
        tmp = tmp / 60;
        var hour = tmp % 24;
        var day = tmp / 24;

        var builder = Global.defaultStringBuilder;
        builder.Clear();
        if (day > 0)
        {
            builder.AppendFormat(LanUtil.GetLanStr(4705), day);
            builder.AppendFormat(LanUtil.GetLanStr(4706), hour);
            builder.AppendFormat(LanUtil.GetLanStr(4702), minute);
            builder.AppendFormat(LanUtil.GetLanStr(4372), sec);
            return builder.ToString();
        }
        else if (hour > 0)
        {
            builder.AppendFormat(LanUtil.GetLanStr(4706), hour);
            builder.AppendFormat(LanUtil.GetLanStr(4702), minute);
            builder.AppendFormat(LanUtil.GetLanStr(4372), sec);
            return builder.ToString();
        }
        else if (minute > 0)
        {
            builder.AppendFormat(LanUtil.GetLanStr(4702), minute);
            builder.AppendFormat(LanUtil.GetLanStr(4372), sec);
            return builder.ToString();
        }
        else
        {
            builder.AppendFormat(LanUtil.GetLanStr(4372), sec);
            return builder.ToString();
        }
    }

    public static StringBuilder AppendNumber(this StringBuilder sb, uint unumber)
    {
        int index = sb.Length;
        do
        {
            sb.Append(charToInt[unumber % 10U]);
            unumber /= 10;
        }
        while (unumber != 0);

        sb.Swap(index, sb.Length - 1);
        return sb;
    }

    /// <summary>
    /// Lookup from a digit 0 to 9 to its character. The index is always a remainder of 10, so it
    /// stays in range.
    /// </summary>
    private static char[] charToInt = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 2.5 gives "2", unlike
    /// MathUtil.RoundToInt.
    /// </summary>
    public static string NumberToString(float number)
    {
        return Mathf.RoundToInt(number).ToString();
    }

    // Callers hold whole seconds as int too; an int receiver can't bind a float extension.
    public static string TimeToString(this int time) { return TimeToString((float)time); }
    public static string TimeToString2(this int time) { return TimeToString2((float)time); }
    public static string TimeToString6(this int time) { return TimeToString6((float)time); }

    public static string TimeToString(this float time)
    {
        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // Example: 125.4 rounds to 125, giving 2 minutes and 5 seconds, written "2:05". Minutes
        // are not padded and may exceed 59.
        uint secondsTotal = (uint)Mathf.RoundToInt(time);
        uint minutes = secondsTotal / 60;
        uint seconds = secondsTotal % 60;

        builder.AppendNumber(minutes);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", seconds);

        return builder.ToString();
    }

    public static string TimeToString2(this float time)
    {
        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // MathUtil rounding sends halves away from zero. Hours are not capped at 24: 3725 gives
        // "01:02:05" and 90000 gives "25:00:00".
        int timeInt = MathUtil.RoundToInt(time);
        int hour = timeInt / 3600;
        int minute = timeInt % 3600 / 60;
        int second = timeInt % 3600 % 60;

        builder.AppendFormat("{0:D2}", (uint)hour);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", (uint)minute);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", (uint)second);
        return builder.ToString();
    }

    public static string TimeToString3(float time)
    {
        int timeInt = MathUtil.RoundToInt(time);
        int hour = timeInt / 3600;
        int minute = timeInt % 3600 / 60;
        int second = timeInt % 3600 % 60;

        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // Hours appear unpadded, so 3725 gives "1:02:05". Under an hour, 125 gives "02:05". Under
        // a minute the text is "00:SS" wrapped in the [ff0000] and [-] tags.
        if (hour > 0)
        {
            builder.Append(hour);
            builder.Append(":");
            builder.AppendFormat("{0:D2}", (uint)minute);
            builder.Append(":");
            builder.AppendFormat("{0:D2}", (uint)second);
        }
        else if (hour <= 0 && minute > 0)
        {
            builder.AppendFormat("{0:D2}", (uint)minute);
            builder.Append(":");
            builder.AppendFormat("{0:D2}", (uint)second);
        }
        else
        {
            builder.Append("[ff0000]00:");
            builder.AppendFormat("{0:D2}", (uint)second);
            builder.Append("[-]");
        }

        return builder.ToString();
    }

    public static string TimeToString4(this float time)
    {
        int timeInt = MathUtil.RoundToInt(time);
        // Splits into days and the remaining hours, minutes and seconds. 90061 gives the 4705
        // format with 1 followed by "01:01:01", and the day part is dropped when it is zero.
        int day = timeInt / 86400;
        int hour = timeInt % 86400 / 3600;
        int minute = timeInt % 86400 % 3600 / 60;
        int second = timeInt % 86400 % 3600 % 60;

        var builder = Global.defaultStringBuilder;
        builder.Clear();

        if (day > 0)
        {
            builder.AppendFormat(LanUtil.GetLanStr(4705), day);
        }
        builder.AppendFormat("{0:D2}", (uint)hour);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", (uint)minute);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", (uint)second);
        return builder.ToString();
    }

    public static string TimeToString5(this float time)
    {
        int timeInt = MathUtil.RoundToInt(time);
        // Seconds are discarded, not rounded into minutes, so 3725 and 3779 both give "01:02".
        int hour = timeInt / 3600;
        int minute = timeInt % 3600 / 60;

        var builder = Global.defaultStringBuilder;
        builder.Clear();

        builder.AppendFormat("{0:D2}", (uint)hour);
        builder.Append(":");
        builder.AppendFormat("{0:D2}", (uint)minute);
        return builder.ToString();
    }

    public static string TimeToString6(this float time)
    {
        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // Minutes are not capped, so 3725 gives 62 minutes and 5 seconds, filled into formats 4702
        // and 4703.
        uint secondsTotal = (uint)Mathf.RoundToInt(time);
        uint minutes = secondsTotal / 60;
        uint seconds = secondsTotal % 60;

        builder.AppendFormat(LanUtil.GetLanStr(4702), minutes);
        builder.AppendFormat(LanUtil.GetLanStr(4703), seconds);

        return builder.ToString();
    }

    /// <summary>
    /// Get Time string from time duration
    /// </summary>
    public static string TimeToString7(this long time, TimePrecision timePrecision)
    {
        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // The value is read as a count of seconds, and months are approximated as 30-day blocks.
        TimeSpan ts = TimeConverter.ConvertUnixTimeToTimeDuration(time);
        int day = ts.Days;
        int month = day / 30;
        int hour = ts.Hours;
        int minute = ts.Minutes;

        // Any span of 30 days or more prints only the month count, whatever the precision.
        if (month > 0)
        {
            builder.AppendFormat(LanUtil.GetLanStr(4704), month);
            return builder.ToString();
        }

        // Lowest precision prints just the largest nonzero unit of days or hours, falling back to
        // minutes, which may be zero.
        if (timePrecision == TimePrecision.UseLowestPrecision)
        {
            if (day > 0)
            {
                builder.AppendFormat(LanUtil.GetLanStr(4705), day);
            }
            else if (hour > 0)
            {
                builder.AppendFormat(LanUtil.GetLanStr(4706), hour);
            }
            else
            {
                builder.AppendFormat(LanUtil.GetLanStr(4702), minute);
            }
        }
        else
        {
            // Otherwise each unit up to the requested precision is added when it is nonzero, and
            // minutes are always added for Minute precision.
            if (timePrecision >= TimePrecision.Day && day > 0)
            {
                builder.AppendFormat(LanUtil.GetLanStr(4705), day);
            }
            if (timePrecision >= TimePrecision.Hour && hour > 0)
            {
                builder.AppendFormat(LanUtil.GetLanStr(4706), hour);
            }
            if (timePrecision == TimePrecision.Minute)
            {
                builder.AppendFormat(LanUtil.GetLanStr(4702), minute);
            }

            // If nothing was added, Hour and Day precision print a zero of that unit. For example,
            // 40 minutes at Hour precision gives the 4706 format with 0.
            if (builder.Length == 0)
            {
                if (timePrecision == TimePrecision.Hour)
                {
                    builder.AppendFormat(LanUtil.GetLanStr(4706), 0);
                }
                else if (timePrecision == TimePrecision.Day)
                {
                    builder.AppendFormat(LanUtil.GetLanStr(4705), 0);
                }
            }
        }

        

        return builder.ToString();
    }

    /// <summary>
    /// Get current time string of "MM月dd日 HH:mm:ss" format according to unix time
    /// </summary>
    public static string TimeToString8(long timeUx)
    {
        // Shifts the epoch to local time and then adds the seconds, so the result follows the
        // device's time zone.
        return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(timeUx).ToString("MM月dd日 HH:mm:ss");
    }

    public static string FormatPassedTime(this int second)
    {
        string str;
        // Each unit is derived from the previous one by truncating division, so 7200 gives 120
        // minutes and 2 hours. Under an hour uses id 2530 with minutes, under a day uses 2510 with
        // hours, and anything longer uses 2511 with days.
        int minute = second / 60;
        int hour = minute / 60;
        int day = hour / 24;

        if (hour < 1)
        {
            str = string.Format(LanUtil.GetLanStr(2530), minute.ToString());
        }
        else if (hour >= 1 && hour < 24)
        {
            str = string.Format(LanUtil.GetLanStr(2510), hour.ToString());
        }
        else
        {
            str = string.Format(LanUtil.GetLanStr(2511), day.ToString());
        }
        return str;
    }

    public static string GetTimeFormat(this int time)
    {
        System.DateTime newTime = System.DateTime.MinValue;

        // Seconds since the epoch in local time. Only the month and day reach format 129500.
        newTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(time);

        return string.Format(LanUtil.GetLanStr(129500), newTime.Month, newTime.Day);
    }

    public static string GetTimeFormat1(this int time)
    {
        System.DateTime newTime = System.DateTime.MinValue;

        newTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(time);

        // GetTimeStr reuses the shared builder, so each result is saved before the next call.
        string timeH = GetTimeStr(newTime.Hour);
        string timeM = GetTimeStr(newTime.Minute);

        return string.Format(LanUtil.GetLanStr(129501), newTime.Month, newTime.Day, timeH, timeM);
    }

    public static string GetTimeFormat2(this long time)
    {
        System.DateTime newTime = System.DateTime.MinValue;

        // Unlike the other GetTimeFormat methods, this one reads time as milliseconds.
        newTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(time);
        string timeYear = GetTimeStr(newTime.Year);
        string timeMonth = GetTimeStr(newTime.Month);
        string timeDay = GetTimeStr(newTime.Day);
        string timeH = GetTimeStr(newTime.Hour);
        string timeM = GetTimeStr(newTime.Minute);

        return string.Format(LanUtil.GetLanStr(2008), timeYear, timeMonth, timeDay, timeH, timeM);
    }

    public static string GetTimeFormat3(int time)
    {
        System.DateTime newTime = System.DateTime.MinValue;

        // Adds seconds and passes year, month, day, hour, minute and second, each zero padded, to
        // format 129517.
        newTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(time);
        string timeYear = GetTimeStr(newTime.Year);
        string timeMonth = GetTimeStr(newTime.Month);
        string timeDay = GetTimeStr(newTime.Day);
        string timeH = GetTimeStr(newTime.Hour);
        string timeM = GetTimeStr(newTime.Minute);
        string timeS = GetTimeStr(newTime.Second);

        return string.Format(LanUtil.GetLanStr(129517), timeYear, timeMonth, timeDay, timeH, timeM, timeS);
    }

    private static string GetTimeStr(int time)
    {
        var builder = Global.defaultStringBuilder;
        builder.Clear();

        // Pads one-digit values with a leading zero: 7 gives "07", while 2024 stays "2024".
        if (time < 10)
        {
            builder.Append("0");
        }
        builder.AppendNumber(time);

        return builder.ToString();
    }
}
