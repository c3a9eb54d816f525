/*
 * Stateless wrappers around TimeZoneInfo. Methods taking a zone string first look it up as a
 * system time zone id. The offset helpers fall back to reading the string as a number of hours
 * when the lookup throws, and the daylight-saving checks answer false when anything throws. The
 * last two methods convert between DateTime and Unix seconds through DateTimeOffset.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using App.Text;

namespace Toolkit
{
 public class TimeZoneHelper
 {
  /// <summary>
  /// Subtracts the zone's base offset (half hours kept), ignoring daylight saving. If the id is unknown,
  /// zone is parsed as an hour count and added to the current local time instead.
  /// </summary>
  public static DateTime ShiftToZone(DateTime time, string zone)
  {
   // Only the numeric fallback uses this current time; a found zone shifts the given time instead.
   DateTime now = DateTime.Now;
   try
   {
    TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(zone);
    // A zone with a +05:30 base offset has TotalHours 5.5, so 12:00 becomes 06:30.
    now = time.AddHours(-timeZoneInfo.BaseUtcOffset.TotalHours);
    return now;
   }
   catch (Exception)
   {
   }
   double num = ValueConverter.ParseDouble(zone);
   now = now.AddHours(num);
   return now;
  }
  /// <summary>
  /// Base offset in hours for a known id, for example 330 minutes / 60 = 5.5. Otherwise the zone
  /// string is parsed as a number.
  /// </summary>
  public static double GetZoneOffsetHours(string zone)
  {
   double result;
   try
   {
    TimeSpan baseUtcOffset = TimeZoneInfo.FindSystemTimeZoneById(zone).BaseUtcOffset;
    result = baseUtcOffset.TotalMinutes / 60.0;
    return result;
   }
   catch (Exception)
   {
   }
   result = ValueConverter.ParseDouble(zone);
   return result;
  }
  public static string[] GetTimeZoneIds()
  {
   // Ids are returned in the order GetSystemTimeZones lists the zones.
   TimeZoneInfo[] array = TimeZoneInfo.GetSystemTimeZones().ToArray<TimeZoneInfo>();
   List<string> list = new List<string>();
   int i = 0;
   while (i < array.Length)
   {
    list.Add(array[i].Id);
    i++;
   }
   return list.ToArray();
  }
  public static void PrintLocalTimeZone()
  {
   TimeZoneInfo local = TimeZoneInfo.Local;
   Console.WriteLine(StringTable.GetCachedString1042(), local.Id);
   Console.WriteLine(StringTable.GetCachedString1043(), local.DisplayName);
   Console.WriteLine(StringTable.GetCachedString1044(), local.StandardName);
   Console.WriteLine(StringTable.GetCachedString1045(), local.DaylightName);
  }
  /// <summary>
  /// A false result means either standard time or an exception from the check.
  /// </summary>
  public static bool IsDaylightAt(TimeZoneInfo zone, DateTime time)
  {
   bool result;
   try
   {
    result = zone.IsDaylightSavingTime(time);
   }
   catch (Exception)
   {
    result = false;
   }
   return result;
  }
  /// <summary>
  /// An unknown id also gives false, so false cannot tell standard time from a failed lookup.
  /// </summary>
  public static bool IsZoneDaylightAt(string zone, DateTime time)
  {
   bool result;
   try
   {
    TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(zone);
    result = timeZoneInfo.IsDaylightSavingTime(time);
   }
   catch (Exception)
   {
    result = false;
   }
   return result;
  }
  public static bool IsZoneDaylightNow(string zone)
  {
   bool result;
   try
   {
    TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(zone);
    result = timeZoneInfo.IsDaylightSavingTime(DateTime.Now);
   }
   catch (Exception)
   {
    result = false;
   }
   return result;
  }
  public static bool IsLocalDaylightAt(DateTime time)
  {
   bool result;
   try
   {
    result = TimeZoneInfo.Local.IsDaylightSavingTime(time);
   }
   catch (Exception)
   {
    result = false;
   }
   return result;
  }
  public static bool IsLocalDaylightNow()
  {
   bool result;
   try
   {
    result = TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);
   }
   catch (Exception)
   {
    result = false;
   }
   return result;
  }
  public static long ToUnixTime(DateTime time)
  {
   // For Unspecified or Local Kind the time is read with the local offset; for Utc Kind the offset
   // is zero.
   return new DateTimeOffset(time).ToUnixTimeSeconds();
  }
  public static DateTime FromUnixTime(long seconds)
  {
   // DateTimeOffset.DateTime gives the UTC clock time with Unspecified Kind. Passing it back to
   // ToUnixTime therefore reads it as local time.
   return DateTimeOffset.FromUnixTimeSeconds(seconds).DateTime;
  }
 }
}
