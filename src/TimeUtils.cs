/*
 * Time helpers on the game's clock, Pacific Standard Time (UTC-8), in which the store, event and
 * offer schedules are written ("2014,05,01,10,00,00" style strings).
 */
using System;

public static class TimeUtils
{
	public static DateTime GetPSTDateTime()
	{
		return DateTime.UtcNow.AddHours(-8);
	}

	/// <summary>
	/// Reads year, month, day, hour, minute, second from a string cut at any of the separator
	/// characters; missing trailing parts are zero.
	/// </summary>
	public static DateTime ConvertFromStringWithSplit(string time, string separators)
	{
		string[] parts = time.Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		int[] v = new int[] { 1, 1, 1, 0, 0, 0 };
		for (int i = 0; i < parts.Length && i < v.Length; i++)
			v[i] = int.Parse(parts[i].Trim());
		return new DateTime(v[0], v[1], v[2], v[3], v[4], v[5]);
	}

	public static bool IsBetweenTime(DateTime begin, DateTime end)
	{
		return IsBetweenTime(GetPSTDateTime(), begin, end);
	}

	public static bool IsBetweenTime(DateTime now, DateTime begin, DateTime end)
	{
		return now >= begin && now <= end;
	}

	public static bool IsBetweenTime(DateTime now, string begin, string end)
	{
		return IsBetweenTime(now, ConvertFromStringWithSplit(begin, ","), ConvertFromStringWithSplit(end, ","));
	}

	public static DateTime ConvertFromUnixTimestamp(double timestamp)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
	}

	/// <summary>hh:mm:ss, hours counting past a day.</summary>
	public static string GetTimeString(TimeSpan span)
	{
		return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}

	/// <summary>mm:ss under an hour, else hh:mm:ss.</summary>
	public static string GetTimeStringNew(TimeSpan span)
	{
		if (span.TotalHours < 1)
			return string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
		return GetTimeString(span);
	}

	/// <summary>Time left until end on the game's clock: "2d 3h", "3h 20m", "20m 5s".</summary>
	public static string GetSurplusTimeString(DateTime end)
	{
		TimeSpan left = end - GetPSTDateTime();
		if (left.Ticks < 0)
			left = TimeSpan.Zero;
		if (left.Days > 0)
			return string.Format("{0}d {1}h", left.Days, left.Hours);
		if (left.Hours > 0)
			return string.Format("{0}h {1}m", left.Hours, left.Minutes);
		return string.Format("{0}m {1}s", left.Minutes, left.Seconds);
	}

	/// <summary>How long ago a login at the given Unix time (seconds) was.</summary>
	public static string GetLastLoginTimeText(int loginTime)
	{
		TimeSpan ago = DateTime.UtcNow - ConvertFromUnixTimestamp(loginTime);
		if (ago.TotalDays >= 1)
			return string.Format("{0}d ago", (int)ago.TotalDays);
		if (ago.TotalHours >= 1)
			return string.Format("{0}h ago", (int)ago.TotalHours);
		return string.Format("{0}m ago", Math.Max(1, (int)ago.TotalMinutes));
	}
}
