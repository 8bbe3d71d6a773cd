/*
 * Converts between DateTime and millisecond counts from the Unix epoch, derives server time from
 * the local clock, and formats times and countdowns for display. Server time is local UTC
 * milliseconds plus GameData.dtTime, and server-local dates further add
 * GameData.initialBean.timeZone as milliseconds. Display strings come from Game.LOC_TEXT keys.
 */
using System;

public static class TimeUtil {

    private static readonly System.DateTime Jan1St1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long Milliseconds {
        get {
            return (long)(System.DateTime.UtcNow - Jan1St1970).TotalMilliseconds;
        }
    }

    public static long Seconds {
        get {
            return (long)(System.DateTime.UtcNow - Jan1St1970).TotalSeconds;
        }
    }

    /// <summary>
    /// Subtraction ignores DateTimeKind, so a local DateTime is measured as if it were UTC.
    /// </summary>
    public static long DateToMilliseconds(System.DateTime date) {
        return (long)(date - Jan1St1970).TotalMilliseconds;
    }

    public static System.DateTime MillisecondsToDate(long milliseconds) {
        return Jan1St1970.AddMilliseconds(milliseconds);
    }

    /// <summary>
    /// Shifts by the server's timeZone offset in milliseconds; the result still carries
    /// DateTimeKind.Utc, but its fields read as the server's wall clock.
    /// </summary>
    public static System.DateTime MillisecondsToServerDate(long milliseconds) {
        return Jan1St1970.AddMilliseconds(milliseconds + GameData.initialBean.timeZone);
    }

    public static long ServerMilliseconds {
        get {
            return Milliseconds + GameData.dtTime;
        }
    }

    public static System.DateTime ServerUtcDate {
        get {
            var date = Jan1St1970 + System.TimeSpan.FromMilliseconds(ServerMilliseconds);
            return date;
        }
    }

    public static System.DateTime ServerDate {
        get {
            var date = Jan1St1970 + System.TimeSpan.FromMilliseconds(ServerMilliseconds) + System.TimeSpan.FromMilliseconds(GameData.initialBean.timeZone);
            return date;
        }
    }

    public static System.DateTime ChangeDateTime(System.DateTime dateTime,int year,int month,int day,int hour=0,int minute=0,int second=0)
    {
        return new System.DateTime(year,month,day,hour,minute,second);
    }

    /// <summary>
    /// Keeps the date part of dateTime and replaces the time of day; the result's Kind is
    /// Unspecified whatever the input's was.
    /// </summary>
    public static System.DateTime ChangeDateTime(System.DateTime dateTime, int hour, int minute, int second)
    {
        return new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, minute, second); ;
    }

    public static string Format(System.DateTime date, string format) {
        return date.ToString(format);
    }

    /// <summary>
    /// Adds the span to the epoch and formats that date, so 90,061,000 ms formatted with HH:mm:ss
    /// gives 01:01:01, as whole days fall outside the hour fields.
    /// </summary>
    public static string Format(System.TimeSpan timeSpan, string format) {
        return TimeUtil.Format(Jan1St1970 + timeSpan, format);
    }

    public static string Format(long milliseconds, string format) {
        return TimeUtil.Format(System.TimeSpan.FromMilliseconds(milliseconds), format);
    }

    //人性化时间，当过了不同的阶段显示不同的时间格式
    public static string Format(long milliseconds)
    {
        // Rounds to whole seconds, then picks a bracket with 30-day months and 360-day years;
        // Math.Round rounds halves to even, so 9,000,000 ms is 9000 s, 2.5 hours, shown as 2.
        double seconds = System.Math.Round(milliseconds / 1000.0);
        if (seconds < 60)
        {
            //1分钟内
            return Game.LOC_TEXT("TIME_TEXT_01");
        }
        else if (seconds < 60 * 60)
        {
            //1小时内
            return Game.LOC_TEXT("TIME_TEXT_02", System.Math.Round(seconds / 60.0));
        }
        else if (seconds < 60 * 60 * 24)
        {
            //1天内
            return Game.LOC_TEXT("TIME_TEXT_03", System.Math.Round(seconds / (60.0 * 60.0)));
        }
        else if (seconds < 60 * 60 * 24 * 30)
        {
            //1个月内
            return Game.LOC_TEXT("TIME_TEXT_04", System.Math.Round(seconds / (60.0 * 60.0 * 24.0)));
        }
        else if (seconds < 60 * 60 * 24 * 30 * 12)
        {
            //1个年内
            return Game.LOC_TEXT("TIME_TEXT_05", System.Math.Round(seconds / (60.0 * 60.0 * 24.0 * 30.0)));
        }
        else
        {
            //很久以前
            return Game.LOC_TEXT("TIME_TEXT_06", System.Math.Round(seconds / (60.0 * 60.0 * 24.0 * 30.0 * 12.0)));
        }
    }

    //格式化倒计时
    public static string FormatCountdown(long milliseconds)
    {
        // Shows only the two largest units, e.g. 90,061,000 ms gives 1 day 1 hour with the minute
        // dropped; negative input falls through to the seconds branch with a negative value.
        System.TimeSpan timeSpan = System.TimeSpan.FromMilliseconds(milliseconds);
        if (timeSpan.Days > 0)
        {
            //超过天就返回天和小时
            return timeSpan.Days + " " + Game.LOC_TEXT("TIME_TEXT_13") + " " + timeSpan.Hours + " " + Game.LOC_TEXT("TIME_TEXT_10");
        }
        else if (timeSpan.Hours > 0)
        {
            //超过小时就返回小时和分钟
            return timeSpan.Hours + " " + Game.LOC_TEXT("TIME_TEXT_10") + " " + timeSpan.Minutes + " " + Game.LOC_TEXT("TIME_TEXT_11");
        }
        else if (timeSpan.Minutes > 0)
        {
            //超过分钟就返回分钟和秒数
            return timeSpan.Minutes + " " + Game.LOC_TEXT("TIME_TEXT_11") + " " + timeSpan.Seconds + " " + Game.LOC_TEXT("TIME_TEXT_12") ;
        }
        else
        {
            //低于1分钟返回秒
            return timeSpan.Seconds + " " + Game.LOC_TEXT("TIME_TEXT_12");
        }
        
    }

    //格式化为倒计时返回秒
    public static string FormatCountdownSeconds(long milliseconds)
    {
        // Returns only the seconds component, 0 to 59, so 75,000 ms gives 15, not 75.
        System.TimeSpan timeSpan = System.TimeSpan.FromMilliseconds(milliseconds);
        return timeSpan.Seconds.ToString();
    }
}
