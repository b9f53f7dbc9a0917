/*
 * Formats durations and millisecond timestamps for display.
 */
using UnityEngine;
using System;

public class TimeUtil
{
    /// <summary>
    /// 时间转换
    /// </summary>
    /// <param name="second">n秒</param>
    /// <returns></returns>
    public static string FormatTime(float second)
    {
        int nSecond = Mathf.RoundToInt(second);
        // Rounds first, so 125.6 seconds becomes 126 and shows as 2分6秒.
        int m = nSecond / 60;

        int s = nSecond % 60;

        return m + "分" + s + "秒";
    }

    public static string GetTime(long l)
    {
        System.DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Drops the milliseconds and appends seven zeros, turning whole seconds into ticks.
        long lTime = long.Parse(l / 1000 + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        dtStart = dtStart.Add(toNow);
        return dtStart.ToString("HH:mm:ss");
    }

    public static int GetMinute(long l)
    {
        // Whole minutes in a millisecond count: 150000 gives 2.
        return (int)(l / 1000 / 60);
    }
}
