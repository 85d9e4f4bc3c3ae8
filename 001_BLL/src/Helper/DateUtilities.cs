/*
 * Converts Gregorian DateTime values to Hijri or Gregorian text, parses Hijri strings back, and
 * counts days between two Hijri dates. Most of the other methods call ConvertDateCalendar, which
 * picks the calendar on a private culture format and fixes the short-date layout to dd/MM/yyyy.
 * ConvertDateToHijri and ConvertDateTimeToHijri then cut that layout by character position into
 * yyyy/MM/dd. For empty input, ConvertDateToGregorianJS and SubtractHijriDates return an empty
 * string or zero.
 */
using System;
using System.Globalization;

namespace BLL.Helper
{
    public class DateUtilities
    {
        /// <summary>
        ///     <para>Convert date From given to date in the given calendar</para>
        /// </summary>
        /// <param name="dateTime">date</param>
        public static string ConvertDateCalendar(DateTime dateTime, string calendar, string culture, string format, int hijriDateDifference = 0)
        {
            culture = culture.ToLower();
            // English cultures do not offer the Hijri calendar, so assigning it below would throw;
            // for "H" an en- culture is swapped for ar-sa. Lowercasing first lets "EN-US" match.
            if (calendar == "H" && culture.StartsWith("en-"))
            {
                culture = "ar-sa";
            }
            // useUserOverride false ignores the machine user's regional overrides, and a newly
            // built culture's format object is writable, as the assignments below need.
            var cultureInfo = new CultureInfo(culture, false);
            var dtfi = cultureInfo.DateTimeFormat;
            switch (calendar)
            {
                case "H":
                    dtfi.Calendar = new HijriCalendar();
                    break;
                case "G":
                    dtfi.Calendar = new GregorianCalendar();
                    break;
                // A calendar code other than "H" or "G" returns an empty string.
                default:
                    return "";
            }
            // With this pattern the "d" format always gives dd/MM/yyyy, and the "/" separator
            // keeps literal slashes; ConvertDateToHijri and ConvertDateTimeToHijri slice that
            // layout by position, so changing either breaks them.
            dtfi.ShortDatePattern = "dd/MM/yyyy";
            dtfi.DateSeparator = "/";
            var resultDate = dateTime.Date;
            // The time of day is dropped before the day offset is added, e.g. -1 shows the
            // previous day; the offset applies to "G" too.
            resultDate = resultDate.AddDays(hijriDateDifference);
            return resultDate.ToString(format, dtfi);
        }
        /// <summary>Convert Date to hijri with format yyyy/mm/dd</summary>
        /// <param name="dateTime"></param>
        /// <param name="hijriDateDifference">Catering for changes in source</param>
        public static string ConvertDateToHijri(DateTime dateTime, int hijriDateDifference = 0)
        {
            var hijriDate = ConvertDateCalendar(dateTime, "H", "ar-sa", "d", hijriDateDifference);
            // Example: "05/09/1445" is cut at (6,4), (3,2) and (0,2) into "1445/09/05".
            return hijriDate.Substring(6, 4) + "/" + hijriDate.Substring(3, 2) + "/" + hijriDate.Substring(0, 2);
        }
        /// <summary>Convert Date to hijri month</summary>
        /// <param name="dateTime"></param>
        /// <param name="hijriDateDifference">Catering for changes in source</param>
        public static string ConvertDateToHijriMonth(DateTime dateTime, int hijriDateDifference = 0)
        {
            return ConvertDateCalendar(dateTime, "H", "ar-sa", "MMMM", hijriDateDifference);
        }
        /// <summary>Convert GregorianDate To HijriYear</summary>
        /// <returns>Year</returns>
        public static short ConvertYearToHijri(DateTime dateTime, int hijriDateDifference = 0)
        {
            return Convert.ToInt16(ConvertDateCalendar(dateTime, "H", "ar-sa", "yyyy", hijriDateDifference));
        }

        public static string ConvertDateToGregorianJS(string hijridate)
        {
            if (string.IsNullOrEmpty(hijridate))
            {
                return string.Empty;
            }
            var first = hijridate.IndexOf("/");
            var last = hijridate.LastIndexOf("/");
            // Accepts yyyy/M/d style text only: the first slash at index 4 and the last at 6 or 7,
            // e.g. "1445/9/05" gives month "9" and day "05"; anything else gives an empty string.
            if (first == 4)
            {
                if (last == 6 || last == 7)
                {
                    try
                    {
                        var year = Convert.ToInt32(hijridate.Substring(0, 4));
                        var month = Convert.ToInt32(hijridate.Substring(first + 1, last - first - 1));
                        var day = Convert.ToInt32(hijridate.Substring(last + 1));
                        var cal = new CultureInfo("ar-sa"); 
                        // The parts are read in the ar-sa culture's default calendar, then written
                        // as Gregorian yyyy-MM-dd; an invalid part throws and is caught as an
                        // empty result.
                        return DateUtilities.ConvertDateCalendar(new DateTime(year, month, day, cal.Calendar), "G", "en-us", "yyyy-MM-dd");
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        public static string ConvertDateTimeToHijri(DateTime dateTime)
        {
            var hijriDate = ConvertDateCalendar(dateTime, "H", "ar-sa", "d");
            var date = (hijriDate.Substring(6, 4) + "/" + hijriDate.Substring(3, 2) + "/" + hijriDate.Substring(0, 2));
            // Time parts are not zero-padded: 09:05:03 appears as "9:5:3".
            var time = dateTime.Hour.ToString() + ":" + dateTime.Minute.ToString() + ":" + dateTime.Second.ToString();
            return string.Format("{0} {1}", date,time );
        }

        /// <summary>Subtract Two Date with format yyyy/mm/dd</summary>
        /// <returns>Days</returns>
        public static int SubtractHijriDates(string firstHijriDate, string secondHijriDate)
        {
            if ((string.IsNullOrEmpty(firstHijriDate)) || (string.IsNullOrEmpty(secondHijriDate)))
            {
                return 0;
            }
            // Inputs are digit-only yyyyMMdd, e.g. "14450905" splits below into 1445, 9 and 5.
            var fDt = Convert.ToInt32(firstHijriDate);
            var sDt = Convert.ToInt32(secondHijriDate);
            var cultureInfo = new CultureInfo("ar-sa");

            DateTime dt1;
            try
            {
                dt1 = new DateTime(fDt / 10000, ((fDt % 10000) / 100), (fDt % 10000) % 100, cultureInfo.Calendar);
            }
            catch (ArgumentOutOfRangeException)
            {
                // An out-of-range part, such as a day past the month's end, is retried once with
                // the number lowered by one, e.g. 14450830 to 14450829; a second failure is not
                // caught.
                fDt -= 1;
                dt1 = new DateTime(fDt / 10000, ((fDt % 10000) / 100), (fDt % 10000) % 100, cultureInfo.Calendar);
            }

            DateTime dt2;
            try
            {
                dt2 = new DateTime(sDt / 10000, ((sDt % 10000) / 100), (sDt % 10000) % 100, cultureInfo.Calendar);
            }
            catch (ArgumentOutOfRangeException)
            {
                sDt -= 1;
                dt2 = new DateTime(sDt / 10000, ((sDt % 10000) / 100), (sDt % 10000) % 100, cultureInfo.Calendar);
            }

            try
            {
                // Only a positive gap is reported: 0 unless the first date is after the second,
                // otherwise the whole days between them.
                if (dt1 <= dt2)
                {
                    return 0;
                }
                return (dt1 - dt2).Days;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Splits the date and check isHijri date from it. And gets year and month from that date accordingly.</summary>
        public static void GetYearMonthFromDate(bool isHijri, DateTime gregorianDate, string dateHijri, out int year, out int month)
        {
            year = isHijri ? Convert.ToInt32(dateHijri.Substring(0, 4)) : gregorianDate.Year;
            // Year is the first four characters and month runs from index 5 to the last slash,
            // e.g. "1445/09/05" gives 1445 and 9; with isHijri false the string is not read.
            month = isHijri ? Convert.ToInt32(dateHijri.Substring(5, dateHijri.LastIndexOf("/", StringComparison.Ordinal) - 5)) : gregorianDate.Month;
        }
    }
}
