/*
 * Unit tests for date conversion, the current-language rule, profile age, e-mail template
 * rendering and leave-year selection of vacation balances. Db is not used here, and HomeRepository
 * is built with an empty connection string, so each test works only on values it builds itself.
 * Culture changes are undone in finally so that other tests on the same thread keep their culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using BLL.Authorization_Net;
using BLL.Helper;
using Models.Authorization_Net;
using Xunit;

public class HelperTests
{
    [Fact]
    public void HijriConversions()
    {
        var date = new DateTime(2024, 5, 21, 9, 5, 3);
        // 21 May 2024 is expected as 1445/11/14, year first with slashes; the date-time form
        // appends the time unpadded, so 09:05:03 becomes 9:5:3.
        Assert.Equal("1445/11/14", DateUtilities.ConvertDateToHijri(date));
        Assert.Equal("1445/11/14 9:5:3", DateUtilities.ConvertDateTimeToHijri(date));
        Assert.Equal("ذو القعدة", DateUtilities.ConvertDateToHijriMonth(date));
        Assert.Equal(1445, DateUtilities.ConvertYearToHijri(date));
        // The expected value is built through the ar-sa culture's calendar and formatted
        // yyyy-MM-dd, so the assertion holds whatever that calendar maps 1445/11/14 to.
        var expected = new DateTime(1445, 11, 14, new CultureInfo("ar-sa").Calendar).ToString("yyyy-MM-dd");
        Assert.Equal(expected, DateUtilities.ConvertDateToGregorianJS("1445/11/14"));
        // A Hijri date without slashes is expected to give an empty string.
        Assert.Equal("", DateUtilities.ConvertDateToGregorianJS("14451114"));
    }

    [Fact]
    public void SubtractHijriDatesRetriesDayThirtyAndNeverGoesNegative()
    {
        // Muharram 1445 has 29 days, so day 30 is read as day 29.
        Assert.Equal(1, DateUtilities.SubtractHijriDates("14450201", "14450130"));
        // The start date lies nine days after the end date, and the result is 0 rather than a
        // negative count.
        Assert.Equal(0, DateUtilities.SubtractHijriDates("14450101", "14450110"));
    }

    [Fact]
    public void GetYearMonthFromDateReadsHijriOrGregorian()
    {
        // The first argument picks the source: true parses year and month from the Hijri text,
        // false takes them from the DateTime.
        DateUtilities.GetYearMonthFromDate(true, new DateTime(2024, 5, 21), "1445/11/14", out int year, out int month);
        Assert.Equal((1445, 11), (year, month));
        DateUtilities.GetYearMonthFromDate(false, new DateTime(2024, 5, 21), "1445/11/14", out year, out month);
        Assert.Equal((2024, 5), (year, month));
    }

    [Fact]
    public void CurrentLanguageIsArabicOnlyUnderArEg()
    {
        // Culture is per-thread state, so it is saved here and restored in finally even when an
        // assertion throws.
        var before = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-EG");
            Assert.Equal(Languages.Arabic, CommonConfiguration.CurrentLanguage);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
            // ar-SA is an Arabic culture too but still gives English, so the choice is not made on
            // the language part of the culture alone.
            Assert.Equal(Languages.English, CommonConfiguration.CurrentLanguage);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = before;
        }
    }

    [Fact]
    public void AgeCountsOnlyFullYears()
    {
        // Thirty years ago tomorrow: the birthday is still ahead.
        Assert.Equal(29, new MyProfileModel { BirthDate = DateTime.Now.AddDays(1).AddYears(-30) }.Age);
    }

    [Fact]
    public void GetEmailBodyFieldsRendersUserNameAndCode()
    {
        // The empty connection string is enough because the template and user data are passed in
        // directly.
        var repository = new HomeRepository("", 1);
        var template = new EmailTemplateDto { Body = "<p>Dear @Model.UserName, your code is @Model.VercationCode</p>" };
        var body = repository.GetEmailBodyFields(new SecurityUserForgotPasswordDto { UserName = "ali", VercationCode = 123456 }, template);
        // Each @Model token is replaced by the value of the matching dto property; Trim allows
        // whitespace around the rendered body.
        Assert.Equal("<p>Dear ali, your code is 123456</p>", body.Trim());
        // The rendered body is also written back into template.Body, so the template passed in is
        // changed by the call.
        Assert.Equal(body, template.Body);
    }

    [Fact]
    public void VacationBalanceFromStartTakesTheLeaveYearOfTheRequest()
    {
        // Thirty-six rows: periods 1 to 12 of each of 2023, 2024 and 2025.
        var rows = new List<VacationsBalancesModel>();
        foreach (short year in new short[] { 2023, 2024, 2025 })
            for (byte period = 1; period <= 12; period++)
                rows.Add(new VacationsBalancesModel { PYear = year, Period = period });
        var repository = new HomeRepository("", 1);
        // Each row becomes year * 100 + period, so 2024 and 5 give 202405, and whole lists compare
        // as one string.
        string Keys(List<VacationsBalancesModel> list) => string.Join(",", list.Select(r => r.PYear * 100 + r.Period).Select(k => k.ToString()).ToArray());

        // With end month 12 the leave year is the calendar year, so May 2024 selects the twelve
        // 2024 rows; this check is unsorted, so these rows must come back in their input order.
        Assert.Equal(Keys(rows.Where(r => r.PYear == 2024).ToList()), Keys(repository.GetEmployeeVacationBalanceFromStart(rows, new DateTime(2024, 5, 1), null, 12)));
        // End month 6: the leave year runs from July; March 2024 belongs to July 2023 - June 2024.
        Assert.Equal("202307,202308,202309,202310,202311,202312,202401,202402,202403,202404,202405,202406",
            Keys(repository.GetEmployeeVacationBalanceFromStart(rows, new DateTime(2024, 3, 1), null, 6).OrderBy(r => r.PYear * 100 + r.Period).ToList()));
        // September 2024 lies after June, so it falls in the leave year July 2024 to June 2025.
        Assert.Equal("202407,202408,202409,202410,202411,202412,202501,202502,202503,202504,202505,202506",
            Keys(repository.GetEmployeeVacationBalanceFromStart(rows, new DateTime(2024, 9, 1), null, 6).OrderBy(r => r.PYear * 100 + r.Period).ToList()));
    }
}
