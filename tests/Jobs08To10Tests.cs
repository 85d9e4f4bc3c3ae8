/*
 * Exercises HomeRepository against throwaway databases. Each test gets a new connection string
 * from Db.Fresh, seeds rows with Db.Insert or Db.Execute, sets configuration keys with Db.Config,
 * and checks the repository's results. The asserts show that the second constructor argument picks
 * the language of returned names: 1 gives Arabic names and 2 gives English ones. Attendance lives
 * in one table per month, named TimeAttend plus yyyyMM, which the TimeAttend helper creates.
 * Several tests change a setting partway through, so their later asserts depend on the earlier
 * Db.Config calls in the same test.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;
using BLL.Authorization_Net;
using Models.Authorization_Net;
using Xunit;

public class Jobs08To10Tests
{
    /// <summary>
    /// Creates an empty month table from yyyyMM text such as "202403", with the columns the
    /// attendance, schedule and overtime queries read. The text is spliced into the table name, so
    /// callers pass the same yyyyMM form the tests use for lookups.
    /// </summary>
    private static void TimeAttend(string cs, string month) => Db.Execute(cs, $"create table TimeAttend{month} (EmployeeCode int, Date datetime, DateHijri nvarchar(50), WorkMinutes float, " +
        "AcTimeIn nvarchar(50), AcTimeOut nvarchar(50), TimeIn2 nvarchar(50), TimeOut2 nvarchar(50), ComeLateMinutes int, LeaveEarlyMinutes int, ShortMinutes float, OverMinutes float, " +
        "VacationCode int, DVacationCode int, TimePermissionsMySerialIn int, TimePermissionsMySerialOut int, ShiftCode int)");

    // The month of the TimeAttend table read without a month: the next one from the period's start day on.
    private static DateTime Period(DateTime today, int startDay) => today.Day >= startDay && startDay != 1 ? today.AddMonths(1) : today;


    /// <summary>
    /// The English name is "Emp" plus the code and the Arabic name is the Arabic prefix plus the
    /// code, so an Arabic repository reports employee 7 as "موظف7". A null section leaves the
    /// employee in no section.
    /// </summary>
    private static void Employee(string cs, int code, string section = null) =>
        Db.Insert(cs, "Employees", new { EmployeeCode = code, Name = "Emp" + code, Arabic_Name = "موظف" + code, SectionCode = section });

    [Fact]
    public void SalaryDetailsListTheItemsCountedInTheTotal()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "Basis", new { BandCode = 1, Name = "Basic", Arabic_Name = "أساسي", OutofTotal = false });
        // OutofTotal keeps band 2, the 300 loan line, out of both the returned list and the total.
        Db.Insert(cs, "Basis", new { BandCode = 2, Name = "Loan", OutofTotal = true });
        Db.Insert(cs, "Currencies", new { CurrencyCode = 1, Name = "Riyal", Arabic_Name = "ريال" });
        Db.Insert(cs, "SocialInsurance", new { EmployeeCode = 7, BasicEmployeeShare = 550.0 });
        Db.Insert(cs, "Salary_Details", new { SerialAuto = 11, EmployeeCode = 7, BandCode = 1, CurrencyCode = 1, Amount = 5000.0 });
        Db.Insert(cs, "Salary_Details", new { SerialAuto = 12, EmployeeCode = 7, BandCode = 2, CurrencyCode = 1, Amount = 300.0 });
        Db.Insert(cs, "Salary_Details", new { SerialAuto = 13, EmployeeCode = 8, BandCode = 1, CurrencyCode = 1, Amount = 900.0 });

        // Only employee 7's band 1 line comes back: band 2 is out of total and serial 13 belongs
        // to employee 8.
        var item = Assert.Single(new HomeRepository(cs, 1).GetEmployeeSalaryDetails(7));
        // The total is text: the counted 5000 minus the 550 BasicEmployeeShare gives "4450".
        Assert.Equal((11, 7, 5000, "Basic", "أساسي", "Riyal", "ريال", "4450"), (item.SerialAuto, item.EmployeeCode, item.Amount,
            item.BasisNameEn, item.BasisNameAr, item.CurrencyNameEn, item.CurrencyNameAr, item.TotalSalaryAfterInsurance));
    }

    [Fact]
    public void SalaryReceiptAddsShownLinesIntoTheirCollectInBand()
    {
        var cs = Db.Fresh();
        foreach (var (code, name) in new[] { (1, "Basic"), (2, "Housing"), (3, "Allowances"), (4, "Bonus"), (5, "Transport") })
            Db.Insert(cs, "Basis", new { BandCode = code, Name = name });
        // Currency code 0 is a real row here, named Pound, and every local-currency line below
        // uses it.
        Db.Insert(cs, "Currencies", new { CurrencyCode = 0, Name = "Pound", Arabic_Name = "جنيه" });
        Db.Insert(cs, "Currencies", new { CurrencyCode = 2, Name = "Dollar", Arabic_Name = "دولار" });
        // The receipt reads the Results table of the requested year and month, here 202403.
        // CollectIn names the band that a line adds into.
        Db.Execute(cs, "create table Results202403 (EmployeeCode int, BandCode int, LineValue float, LE_Share float, CurrencyCode int, Hide bit, CollectIn int, CollectInEx int, CalculateNumber int)");
        // Takes employee, band, target band (CollectIn), currency, value, local share (LE_Share),
        // hidden flag and calculation number, which defaults to 1.
        void Line(int emp, int band, int into, int cur, double value, double? share, bool hide = false, int calc = 1) =>
            Db.Insert(cs, "Results202403", new { EmployeeCode = emp, BandCode = band, CollectIn = into, CurrencyCode = cur, LineValue = value, LE_Share = share, Hide = hide, CalculateNumber = calc });
        Line(7, 1, 1, 0, 1000.4, 1000.4);
        Line(7, 2, 3, 0, 200, 200);
        Line(7, 5, 3, 0, 50, null);
        // Band 4 is expected as 100 with local 3000 in dollars. The 70 line with no LE_Share is
        // not part of it, whereas the 50 Transport line with no share still adds into band 3: 200
        // + 50 = 250, with a local value of 200.
        Line(7, 4, 4, 2, 70, null);
        Line(7, 4, 4, 2, 100, 3000);
        // The hidden 999 line and the calculation-2 line of 50 stay out of band 1, which remains
        // at 1000.4.
        Line(7, 1, 1, 0, 999, 999, hide: true);
        Line(7, 1, 1, 0, 50, 50, calc: 2);
        // Employee 8's line must not appear on employee 7's receipt.
        Line(8, 2, 2, 0, 10, 10);

        // Housing (2) and Transport (5) lines add into Allowances (3); bands 2 and 5 keep no value and are dropped.
        Assert.Equal(new[] { (1, 1000.4, 1000.4, "جنيه"), (3, 250.0, 200.0, "جنيه"), (4, 100.0, 3000.0, "دولار") },
            new HomeRepository(cs, 1).GetEmployeeSalaryReceipt(7, 2024, 3, 1).Select(b => (b.BandCode, b.BandValue, b.BandLocalValue, b.CurrencyName)).ToArray());

        Db.Config(cs, "RoundSalaryDetailsToInteger", "True");
        var basic = new HomeRepository(cs, 2).GetEmployeeSalaryReceipt(7, 2024, 3, 1).First();
        // With rounding on, only BandValue is rounded, from 1000.4 to 1000; BandLocalValue keeps
        // 1000.4. The English repository names currency 0 Pound.
        Assert.Equal((1000.0, 1000.4, "Pound"), (basic.BandValue, basic.BandLocalValue, basic.CurrencyName));
        // A month without its Results table is a failure, not an empty payslip.
        Assert.Throws<SqlException>(() => new HomeRepository(cs, 2).GetEmployeeSalaryReceipt(7, 2024, 4, 1));
    }

    [Fact]
    public void PaySlipIsShownByNotificationThenByClosingElseAlways()
    {
        var cs = Db.Fresh();
        // The notification covers period 4 and the closing with a close date covers period 3;
        // period 5 has neither.
        Db.Insert(cs, "PaySlipNotifications", new { PaySlipNotificationCode = 1, PYear = 2024, Period = 4 });
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 3, CloseDate = new DateTime(2024, 4, 1) });
        var repository = new HomeRepository(cs, 1);
        // With no display setting the payslip shows for any period, even period 5.
        Assert.True(repository.CheckSendedNotificationForSalary(2024, 5));

        Db.Config(cs, "DisplayPaySlipAfterClosingMonth", "True");
        // With only the closing setting, closed period 3 shows and notified but unclosed period 4
        // does not.
        Assert.Equal((true, false), (repository.CheckSendedNotificationForSalary(2024, 3), repository.CheckSendedNotificationForSalary(2024, 4)));

        Db.Config(cs, "DisplayPaySlipAfterSendNotif", "True");
        // With both settings on, the notification setting decides: period 3 is hidden and period 4
        // shown.
        Assert.Equal((false, true), (repository.CheckSendedNotificationForSalary(2024, 3), repository.CheckSendedNotificationForSalary(2024, 4)));
    }

    [Fact]
    public void ClosingPeriodNeedsACloseDateOrAPayrollMultiClose()
    {
        var cs = Db.Fresh();
        // A second fresh database serves as the payroll database, which is passed as the third
        // constructor argument.
        var payroll = Db.Fresh();
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 3, CloseDate = new DateTime(2024, 4, 1) });
        // Period 4 has a Closing row with no CloseDate, and that does not count as closed.
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 4 });
        // Period 5 is seeded in MultiClose of both databases, so the asserts show which one is
        // read.
        Db.Insert(cs, "MultiClose", new { PYear = 2024, Period = 5 });
        Db.Insert(payroll, "MultiClose", new { PYear = 2024, Period = 5 });
        Db.Config(cs, "ClosingTransactionNumber", "2");
        var repository = new HomeRepository(cs, 1, payroll);
        // By default, 3 is closed, 4 lacks a close date, and the local MultiClose row does not
        // close 5.
        Assert.Equal((true, false, false), (repository.CheckClosingPeriod(2024, 3), repository.CheckClosingPeriod(2024, 4), repository.CheckClosingPeriod(2024, 5)));

        Db.Config(cs, "ReadTimeAttandancePayRoll", "True");
        // With ReadTimeAttandancePayRoll on, the payroll MultiClose row closes 5, and the Closing
        // row no longer closes 3.
        Assert.Equal((false, true), (repository.CheckClosingPeriod(2024, 3), repository.CheckClosingPeriod(2024, 5)));

        Db.Config(cs, "ClosingTransactionNumber", "1");
        // With ClosingTransactionNumber 1, period 5 is not closed even though the payroll
        // MultiClose row is unchanged.
        Assert.False(repository.CheckClosingPeriod(2024, 5));
    }

    [Fact]
    public void AttendanceOfAMonthShowsTimesPermissionsAndDayNames()
    {
        var cs = Db.Fresh();
        Employee(cs, 7);
        Employee(cs, 8);
        // Code 3 has no VacationType row, so day 5 can only get its name from HolidaysMap.
        Db.Insert(cs, "VacationType", new { VacationCode = 2, Arabic_Name = "مرضية", MYColor = 255.0 });
        Db.Insert(cs, "HolidaysMap", new { DayDate = new DateTime(2024, 3, 5), Arabic_Name = "يوم التأسيس" });
        Db.Insert(cs, "TimePermissionsTypes", new { TimePermissionCode = 1, Arabic_Name = "شخصي" });
        Db.Insert(cs, "TimePermissions", new { MySerial = 1, TimePermissionCode = 1, TotalMinutes = 30 });
        TimeAttend(cs, "202403");
        // A worked day: 135 minutes, with a come-late permission by serial 1, which links to type
        // 1 and 30 minutes.
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 7, Date = new DateTime(2024, 3, 4), WorkMinutes = 135.0, AcTimeIn = "08:00", AcTimeOut = "10:15", DVacationCode = 0, TimePermissionsMySerialIn = 1 });
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 7, Date = new DateTime(2024, 3, 5), DVacationCode = 3 });
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 7, Date = new DateTime(2024, 3, 6), DVacationCode = 2 });
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 8, Date = new DateTime(2024, 3, 7), DVacationCode = 2 });

        var days = new HomeRepository(cs, 1).GetEmployeeAttendance(7, 2024, 3);
        // Days come newest first, and employee 8's day 7 is left out.
        Assert.Equal(new[] { 6, 5, 4 }, days.Select(d => d.Date.Day).ToArray());
        // The VacationCode reported is the row's DVacationCode.
        Assert.Equal(("مرضية", 255.0, 2), (days[0].VacationTypeName, days[0].MYColor, days[0].VacationCode));
        Assert.Equal("يوم التأسيس", days[1].VacationTypeName);
        // WorkingHour turns 135 minutes into hours and minutes: 2 h 15 min, "02:15".
        Assert.Equal(("02:15", "08:00", "شخصي", 30, 1, "موظف7"), (days[2].WorkingHour, days[2].AcTimeIn, days[2].PermLateComeNameAr,
            days[2].PermLateComeTotalMinutes, days[2].LateComeTimePermissionCode, days[2].EmployeeName));
    }

    [Fact]
    public void DateListRunsFromTheStartDayAfterTheLatestClosing()
    {
        var cs = Db.Fresh();
        var repository = new HomeRepository(cs, 1);
        (int, int) Max() { var closing = repository.GetMaxClosingYearMonth(); return (closing.PYear, closing.period); }
        // With no Closing rows the latest closing is (0, 0) rather than an error.
        Assert.Equal((0, 0), Max());
        Db.Insert(cs, "Closing", new { PYear = 2023, Period = 12 });
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 5 });
        // Rows go in out of order; the latest is found by year and then period, so 2024/5 beats
        // 2024/1 and 2023/12.
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 1 });
        Assert.Equal((2024, 5), Max());

        // With start day 21 the list runs from day 21 of the latest closing's month to day 20 of
        // the next: 11 May days plus 20 June days give 31, with Ids 1 to 31.
        Db.Config(cs, "WFStartPeriodTransaction", "21");
        var culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // ar-EG (an Arabic caller's culture) has its own date separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-EG");
            var dates = repository.GetAttendanceDateList();
            // StringDate is expected as yyyy/MM/dd with Western digits even under ar-EG.
            Assert.Equal((31, 1, "2024/05/21", 31, "2024/06/20"), (dates.Count, dates[0].Id, dates[0].StringDate, dates[30].Id, dates[30].StringDate));
        }
        finally
        {
            // Restoring the culture keeps ar-EG from leaking into other tests on this thread.
            Thread.CurrentThread.CurrentCulture = culture;
        }
        // Start day 1 makes the list the whole closing month, 2024/05/01 to 2024/05/31.
        Db.Config(cs, "WFStartPeriodTransaction", "1");
        var monthDates = repository.GetAttendanceDateList();
        Assert.Equal((31, "2024/05/01", "2024/05/31"), (monthDates.Count, monthDates[0].StringDate, monthDates[30].StringDate));
    }

    [Fact]
    public void AttendanceBySectionAndDateKeepsToTheUsersEmployees()
    {
        var cs = Db.Fresh();
        Employee(cs, 7, "S1");
        Employee(cs, 8, "S2");
        Employee(cs, 9, "S1");
        Employee(cs, 10, "S3");
        // User 100 is employee 10 and is granted employees 7 and 8; employee 9 shares S1 with 7
        // but is not granted.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 100, EmployeeCode = 10 });
        Db.Insert(cs, "SecurityUserEmployee", new { SecurityUserCode = 100, EmployeeCode = 7 });
        Db.Insert(cs, "SecurityUserEmployee", new { SecurityUserCode = 100, EmployeeCode = 8 });
        // Closing 2024/2 with start day 21 gives dates 2024/02/21 to 2024/03/20, so employee 7's
        // 25 March row falls outside.
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 2 });
        Db.Config(cs, "WFStartPeriodTransaction", "21");
        TimeAttend(cs, "202403");
        foreach (var (employee, day) in new[] { (7, 4), (8, 5), (9, 4), (10, 6), (7, 25) })
            Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = employee, Date = new DateTime(2024, 3, day) });
        var repository = new HomeRepository(cs, 1);
        string Rows(IEnumerable<EmployeeAttendanceDto> rows) => string.Join(",", rows.Select(r => $"{r.EmployeeCode}@{r.Date.Day}"));

        var s1 = new List<string> { "S1" };
        // Codes come only from the granted employees: neither the user's own code 10 nor employee
        // 9 appears.
        Assert.Equal(new[] { 7, 8 }, repository.GetEmployeeCodesBySection(null, 100).OrderBy(c => c).ToArray());
        // S1 keeps 7 and drops 8 (in S2) and 9 (not granted).
        Assert.Equal(new[] { 7 }, repository.GetEmployeeCodesBySection(s1, 100).ToArray());

        var dates = repository.GetAttendanceDateList().Select(d => d.StringDate).ToList();
        // With a section and no dates, rows come newest first. They include 7's out-of-range 25
        // March row and the user's own S3 row 10@6.
        Assert.Equal("7@25,10@6,7@4", Rows(repository.GetEmployeeAttendanceBySectionAndDate(null, s1, 100)));
        // By date alone: still only the user's employees and the user's own rows, not employee 9.
        Assert.Equal("7@4,8@5,10@6", Rows(repository.GetEmployeeAttendanceBySectionAndDate(dates, null, 100).OrderBy(r => r.EmployeeCode)));
        // With both filters only 7's in-range row remains; the user's own row is not added.
        Assert.Equal("7@4", Rows(repository.GetEmployeeAttendanceBySectionAndDate(dates, s1, 100)));
        // With neither filter the result is empty rather than everything.
        Assert.Empty(repository.GetEmployeeAttendanceBySectionAndDate(null, null, 100));
    }

    [Fact]
    public void AttendancePureDataTakesTheDateRangeWhenGiven()
    {
        var cs = Db.Fresh();
        Employee(cs, 7);
        Employee(cs, 8);
        foreach (var (employee, day, time) in new[] { (7, 4, "08:00"), (7, 4, "17:00"), (7, 10, "08:05"), (8, 4, "08:00") })
            Db.Insert(cs, "TimeCheckInOutPureData", new { EmployeeCode = employee, MyDate = new DateTime(2024, 3, day), MyTime = time });
        var repository = new HomeRepository(cs, 1);

        var all = repository.GetAttendancePureData(7, null, null);
        // Null bounds mean no date filter, and punches are ordered by date, then time, both
        // descending.
        Assert.Equal("10 08:05,4 17:00,4 08:00", string.Join(",", all.Select(p => $"{p.MyDate.Day} {p.MyTime}")));
        Assert.Equal("موظف7", all[0].EmployeeName);
        // The 1 to 5 March range keeps day 4's two punches and drops day 10.
        var range = repository.GetAttendancePureData(7, new DateTime(2024, 3, 1), new DateTime(2024, 3, 5));
        Assert.Equal("4 17:00,4 08:00", string.Join(",", range.Select(p => $"{p.MyDate.Day} {p.MyTime}")));
    }

    [Fact]
    public void AttendanceScheduleShowsTimesOfWorkedDaysAndNamesOfVacations()
    {
        var cs = Db.Fresh();
        Employee(cs, 7);
        Db.Insert(cs, "VacationType", new { VacationCode = 2, Name = "Sick", Arabic_Name = "مرضية", MYColor = 255.0 });
        TimeAttend(cs, "202403");
        // The schedule reads VacationCode, not DVacationCode: 0 marks a worked day with times and
        // 2 a sick day.
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 7, Date = new DateTime(2024, 3, 4), VacationCode = 0, AcTimeIn = "08:00", AcTimeOut = "16:00" });
        Db.Insert(cs, "TimeAttend202403", new { EmployeeCode = 7, Date = new DateTime(2024, 3, 5), VacationCode = 2 });

        // Unlike GetEmployeeAttendance, this method takes the month before the year.
        var entries = new HomeRepository(cs, 1).GetEmployeeAttendanceForSchedule(7, 3, 2024);
        // A vacation day becomes an entry starting and ending on its date, with the vacation name
        // as title and description, the code as a byte and the type's color.
        Assert.Equal((new DateTime(2024, 3, 5), new DateTime(2024, 3, 5), "مرضية", "مرضية", (byte?)2, 255.0),
            (entries[0].Start, entries[0].End, entries[0].Title, entries[0].Description, entries[0].VacationCode, entries[0].VacColor));
        // A worked day's title is built from its times with a leading space, and day 5 comes
        // before day 4.
        Assert.Equal((" From 08:00 To 16:00", new DateTime(2024, 3, 4)), (entries[1].Title, entries[1].Start));

        // Without a month: the current period's table.
        Db.Config(cs, "WFStartPeriodTransaction", "2");
        // With start day 2, Period moves to next month from day 2 on: on 15 March it gives 15
        // April, so the April table is read; on 1 March it stays in March.
        var period = Period(DateTime.Now, 2);
        TimeAttend(cs, period.ToString("yyyyMM"));
        Db.Insert(cs, "TimeAttend" + period.ToString("yyyyMM"), new { EmployeeCode = 7, Date = period.Date, VacationCode = 2 });
        // The English repository returns "Sick", and the single entry shows that only the period's
        // table was read.
        Assert.Equal("Sick", Assert.Single(new HomeRepository(cs, 2).GetEmployeeAttendanceForSchedule(7, null, null)).Title);
    }

    [Fact]
    public void OverTimeAndAbsentDaysComeFromTheCurrentPeriodTable()
    {
        var cs = Db.Fresh();
        Db.Config(cs, "WFStartPeriodTransaction", "2");
        var period = Period(DateTime.UtcNow.Date, 2);
        var table = "TimeAttend" + period.ToString("yyyyMM");
        TimeAttend(cs, period.ToString("yyyyMM"));
        Db.Insert(cs, "ShiftsTypes", new { ShiftCode = 1 });
        // Type 2 has collect code 1, while types 3 and 5 share collect code 6.
        Db.Insert(cs, "VacationType", new { VacationCode = 2, Arabic_Name = "مرضية", VacationCollectCode = 1 });
        Db.Insert(cs, "VacationType", new { VacationCode = 3, Arabic_Name = "عطلة رسمية", VacationCollectCode = 6 });
        Db.Insert(cs, "VacationType", new { VacationCode = 5, Arabic_Name = "غياب", VacationCollectCode = 6 });
        DateTime Day(int d) => new DateTime(period.Year, period.Month, d);
        Db.Insert(cs, "HolidaysMap", new { DayDate = Day(1), Arabic_Name = "يوم التأسيس" });
        Db.Insert(cs, table, new { EmployeeCode = 7, Date = Day(1), DVacationCode = 3, ShiftCode = 1, OverMinutes = 30.0, WorkMinutes = 480.0, ShortMinutes = 10.0 });
        Db.Insert(cs, table, new { EmployeeCode = 7, Date = Day(2), DVacationCode = 5, ShiftCode = 1, WorkMinutes = 420.0, ShortMinutes = 5.0 });
        // Day 3 uses shift 9, which has no ShiftsTypes row, unlike shift 1.
        Db.Insert(cs, table, new { EmployeeCode = 7, Date = Day(3), DVacationCode = 2, ShiftCode = 9, OverMinutes = 100.0, WorkMinutes = 100.0 });
        Db.Insert(cs, table, new { EmployeeCode = 7, Date = Day(4), DVacationCode = 3 });
        Db.Insert(cs, table, new { EmployeeCode = 8, Date = Day(1), DVacationCode = 5, ShiftCode = 1, OverMinutes = 50.0 });
        var repository = new HomeRepository(cs, 1);

        var minutes = repository.GetEmployeeOverTimeMinutes(7);
        // Totals count only employee 7's rows whose shift exists: over 30 from day 1, work 480 +
        // 420 = 900 and short 10 + 5 = 15; day 3's minutes and employee 8's 50 stay out.
        Assert.Equal((30.0, 900.0, 15.0), (minutes.OverMinutes, minutes.WorkMinutes, minutes.ShortMinutes));
        // Absent days are rows whose vacation type has collect code 6, shift or not. Day 3
        // (collect code 1) is dropped, day 4 is kept, and day 1 takes its HolidaysMap name.
        Assert.Equal(new[] { (1, "يوم التأسيس"), (2, "غياب"), (4, "عطلة رسمية") },
            repository.GetAbsentDaysCount(7).OrderBy(a => a.Date).Select(a => (a.Date.Day, a.VacationTypeName)).ToArray());
    }

    [Fact]
    public void PermissionsNeedBothApprovalsAndAreFilteredByTypeAndYear()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "TimePermissionsTypes", new { TimePermissionCode = 1, Name = "Personal", Arabic_Name = "شخصي" });
        Db.Insert(cs, "TimePermissionsTypes", new { TimePermissionCode = 2 });
        Db.Insert(cs, "TimePermissionsKinds", new { ComeLateOrOutEarly = 1, Name = "Come late", Arabic_Name = "تأخير" });
        var serial = 0;
        // Each permission gets the next serial and has Approved1 set. TotalMinutes doubles as the
        // label that the asserts compare.
        void Permission(int employee, int type, int year, bool approved2, bool? closed, int minutes) => Db.Insert(cs, "TimePermissions", new { MySerial = ++serial, EmployeeCode = employee,
            TimePermissionCode = type, ComeLateOrOutEarly = 1, PYear = year, Approved1 = true, Approved2 = approved2, Closed = closed, TotalMinutes = minutes,
            PermissionsDate = new DateTime(year, 3, 4), TimeFrom = "08:00" });
        Permission(7, 1, 2024, true, false, 60);
        Permission(7, 1, 2024, false, false, 61);
        Permission(7, 2, 2024, true, false, 15);
        Permission(7, 1, 2023, true, false, 20);
        Permission(7, 1, 2024, true, true, 25);
        Permission(7, 1, 2024, true, null, 26);
        Permission(8, 1, 2024, true, false, 70);
        var repository = new HomeRepository(cs, 1);
        string Minutes(List<EmployeesPromotionsModel> rows) => string.Join(",", rows.Select(r => r.TotalMinutes).OrderBy(m => m));

        var all = repository.GetEmployeesPermissions(7, null, null);
        // Only employee 7's rows with Approved2 and Closed false come back: 61 lacks Approved2, 25
        // is closed, 26 has a null Closed, and 70 is employee 8's.
        Assert.Equal("15,20,60", Minutes(all));
        var first = all.Single(p => p.TotalMinutes == 60);
        // Names come from TimePermissionsTypes by type and from TimePermissionsKinds by
        // ComeLateOrOutEarly.
        Assert.Equal((new DateTime(2024, 3, 4), "08:00", "Personal", "شخصي", "Come late", "تأخير"), (first.PermissionsDate, first.TimeFrom,
            first.PermissionType_NameEN, first.PermissionType_NameAR, first.PermissionsKind_NameEN, first.PermissionsKind_NameAR));
        // The type filter keeps type 1's 20 and 60; the year filter below keeps 2024's 15 and 60.
        Assert.Equal("20,60", Minutes(repository.GetEmployeesPermissions(7, 1, null)));
        Assert.Equal("15,60", Minutes(repository.GetEmployeesPermissions(7, null, 2024)));
    }
}
