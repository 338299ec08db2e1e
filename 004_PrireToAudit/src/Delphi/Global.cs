/*
 * Supplies static helpers shaped like Delphi run-time routines: DateTime to Es timestamp
 * conversion in whole seconds, log-day arithmetic, invariant-culture parsing and formatting, and
 * TextFile reading. Every Es conversion goes through the mutable FZeroTimestamp, so
 * SetZeroTimestamp must run before any timestamp is encoded or decoded, or existing values change
 * meaning. Conversions clamp to the int range instead of overflowing, so far-off times land on the
 * beginning or end of time. FatigueAnalyzerAndroid inherits the class, which makes the same static
 * members reachable under that name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrireTo.Audit
{
	/// <summary>
	/// The Delphi run-time and unit globals the port calls: Es timestamps are int seconds
	/// from the zero date (1980-01-01); int.MinValue and int.MaxValue are the beginning and end of time.
	/// </summary>
	internal class __Global
	{
		internal enum TAuditModeRec { Middle = 0, Start = 1 }

		// CSV jurisdiction records (TJurisdiction.ConfigString) loaded before the embedded XML;
		// empty records are skipped: the rule sets all come from PrireTo.Audit.Jurisdictions.xml.
		internal static readonly string[] cDefaultJurisdictions = Enumerable.Repeat("", 25).ToArray();

		internal static int DoMoveOnOrBeforeCount;
		internal static int DoMoveOnOrAfterCount;

		/// <summary>
		/// Static and shared by all callers; SetZeroTimestamp changes it for every later
		/// conversion.
		/// </summary>
		private static DateTime FZeroTimestamp = new DateTime(1980, 1, 1);

		#region Time

		internal static void SetZeroTimestamp(int year, int month, int day, int hour, int minute, int second)
		{
			FZeroTimestamp = new DateTime(year, month, day, hour, minute, second);
		}

		internal static int TimestampSysToEs(DateTime aTime)
		{
			// Integer division truncates toward zero, so a time 1.5 s before the zero date gives
			// -1, not -2.
			long seconds = (aTime.Ticks - FZeroTimestamp.Ticks) / TimeSpan.TicksPerSecond;
			// About 68 years either side of the zero date fit in an int; anything further is
			// clamped to the beginning or end of time.
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, seconds));
		}

		internal static DateTime TimestampEsToSys(int aTimestamp)
		{
			// With the 1980 zero date, int.MinValue decodes to about 1911 and int.MaxValue to
			// about 2048, both well inside DateTime's range.
			return FZeroTimestamp.AddSeconds(aTimestamp);
		}

		internal static DateTime MinSystemTimestamp { get { return TimestampEsToSys(int.MinValue); } }

		internal static DateTime MidSystemTimestamp { get { return TimestampEsToSys(0); } }

		internal static DateTime MaxSystemTimestamp { get { return TimestampEsToSys(int.MaxValue); } }

		internal static TimeSpan ElapsedTimeEsToSys(int aElapsed)
		{
			return TimeSpan.FromSeconds(aElapsed);
		}

		internal static int ElapsedTimeSysToEs(TimeSpan aElapsed)
		{
			// Truncates toward zero like TimestampSysToEs, then clamps to the int range.
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, aElapsed.Ticks / TimeSpan.TicksPerSecond));
		}

		internal static int EncodeHoursToElapsedTime(float aHours)
		{
			// Example: 1.5 hours gives 5400; fractions of a second go through Round, with halves
			// to even.
			return Round(aHours * 3600.0);
		}

		internal static float ElapsedTimeToHours(int aElapsed)
		{
			// Float division keeps the fraction: 5400 gives 1.5.
			return aElapsed / 3600F;
		}

		internal static int EncodeEsTimestamp(int year, int month, int day, int hour, int minute, int second)
		{
			return TimestampSysToEs(new DateTime(year, month, day, hour, minute, second));
		}

		internal static void DecodeEsTimestamp(int aTimestamp, ref ushort year, ref ushort month, ref ushort day, ref ushort hour, ref ushort minute, ref ushort second)
		{
			DateTime t = TimestampEsToSys(aTimestamp);
			// The ushort casts lose nothing, because every DateTime field lies within 0 to 9999.
			year = (ushort)t.Year;
			month = (ushort)t.Month;
			day = (ushort)t.Day;
			hour = (ushort)t.Hour;
			minute = (ushort)t.Minute;
			second = (ushort)t.Second;
		}

		internal static string EsTimestampToStr(int aTimestamp)
		{
			// Uses a fixed invariant format, so the text doesn't depend on the device culture and
			// StrToEsTimestamp reads it back to the second.
			return TimestampEsToSys(aTimestamp).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		internal static int StrToEsTimestamp(string aText)
		{
			return TimestampSysToEs(DateTime.Parse(aText, CultureInfo.InvariantCulture));
		}

		/// <summary>The absolute difference of two timestamps, clamped to the int range.</summary>
		internal static int EsTimestampDiff(int a, int b)
		{
			// Subtracts in long so the extremes don't overflow: int.MaxValue against int.MinValue
			// gives 4294967295, which is then clamped to int.MaxValue.
			return (int)Math.Min(int.MaxValue, Math.Abs((long)b - a));
		}

		/// <summary>The start of the log day holding aTimestamp; log days begin aLogStart seconds after midnight.</summary>
		internal static int GetLogStartForTimestamp(int aTimestamp, int aLogStart)
		{
			// Floors in double rather than truncating, so times before a day's start fall into the
			// previous day: with aLogStart 3600, timestamp 3599 gives -82800 and 3600 gives 3600.
			long start = (long)Math.Floor(((long)aTimestamp - aLogStart) / 86400.0) * 86400 + aLogStart;
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, start));
		}

		internal static int GetLogStartOfTimestamp(int aTimestamp, int aLogStart)
		{
			return GetLogStartForTimestamp(aTimestamp, aLogStart);
		}

		internal static DateTime Now()
		{
			// Local device time, unrelated to the Es zero date.
			return DateTime.Now;
		}

		internal static DateTime EncodeDate(int year, int month, int day)
		{
			return new DateTime(year, month, day);
		}

		#endregion

		#region Text and numbers

		internal static int StrToInt(string aText)
		{
			// Throws on null, because Trim is called on it, and on text outside the int range.
			return int.Parse(aText.Trim(), CultureInfo.InvariantCulture);
		}

		internal static bool TryStrToInt(string aText, out int aValue)
		{
			// A null string trims to null, so TryParse returns false and sets aValue to 0.
			return int.TryParse(aText?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out aValue);
		}

		internal static double StrToFloat(string aText)
		{
			return double.Parse(aText.Trim(), CultureInfo.InvariantCulture);
		}

		internal static bool StrToBool(string aText)
		{
			double number;
			// Any number counts, so "0" and "0.0" are false and "-1" or "2" are true; other text
			// must be True or False in any case, or bool.Parse throws.
			if (double.TryParse(aText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number != 0;
			return bool.Parse(aText.Trim());
		}

		internal static string IntToStr(int aValue)
		{
			return aValue.ToString(CultureInfo.InvariantCulture);
		}

		internal static string FloatToStr(float aValue)
		{
			return aValue.ToString(CultureInfo.InvariantCulture);
		}

		internal static string BoolToStr(bool aValue, bool aUseBoolStrs)
		{
			if (aUseBoolStrs)
				return aValue ? "True" : "False";
			// Without the bool strings, true is written as -1, which StrToBool reads back as true.
			return aValue ? "-1" : "0";
		}

		/// <summary>Delphi's Format for the "%w.pf" specifiers the port uses.</summary>
		internal static string Format(string aFormat, params object[] aArgs)
		{
			// n is captured and advanced once per match, so arguments are consumed left to right;
			// specifiers without a precision, such as %d or %5f, are left as they are.
			int n = 0;
			return Regex.Replace(aFormat, @"%(\d*)\.(\d+)f", m =>
			{
				// Example: "%6.2f" with 3.14159 gives "  3.14"; left padding applies only when a
				// width is given, and too few arguments throw IndexOutOfRangeException.
				string text = Convert.ToDouble(aArgs[n++], CultureInfo.InvariantCulture).ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture);
				return m.Groups[1].Value == "" ? text : text.PadLeft(int.Parse(m.Groups[1].Value));
			});
		}

		internal static string UpperCase(string aText)
		{
			return (aText ?? "").ToUpperInvariant();
		}

		internal static string Trim(string aText)
		{
			return (aText ?? "").Trim();
		}

		/// <summary>Delphi's 1-based Copy.</summary>
		internal static string Copy(string aText, int aIndex, int aCount)
		{
			aText = aText ?? "";
			// An index below 1 acts as 1, and a count past the end is cut short: Copy("abcdef", 0,
			// 3) gives "abc" and Copy("abc", 2, 10) gives "bc".
			int start = Math.Max(aIndex, 1) - 1;
			if (start >= aText.Length || aCount <= 0)
				return "";
			return aText.Substring(start, Math.Min(aCount, aText.Length - start));
		}

		internal static string DequotedStr(string aText, char aQuote)
		{
			// Text not wrapped in aQuote at both ends comes back unchanged; inside, doubled quotes
			// become single ones, so 'it''s' gives it's.
			if (aText.Length < 2 || aText[0] != aQuote || aText[aText.Length - 1] != aQuote)
				return aText;
			return aText.Substring(1, aText.Length - 2).Replace(new string(aQuote, 2), new string(aQuote, 1));
		}

		/// <summary>Delphi's Round: to the nearest, halves to even.</summary>
		internal static int Round(double aValue)
		{
			// Math.Round rounds halves to even by default: 2.5 gives 2 and 3.5 gives 4.
			return (int)Math.Round(aValue);
		}

		internal static int Truncate(double aValue)
		{
			// Cuts toward zero: -2.7 gives -2.
			return (int)Math.Truncate(aValue);
		}

		internal static string ViolationIndicatorToStr(TViolationIndicator aIndicator)
		{
			switch ((int)aIndicator)
			{
				case 0: return "Driving";
				case 1: return "OnDuty";
				case 2: return "Shift";
				case 3: return "RestBreak";
				case 4: return "Multiday";
				case 5: return "AvgSpeed";
				case 6: return "CitySpeed";
				case 7: return "TeamConflict";
				case 8: return "Falsification";
				case 9: return "DrivingPerDay";
				case 10: return "OnDutyPerDay";
				case 11: return "OffDutyPerDay";
				case 12: return "MandatoryRest";
				case 13: return "Gps";
				case 14: return "LocalLogShift";
				// Any unlisted value prints as its number, so every indicator still yields some
				// text.
				default: return IntToStr((int)aIndicator);
			}
		}

		#endregion

		#region Objects and files

		internal static void FreeAndNil<T>(ref T aObject) where T : class
		{
			(aObject as IDisposable)?.Dispose();
			aObject = null;
		}

		internal static bool FileExists(string aFilename)
		{
			return File.Exists(aFilename);
		}

		internal static void AssignFile(ref TextFile aFile, string aFilename)
		{
			// aFile is passed by ref, so the name reaches the caller's variable even if TextFile
			// is a struct.
			aFile.fFilename = aFilename;
		}

		internal static void Reset(ref TextFile aFile, FileAccess aMode)
		{
			// Needs the name set by AssignFile first; FileMode.Open throws FileNotFoundException
			// when the file is missing.
			aFile.Init(new FileStream(aFile.fFilename, FileMode.Open, aMode), aMode);
		}

		internal static StreamReader Reset(string aFilename)
		{
			return new StreamReader(aFilename);
		}

		internal static bool EOF(ref TextFile aFile)
		{
			return aFile.Reader.EndOfStream;
		}

		internal static void ReadLn(ref TextFile aFile, ref DelphiString aLine)
		{
			// Callers check EOF before each read, because ReadLine returns null once the stream is
			// exhausted.
			aLine = aFile.Reader.ReadLine();
		}

		internal static void CloseFile(ref TextFile aFile)
		{
			aFile.Dispose();
		}

		internal static void CloseFile(StreamReader aReader)
		{
			aReader.Dispose();
		}

		#endregion
	}

	/// <summary>The fatigue analyser's name for the same run-time.</summary>
	internal class FatigueAnalyzerAndroid : __Global
	{
	}
}
