/*
 * Formats time values in two ways: a countdown to a Unix timestamp as hours, minutes and seconds,
 * and a date built from day, month and year with an English ordinal suffix. Month names come from
 * the GameMonth enum, and only months 1 to 7 are accepted.
 */
using System;
using UnityEngine;

public class DatetimeFormatter
{
    //retrieve remaining time in "44m", "44m 15s", "2h", "2h 5m"
    public static string GetRemainingTimeInHoursMinutesSeconds(long unixTimestamp)
    {
        DateTime targetTime = DateTimeOffset.FromUnixTimeSeconds(unixTimestamp).UtcDateTime;
        DateTime currentTime = DateTime.UtcNow;
        // The difference is target minus now, so a past target gives negative parts. Whole days
        // are never shown, because only Hours, Minutes and Seconds are read.
        TimeSpan difference = targetTime - currentTime;

        // Construct a string representation of the time difference
        string result = "";
        if (difference.Hours != 0)
        {
            result += $"{difference.Hours}h ";
        }

        if (difference.Minutes != 0)
        {
            result += $"{difference.Minutes}m ";
        }

        // Seconds are always appended. A 90-second gap gives "1m 30s", and a gap of exactly 2
        // hours gives "2h 0s".
        result += $"{difference.Seconds}s";
        result = result.Trim();

        return result;
    }

   public static string GetFormattedDate(int day, int month, int year, string yearTranslated)
    {
        string ordinalSuffix = GetOrdinalSuffix(day);
        string monthName = GetAbbreviatedMonthName(month);
        // For example, day 3 becomes "3rd", followed by the abbreviated month, a comma, then
        // yearTranslated and the year.
        return $"{day}{ordinalSuffix} {monthName}, {yearTranslated} {year}";
    }



    private static string GetOrdinalSuffix(int day)
    {
        // Days 11 to 13, and 111 to 113 and so on, take "th". Otherwise the last digit decides, so
        // 21 gives "st" and 22 gives "nd".
        if (day % 100 >= 11 && day % 100 <= 13)
            return "th";
        switch (day % 10)
        {
            case 1: return "st";
            case 2: return "nd";
            case 3: return "rd";
            default: return "th";
        }
    }

    public static string GetMonthName(int month)
    {
        if (month < 1 || month > 7)
        {
            throw new ArgumentOutOfRangeException(nameof(month), "Month must be between 1 and 7.");
        }

        return ((GameMonth)month).ToString();
    }

    public static string GetAbbreviatedMonthName(int month)
    {
        if (month < 1 || month > 7)
        {
            throw new ArgumentOutOfRangeException(nameof(month), "Month must be between 1 and 7.");
        }

        // Keeps the first three letters of the enum member's name, and throws if that name is
        // shorter than three characters.
        return ((GameMonth)month).ToString().Substring(0, 3);
    }
}
