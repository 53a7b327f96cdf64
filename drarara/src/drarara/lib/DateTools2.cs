using System;



namespace drarara.lib
{
	/// <summary>
	/// DateTools contains methods for converting a DateTime to a string or a
	/// long.
	/// 
	/// <P>
	/// Internally dates are converted to Universal Time (UTC) and this is what
	/// is stored in an index. This has the advantage that date fields can be
	/// transfered between time zones.
	/// </p>
	/// 
	/// <P>
	/// Conversion is done mostly with String and long representations. The
	/// long representation is the number of milliseconds that have passed
	/// since midnight January 1, 1970, 00:00:00 (UTC).
	/// </p>
	/// </summary>
	public class DateTools2
	{

		// This formatter formats dates according to universal time
		private static readonly string YEAR_FORMAT = "yyyy";
		private static readonly string MONTH_FORMAT = "yyyyMM";
		private static readonly string DAY_FORMAT = "yyyyMMdd";
		private static readonly string HOUR_FORMAT = "yyyyMMddHH";
		private static readonly string MINUTE_FORMAT = "yyyyMMddHHmm";
		private static readonly string SECOND_FORMAT = "yyyyMMddHHmmss";
		/// <summary>
		/// Each format extends the previous one, so strings of one resolution are fixed-width
		/// digits that sort in time order as plain text. A MINUTE value, for example, is 12 digits:
		/// 4 for the year and 2 each for month, day, hour and minute.
		/// </summary>
		private static readonly string MILLISECOND_FORMAT = "yyyyMMddHHmmssfff";

		// This date corresponds to "January 1, 1970, 00:00:00 UTC".
		public static readonly DateTime BASE_UNIVERSAL_TIME = DateTime.Parse("January 1, 1970, 00:00:00 GMT").ToUniversalTime();

		/// <summary> Converts a long time to a String suitable for indexing.
		/// 
		/// </summary>
		/// <param name="l">the number of milliseconds since January 1, 1970, 00:00:00 GMT
		/// </param>
		public static string TimeToString(long l, Resolution resolution)
		{
			// LongToDateTime returns UTC, so the string holds UTC fields, not local time.
			DateTime date = LongToDateTime(l);

			string s = string.Empty;
		
			// A Resolution value outside the seven cases leaves s as an empty string.
			switch (resolution)
			{
				case Resolution.YEAR:
					s = date.ToString(YEAR_FORMAT);
					break;
				case Resolution.MONTH:
					s = date.ToString(MONTH_FORMAT);
					break;
				case Resolution.DAY:
					s = date.ToString(DAY_FORMAT);
					break;
				case Resolution.HOUR:
					s = date.ToString(HOUR_FORMAT);
					break;
				case Resolution.MINUTE:
					s = date.ToString(MINUTE_FORMAT);
					break;
				case Resolution.SECOND:
					s = date.ToString(SECOND_FORMAT);
					break;		
				case Resolution.MILLISECOND:
					s = date.ToString(MILLISECOND_FORMAT);
					break;		
			}
			return s;
		}


		/// <summary> Converts a Date time to a String suitable for indexing.
		/// 
		/// </summary>
		/// <param name="time">a DateTime  to be indexed
		/// </param>
		public static string TimeToString(DateTime time, Resolution resolution)
		{
			return TimeToString(DateTimeToLong(time), resolution);
		}


		/// <summary> Converts a millisecond time to a long time truncated to the
		/// provided resolution
		/// 
		/// </summary>
		/// <param name="time">the millisecond time to be truncated
		/// </param>
		public static long Round(long time, Resolution resolution)
		{
			// This is the same conversion as LongToDateTime, so the fields below are UTC fields.
			DateTime date = BASE_UNIVERSAL_TIME.AddMilliseconds(time).ToUniversalTime();
			
			switch (resolution)
			{
				case Resolution.YEAR:
					// Subtracting each field in turn moves to the start of the year: Month and Day
					// become 1, and the smaller fields become 0.
					date = date.AddMonths(1 - date.Month).AddDays(1 - date.Day).AddHours(-date.Hour).AddMinutes(-date.Minute).AddSeconds(-date.Second).AddMilliseconds( -date.Millisecond);
					break;
				case Resolution.MONTH:
					date = date.AddDays(1 - date.Day).AddHours(-date.Hour).AddMinutes(-date.Minute).AddSeconds(-date.Second).AddMilliseconds(-date.Millisecond);
					break;
				case Resolution.DAY:
					date = date.AddHours(-date.Hour).AddMinutes(-date.Minute).AddSeconds(-date.Second).AddMilliseconds(-date.Millisecond);
					break;
				case Resolution.HOUR:
					date = date.AddMinutes(-date.Minute).AddSeconds(-date.Second).AddMilliseconds(-date.Millisecond);
					break;
				case Resolution.MINUTE:
					date = date.AddSeconds(-date.Second).AddMilliseconds(-date.Millisecond);
					break;
				case Resolution.SECOND:
					date = date.AddMilliseconds(-date.Millisecond);
					break;
				case Resolution.MILLISECOND:
					// don't cut off anything
					break;
			}
			return DateTimeToLong(date);
		}

		/// <summary> Converts a Date to a long time truncated to the
		/// provided resolution
		/// 
		/// </summary>
		/// <param name="date">the DateTime to be truncated
		/// </param>
		/// <param name="resolution">the desired resolution of the date to be returned
		/// </param>
		/// <returns> the date with all values more precise than <code>resolution</code>
		/// set to 0 or 1
		/// </returns>
		public static DateTime Round(DateTime date, Resolution resolution)
		{
			// The round trip through milliseconds returns a UTC DateTime even when the input was
			// local.
			return LongToDateTime(Round(DateTimeToLong(date), resolution));
		}

		/// <summary> Converts a DateTime to a long time.</summary>
		/// <param name="time"></param>
		/// <returns> the number of milliseconds since 01/01/1970</returns>
		public static long DateTimeToLong(DateTime time)
		{
			// The cast truncates toward zero, so ticks below one millisecond are dropped. Times
			// before 1970 give negative values.
			return (Int64)((time.ToUniversalTime()-BASE_UNIVERSAL_TIME).TotalMilliseconds) ;
		}

		/// <summary> converts the milliseconds since 01/01/1970 to a date.</summary>
		/// <param name="l">the millisecond representation of the date
		/// </param>
		/// <returns> the DateTime representation of the date
		/// </returns>
		public static DateTime LongToDateTime(long l)
		{
			return BASE_UNIVERSAL_TIME.AddMilliseconds(l).ToUniversalTime();
		}

		/// <summary>	Specifies the time granularity.
		/// </summary>
		public enum Resolution {
			/// <summary>
			/// Values run from coarsest to finest.
			/// </summary>
			YEAR = 0,
			MONTH = 1,
			DAY = 2,
			HOUR = 3,
			MINUTE = 4,
			SECOND = 5,
			MILLISECOND = 6
		}
	}
}
