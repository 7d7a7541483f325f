using System;

public static class TimeConverter
{
	/// <summary>
	/// Hours added by ConvertUnixTimeToDateTime. It stays 0 until SetDateTimeOffset is called.
	/// </summary>
	private static int _dateTimeOffset = 0; // a offset from default time zone

	public static void SetDateTimeOffset(int offset)
	{
		_dateTimeOffset = offset;
	}

	/// <summary>
	/// d is milliseconds since the epoch. The result is shifted by the offset and has Kind
	/// Unspecified.
	/// </summary>
	public static DateTime ConvertUnixTimeToDateTime(long d)
	{
		DateTime dateTime = new DateTime(1970, 1, 1);
		dateTime = dateTime.AddMilliseconds(d);
		dateTime = dateTime.AddHours(_dateTimeOffset);
		return dateTime;
	}

	/// <summary>
	/// convert unix time duration to a real time duration
	/// d is seconds
	/// </summary>
	public static TimeSpan ConvertUnixTimeToTimeDuration(long d)
	{
		// There are 10,000,000 ticks per second. Values above about 9.2e11 seconds overflow long.
		long ticks = d * 10000000;
		return new TimeSpan(ticks);
	}
}
