/*
 * Tests the vacation balance, leave movement and vacation type reads of HomeRepository, each
 * against a fresh database. Every test seeds rows and config values through the Db helper. It then
 * builds a repository with a language code (1 returns Arabic names, 2 English) and checks the
 * figures it returns. Employee and Months build a shared baseline: employee 7 with a contract
 * ending in March of the current year, and VacationDue months whose values show which month and
 * kind were read. Several tests change config or delete rows between calls on one repository, so
 * later asserts depend on the earlier steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Authorization_Net;
using Xunit;

public class Jobs11To12Tests
{
    /// <summary>
    /// Current calendar year, read once. The seeded VacationDue rows and the March contract date
    /// are built from it so they match the year the repository treats as current.
    /// </summary>
    private static readonly int Year = DateTime.Now.Year;


    // Month m of every VacationDue row holds annual m, day-off 100+m, holiday 200+m, other 300+m.
    private static void Months(string cs) =>
        Db.Execute(cs, "update VacationDue set " + string.Join(",", Enumerable.Range(1, 12).Select(m =>
            $"AnnualBalance{m:00}=@m{m},DayoffBalance{m:00}=@m{m}+100,HolidayBalance{m:00}=@m{m}+200,FourthBalance{m:00}=@m{m}+300")),
            Enumerable.Range(1, 12).ToDictionary(m => "m" + m, m => (object)(double)m));

    // Employee 7 has a user row and a contract that ends in March of this year.
    private static string Employee(params string[] config)
    {
        // Each call starts from an empty database, so rows left by other tests cannot leak into
        // the results.
        var cs = Db.Fresh();
        // User 1 links to employee 7; tests that delete this row check the no-contract fallback.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, EmployeeCode = 7 });
        Db.Insert(cs, "Employees", new { EmployeeCode = 7, ContractExpireDate = new DateTime(Year, 3, 31) });
        // config holds name, value pairs, so its length must be even; an odd count makes config[i
        // + 1] throw IndexOutOfRangeException.
        for (int i = 0; i < config.Length; i += 2)
            Db.Config(cs, config[i], config[i + 1]);
        return cs;
    }

    [Fact]
    public void VacationAnnualSumsTheShownKindsRoundedOrFloored()
    {
        // Source 77 reads VacationDue, and BalanceCalcPeriod 55 picks the year-end month, 12 here.
        // Annual, day-off and other balances are shown; holiday is not.
        var cs = Employee("WFVacationBalanceSource", "77", "BalanceCalcPeriod", "55", "WFMonthOfEndYear", "12", "RemoveDecimalPointVacation", "False",
            "WFShowAnnualBalance", "True", "WFShowDayoffBalance", "True", "WFShowHolidayBalance", "False", "WFVacShowOtherBalance", "True");
        // Only this year's month-12 columns of the shown kinds count: 10.12345 + 2.5 + 0.25 =
        // 12.87345. The hidden holiday 100, the month-11 50 and last year's 70 are left out.
        Db.Insert(cs, "VacationDue", new { PYear = Year, EmployeeCode = 7, AnnualBalance12 = 10.12345, DayoffBalance12 = 2.5, HolidayBalance12 = 100.0, FourthBalance12 = 0.25, AnnualBalance11 = 50.0 });
        Db.Insert(cs, "VacationDue", new { PYear = Year - 1, EmployeeCode = 7, AnnualBalance12 = 70.0 });
        var repo = new HomeRepository(cs, 2, "");

        // The sum is rounded to three decimals, so 12.87345 becomes 12.873.
        Assert.Equal(12.873, repo.GetVacationAnnual(7).PAnnual);
        Db.Config(cs, "RemoveDecimalPointVacation", "True");
        // With decimals removed, the same 12.87345 gives 12; the config change takes effect on the
        // same repository without rebuilding it.
        Assert.Equal(12, repo.GetVacationAnnual(7).PAnnual);
        // Without a user row there is no contract: the year-end month is read.
        Db.Execute(cs, "delete from SecurityUser");
        Assert.Equal(12, repo.GetVacationAnnual(7).PAnnual);
    }

    [Fact]
    public void VacationAnnualReadsTheYearEndPeriodRowForAnyOtherSource()
    {
        // Any source other than 77 reads VacationsBalances instead of VacationDue.
        var cs = Employee("WFVacationBalanceSource", "78", "WFMonthOfEndYear", "12");
        Db.Insert(cs, "VacationsBalances", new { SerialAuto = 1, EmployeeCode = 7, PYear = Year, Period = 12, TAnnual = 9.87654 });
        Db.Insert(cs, "VacationsBalances", new { SerialAuto = 2, EmployeeCode = 7, PYear = Year, Period = 11, TAnnual = 5.0 });
        Db.Insert(cs, "VacationsBalances", new { SerialAuto = 3, EmployeeCode = 7, PYear = Year - 1, Period = 12, TAnnual = 4.0 });
        Db.Insert(cs, "VacationsBalances", new { SerialAuto = 4, EmployeeCode = 8, PYear = Year, Period = 12, TAnnual = 3.0 });

        // Only the row for employee 7, this year and period 12 matches, and its 9.87654 rounds to
        // 9.877; each other row differs in exactly one of those keys.
        Assert.Equal(9.877, new HomeRepository(cs, 2, "").GetVacationAnnual(7).PAnnual);
    }

    [Fact]
    public void VacationDetailsOldFormatTakesTheProfileMonthOfEachKind()
    {
        // BalanceCalcPeriod 62 selects the contract-end month. Only the annual kind has its show
        // flag set.
        var cs = Employee("WFVacationBalanceSource", "77", "BalanceCalcPeriod", "62", "WFMonthOfEndYear", "12", "WFShowAnnualBalance", "True");
        // This lookup row gives the display name of period 62 in both languages.
        Db.Insert(cs, "ConfigLookup", new { ConfigLookupCode = 62, Name = "Contract end", Arabic_Name = "نهاية العقد" });
        Db.Insert(cs, "VacationDue", new { PYear = Year, EmployeeCode = 7 });
        Months(cs);

        var details = new HomeRepository(cs, 2, "").GetVacationDetails(7);
        // The contract ends in March of this year, so BalanceCalcPeriod 62 reads month 3.
        Assert.Equal((3.0, 103.0, 203.0, 303.0), (details.PAnnual, details.PDayOff, details.PHolidays, details.POther));
        // The old format leaves IsVacationBalance false. Day-off shows as false because its flag
        // is never configured.
        Assert.Equal(("Contract end", false, true, false), (details.BalanceCalcPeriodName, details.IsVacationBalance, details.ShowAnnualBalance, details.ShowDayoffBalance));
        Assert.Null(details.DueAnnual);
        // Language 1 returns the Arabic name from the same lookup row.
        Assert.Equal("نهاية العقد", new HomeRepository(cs, 1, "").GetVacationDetails(7).BalanceCalcPeriodName);

        // A contract ending in another year falls back to the year-end month.
        Db.Execute(cs, "update Employees set ContractExpireDate = @d", new { d = new DateTime(Year + 1, 3, 31) });
        Assert.Equal(12, new HomeRepository(cs, 2, "").GetVacationDetails(7).PAnnual);
        Db.Execute(cs, "delete from SecurityUser");
        Assert.Equal(12, new HomeRepository(cs, 2, "").GetVacationDetails(7).PAnnual);
    }

    [Fact]
    public void VacationDetailsNewFormatRecalculatesOpeningAndDueFromTheYearRow()
    {
        // The new format with recalculation on derives opening and due from the year's totals
        // rather than from the month columns.
        var cs = Employee("WFVacationBalanceSource", "77", "VacationDueViewNewFormat", "True", "WFReCalcOpenAndAnnualBalanc", "True", "WFMonthOfEndYear", "12");
        Db.Insert(cs, "VacationDue", new
        {
            PYear = Year, EmployeeCode = 7,
            Open_Balanc = 5.0, Total_Annual = 30.0, Total_ConsumeAnnual = 6.0, Total_DiscountAnnual = 2.0,
            PYB2 = -1.0, Total_Dayoff = 10.0, Total_ConsumeDayoff = 2.0,
            PYB3 = 4.0, Total_Holiday = 3.0, Total_ConsumeHoliday = 1.0,
            PYB4 = 2.0, Total_Fourth = 8.0, Total_ConsumeFourth = 1.5, Total_DiscountFourth = 0.5,
        });
        Months(cs);
        var repo = new HomeRepository(cs, 2, "");
        int now = DateTime.Now.Month;

        var d = repo.GetVacationDetails(7);
        Assert.True(d.IsVacationBalance);
        // Opening 5 minus 8 used leaves -3, taken from the 30 earned; a negative opening adds to what was used.
        Assert.Equal((0.0, -1.0, 3.0, 2.0), (d.PAnnual, d.PDayOff, d.PHolidays, d.POther));
        // Day-off opens at -1 with 2 used, a shortfall of 3 taken from the 10 earned, giving 7.
        // Holiday (4 - 1) and other (2 - 1.5 - 0.5 = 0) do not fall below zero, so their opening
        // and due stay as stored.
        Assert.Equal((27.0, 7.0, 3.0, 8.0), (d.DueAnnual, d.DueDayOff, d.DueHolidays, d.DueOther));
        // Consumed and discounted totals pass through unchanged. Day-off and holiday have no
        // discount column set, so they read 0.
        Assert.Equal((6.0, 2.0, 1.0, 1.5), (d.CAnnual, d.CDayOff, d.CHolidays, d.COther));
        Assert.Equal((2.0, 0.0, 0.0, 0.5), (d.DisAnnual, d.DisDayOff, d.DisHolidays, d.DisOther));
        // Closing-month balances come from the current calendar month's columns, which Months
        // filled with the month number plus each kind's offset.
        Assert.Equal((now, now + 100.0, now + 200.0, now + 300.0), (d.TAnnualClosingMonth, d.TDayOffClosingMonth, d.THolidaysClosingMonth, d.TOtherClosingMonth));
        // Year-end balances read month 12, and contract-end balances read month 3, the March
        // expiry set by Employee.
        Assert.Equal((12.0, 112.0, 212.0, 312.0), (d.TAnnualEndYear, d.TDayOffEndYear, d.THolidaysEndYear, d.TOtherEndYear));
        Assert.Equal((3.0, 103.0, 203.0, 303.0), (d.TAnnualEndContract, d.TDayOffEndContract, d.THolidaysEndContract, d.TOtherEndContract));

        Db.Config(cs, "WFReCalcOpenAndAnnualBalanc", "False");
        d = repo.GetVacationDetails(7);
        // With recalculation off, the stored opening and totals are returned as they are: 5, 30,
        // -1 and 10.
        Assert.Equal((5.0, 30.0, -1.0, 10.0), (d.PAnnual, d.DueAnnual, d.PDayOff, d.DueDayOff));

        // No row for the year: only the flags are set.
        Db.Execute(cs, "delete from VacationDue");
        d = repo.GetVacationDetails(7);
        Assert.True(d.IsVacationBalance);
        Assert.Null(d.PAnnual);
    }

    [Fact]
    public void VacationDetailsPerPeriodSumsTheLeaveYearAndReadsItsTargetRows()
    {
        // No WFVacationBalanceSource is set, so the per-period VacationsBalances path is taken.
        var cs = Employee("WFMonthOfEndYear", "12");
        // Periods 1 to 12 of this year plus period 12 of last year are seeded. SerialAuto = year *
        // 100 + period keeps the keys distinct, and the T columns encode their period so the row
        // read can be identified.
        foreach (var (year, period) in Enumerable.Range(1, 12).Select(p => (Year, p)).Append((Year - 1, 12)))
            Db.Insert(cs, "VacationsBalances", new
            {
                SerialAuto = year * 100 + period, EmployeeCode = 7, PYear = year, Period = period,
                PAnnual = period * 10.0, PDayOff = period * 10 + 1.0, PHolidays = period * 10 + 2.0,
                DueAnnual = 2.5, DueDayOff = 1.0, DueHolidays = 0.5, DueOther = 0.25,
                CAnnual = 1.0, CDayOff = 0.5, CHolidays = 0.25, COther = 2.0,
                DisAnnual = 0.5, DisDayOff = 0.25, DisHolidays = 2.0, DisOther = 1.0,
                TAnnual = period + 0.0, TDayOff = period + 100.0, THolidays = period + 200.0,
                TOtherClosingMonth = period + 300.0, TOtherEndYear = period + 400.0, TOtherEndContract = period + 500.0,
            });
        int now = DateTime.Now.Month;

        var d = new HomeRepository(cs, 2, "").GetVacationDetails(7);
        // End month 12: the leave year is the calendar year and opens with period 1.
        Assert.Equal((10.0, 11.0, 12.0), (d.PAnnual, d.PDayOff, d.PHolidays));
        // Due sums this year's twelve rows: 12 × 2.5 = 30, 12 × 1 = 12, 12 × 0.5 = 6, 12 × 0.25 =
        // 3. Last year's row is excluded, or annual would be 32.5.
        Assert.Equal((30.0, 12.0, 6.0, 3.0), (d.DueAnnual, d.DueDayOff, d.DueHolidays, d.DueOther));
        // Consumed and discounted are summed the same way, for example annual consumed 12 × 1.0 =
        // 12 and holiday discounted 12 × 2.0 = 24.
        Assert.Equal((12.0, 6.0, 3.0, 24.0), (d.CAnnual, d.CDayOff, d.CHolidays, d.COther));
        Assert.Equal((6.0, 3.0, 24.0, 12.0), (d.DisAnnual, d.DisDayOff, d.DisHolidays, d.DisOther));
        // Closing-month values come from the row whose period is the current month.
        Assert.Equal((now, now + 100.0, now + 200.0, now + 300.0), (d.TAnnualClosingMonth, d.TDayOffClosingMonth, d.THolidaysClosingMonth, d.TOtherClosingMonth));
        // Year-end values come from period 12; other reads its own TOtherEndYear column, 12 + 400.
        Assert.Equal((12.0, 112.0, 212.0, 412.0), (d.TAnnualEndYear, d.TDayOffEndYear, d.THolidaysEndYear, d.TOtherEndYear));
        // Contract-end values come from period 3, the March expiry; other reads TOtherEndContract,
        // 3 + 500.
        Assert.Equal((3.0, 103.0, 203.0, 503.0), (d.TAnnualEndContract, d.TDayOffEndContract, d.THolidaysEndContract, d.TOtherEndContract));
        Assert.False(d.IsVacationBalance);
    }

    [Fact]
    public void VacationDueProfileMonthFollowsBalanceCalcPeriod()
    {
        // No employee or contract rows are seeded here; the date, the Hijri date and the contract
        // month are passed to the call instead.
        var cs = Db.Fresh();
        Db.Insert(cs, "VacationDue", new { PYear = 2024, EmployeeCode = 7 });
        Months(cs);
        var repo = new HomeRepository(cs, 2, "");
        // Type picks the kind, as the Months offsets show: 1 annual, 2 day-off, 3 holiday, 4
        // other. Each default can be overridden per call.
        double Due(int type, int? endContractMonth = 9, int employee = 7) =>
            repo.GetEmployeeVacationDueProfile(employee, new DateTime(2024, 5, 21), "1445/11/14", type, endContractMonth);

        // With no BalanceCalcPeriod config, month 1 is read, so other gives 1 + 300 = 301.
        Assert.Equal(301, Due(4));
        Db.Config(cs, "BalanceCalcPeriod", "54");
        // Period 54 reads the current calendar month.
        Assert.Equal(DateTime.Now.Month, Due(1));
        Db.Config(cs, "BalanceCalcPeriod", "55");
        Db.Config(cs, "WFMonthOfEndYear", "6");
        // Period 55 reads the year-end month, now 6, so day-off gives 6 + 100 = 106.
        Assert.Equal(106, Due(2));
        Db.Config(cs, "BalanceCalcPeriod", "62");
        // Period 62 reads the contract month passed in: 9 gives holiday 209, and a null contract
        // month gives 0.
        Assert.Equal(209, Due(3));
        Assert.Equal(0, Due(3, null));
        Db.Config(cs, "BalanceCalcPeriod", "104");
        // Period 104 with no Closing rows reads month 1.
        Assert.Equal(1, Due(1));
        Db.Insert(cs, "Closing", new { PYear = 2023, Period = 12 });
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 4 });
        // The month becomes 5, one past the latest 2024 closing at period 4; the 2023 closing does
        // not count.
        Assert.Equal(5, Due(1));
        Db.Insert(cs, "Closing", new { PYear = 2024, Period = 12 });
        // After a closing at period 12 the month stays 12 rather than 13, so other gives 312. Type
        // 5 matches no kind and gives 0, as does an employee with no row.
        Assert.Equal(312, Due(4));
        Assert.Equal(0, Due(5));
        Assert.Equal(0, Due(1, employee: 8));

        // GetClosingMonth returns the latest closed period of a year, 12 for 2024, and 1 for a
        // year without closings.
        Assert.Equal((12, 1), (repo.GetClosingMonth(2024), repo.GetClosingMonth(2022)));
    }

    [Fact]
    public void BalanceCheckRunsTheProcedureForTheEmployeeYear()
    {
        var cs = Db.Fresh();
        // The three rows differ by year or employee, so exactly one matches employee 7 in 2024.
        Db.Insert(cs, "VacationDue", new { PYear = 2024, EmployeeCode = 7, Total_Annual = 21.0, AnnualBalance05 = 8.5 });
        Db.Insert(cs, "VacationDue", new { PYear = 2023, EmployeeCode = 7, Total_Annual = 30.0 });
        Db.Insert(cs, "VacationDue", new { PYear = 2024, EmployeeCode = 8, Total_Annual = 40.0 });
        var repo = new HomeRepository(cs, 2, "");

        var due = repo.GetEmployeeBalanceCheck(7, 2024);
        Assert.Equal((2024, 7, 21.0, 8.5), (due.PYear, due.EmployeeCode, due.Total_Annual, due.AnnualBalance05));
        // A year with no row for the employee returns null.
        Assert.Null(repo.GetEmployeeBalanceCheck(7, 2022));
    }

    private static string Movements()
    {
        // Three vacation types with English and Arabic names; only Annual has a color.
        var cs = Db.Fresh();
        Db.Insert(cs, "VacationType", new { VacationCode = 1, Name = "Annual", Arabic_Name = "سنوية", MYColor = 255.0 });
        Db.Insert(cs, "VacationType", new { VacationCode = 2, Name = "Sick", Arabic_Name = "مرضية" });
        Db.Insert(cs, "VacationType", new { VacationCode = 3, Name = "Casual", Arabic_Name = "عارضة" });
        return cs;
    }

    /// <summary>
    /// Inserts a leave row with only the fields these tests filter and sort on.
    /// </summary>
    private static void Leave(string cs, double serial, int code, DateTime from, int employee = 7) =>
        Db.Insert(cs, "LeaveTransaction", new { Serial = serial, EmployeeCode = employee, VacationCode = code, FromDate = from });

    /// <summary>
    /// Serial order is what the movement tests compare.
    /// </summary>
    private static double[] Serials(IEnumerable<Models.Authorization_Net.MovementVacationModel> rows) => rows.Select(r => r.Serial).ToArray();

    [Fact]
    public void MovementVacationsByCalendarYearAndCodesNewestFirst()
    {
        var cs = Movements();
        Db.Insert(cs, "LeaveTransaction", new
        {
            Serial = 1.0, EmployeeCode = 7, VacationCode = 1, FromDate = new DateTime(2024, 3, 10), ToDate = new DateTime(2024, 3, 12),
            FromDateHijri = "1445/08/29", ToDateHijri = "1445/09/02", Comment = "trip", DaysCount = 3.0,
        });
        Leave(cs, 2, 2, new DateTime(2024, 8, 1));
        Leave(cs, 3, 3, new DateTime(2023, 12, 30));
        Leave(cs, 4, 1, new DateTime(2024, 5, 5), employee: 8);
        var repo = new HomeRepository(cs, 2, "");

        // The calendar-year filter keeps employee 7's 2024 leaves, newest FromDate first: serial 2
        // (August) before 1 (March). Serial 3 (2023) and 4 (employee 8) are excluded.
        var year = repo.GetMovementVacations(7, 2024, null);
        Assert.Equal(new[] { 2.0, 1.0 }, Serials(year));
        var leave = year[1];
        // Each leave column is mapped. The type name comes in English for language 2, and the
        // color comes from VacationType.
        Assert.Equal(((byte?)1, new DateTime(2024, 3, 10), (DateTime?)new DateTime(2024, 3, 12), "1445/08/29", "1445/09/02", "trip", (double?)3, "Annual", 255.0),
            (leave.VacationCode, leave.FromDate, leave.ToDate, leave.FromDateHijri, leave.ToDateHijri, leave.Comment, leave.DaysCount, leave.VacationTypeName, leave.MYColor));
        // A null year and an empty code list apply no filter, leaving all three of employee 7's
        // leaves.
        Assert.Equal(new[] { 2.0, 1.0, 3.0 }, Serials(repo.GetMovementVacations(7, null, new List<int>())));
        // Codes 1 and 3 drop the Sick leave, serial 2.
        Assert.Equal(new[] { 1.0, 3.0 }, Serials(repo.GetMovementVacations(7, null, new List<int> { 1, 3 })));
        // Language 1 gives the type's Arabic name.
        Assert.Equal("عارضة", new HomeRepository(cs, 1, "").GetMovementVacations(7, 2023, new List<int> { 3 }).Single().VacationTypeName);
    }

    [Fact]
    public void MovementVacationsBySeasonRunFromTheStartDayOfTheClosingMonth()
    {
        var cs = Movements();
        Db.Config(cs, "WorkBySeason", "True");
        Db.Config(cs, "WFMonthOfEndYear", "7");
        // With work by season, the year starts on day 15 of the month after month 7 of the year
        // before it.
        Db.Config(cs, "WFStartPeriodTransaction", "15");
        Leave(cs, 1, 1, new DateTime(2023, 7, 14, 23, 0, 0));
        Leave(cs, 2, 1, new DateTime(2023, 7, 15));
        Leave(cs, 3, 2, new DateTime(2024, 7, 14, 23, 0, 0));
        Leave(cs, 4, 2, new DateTime(2024, 7, 15));

        var repo = new HomeRepository(cs, 2, "");
        // Season 2023 runs from 2023-07-15 00:00 up to 2024-07-15. It keeps serials 2 and 3, and
        // drops 1 (an hour before the start) and 4 (the first instant of the next season).
        Assert.Equal(new[] { 3.0, 2.0 }, Serials(repo.GetMovementVacations(7, 2023, null)));
        // With no year, all four leaves return, newest first.
        Assert.Equal(new[] { 4.0, 3.0, 2.0, 1.0 }, Serials(repo.GetMovementVacations(7, null, null)));
    }

    [Fact]
    public void VacationTypesAreThoseShownInMovementVacations()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "VacationType", new { VacationCode = 1, Name = "Annual", Arabic_Name = "سنوية", DisplayInMovementVacations = true });
        Db.Insert(cs, "VacationType", new { VacationCode = 2, Name = "Sick", DisplayInMovementVacations = false });
        Db.Insert(cs, "VacationType", new { VacationCode = 3, Name = "Casual", Arabic_Name = "عارضة", DisplayInMovementVacations = true });
        // Type 4 leaves DisplayInMovementVacations unset and is left out like type 2, which sets
        // it false.
        Db.Insert(cs, "VacationType", new { VacationCode = 4, Name = "Unpaid" });
        var repo = new HomeRepository(cs, 2, "");

        // Only flagged types return, in code order, with both names.
        Assert.Equal(new[] { "1 Annual سنوية", "3 Casual عارضة" }, repo.GetVacationTypes().Select(t => $"{t.VacationCode} {t.Name} {t.Arabic_Name}").ToArray());
        Assert.Equal(new[] { 1, 3 }, repo.GetVacationTypesCodesinMovementVacations());
    }
}
