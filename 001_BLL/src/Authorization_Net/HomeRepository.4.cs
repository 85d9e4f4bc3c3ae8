/*
 * Builds an employee's vacation summary: figures for four balance kinds (the Annual, DayOff,
 * Holidays and Other fields), plus display flags read from the ConfigParameter table.
 * GetVacationDetails reads its settings first and then takes one of three paths. The first uses
 * per-kind values from GetEmployeeVacationDueProfile. The second reads one yearly VacationDue row
 * and can recalculate its opening balances. The third loads a list of VacationsBalancesModel rows;
 * GetEmployeeVacationBalanceFromStart picks the current balance year from it, and the profile
 * helper picks the closing, year-end and contract-end totals. The same setting floors every figure
 * or rounds it to three decimals.
 */
#region
using BLL.Helper;
using Dapper;
using Models.Authorization_Net;
using DALTATO.Dapper;
using DALTATO.Encryption;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
#endregion

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        #region تفاصيل الرصيد 
        /// <summary>
        /// Returns an empty model when employeeCode is null, zero or negative, because the lifted
        /// comparison null &gt; 0 is false. Otherwise it fills the model from configuration and
        /// balance data, and any exception from the queries or helpers reaches the caller. Fields
        /// that the chosen path does not set keep their default values.
        /// </summary>
        public EmployeeVacationBalanceModel GetVacationDetails(int? employeeCode)
        {

            // Created before the guard so that every exit, including the early return when no
            // VacationDue row exists, hands back a non-null model.
            EmployeeVacationBalanceModel employeeVacations = new EmployeeVacationBalanceModel();
            if (employeeCode > 0)
            {

                // Every later year and month decision comes from this one value and its Hijri
                // form. That keeps the period choice, the contract month and the balance-year
                // filter consistent with each other.
                DateTime requestDate = GetClientDateTime(DateTime.UtcNow);
                string requestDateHijri = DateUtilities.ConvertDateToHijri(requestDate, 0);

                var employeeContract = GetContractByEmpCode(employeeCode);
                CommenRepository commenRepository = new CommenRepository(_connectionString);
                // WFMonthOfEndYear is the closing month of the balance year. It is the fallback
                // for monthOfContractEnd and is passed unchanged to the balance-list helpers in
                // the non-77 path.
                int monthOfEndYear = Convert.ToInt32(commenRepository.GetConfigParameter(ConfigParametersKeys.WFMonthOfEndYear));
                // The contract-end projection uses the contract's expiry month only when it
                // expires in the current calendar year; otherwise it uses the end-of-year month. A
                // missing expiry date becomes DateTime.MinValue (year 1), so it always takes the
                // end-of-year month, as does a missing contract row.
                int monthOfContractEnd = (requestDate.Date.Year == employeeContract?.ContractExpireDate.GetValueOrDefault().Date.Year) ? employeeContract.ContractExpireDate.GetValueOrDefault().Date.Month : monthOfEndYear;

                // Query<int> with FirstOrDefault gives 0 when the key is missing. Only the value
                // 77 selects the VacationDue-based branch below; 0, 78 and any other value take
                // the VacationsBalances list branch.
                int vacationBalanceSource = DapperDataLayer.Query<int>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFVacationBalanceSource'", null).FirstOrDefault();
                // BalanceCalcPeriod holds a ConfigLookup code. Here it only fetches a display name
                // and changes no calculation.
                string balanceCalcPeriod = DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='BalanceCalcPeriod'", null).FirstOrDefault();
                string field = "";
                // langId is a class-level value: 1 reads the Arabic_Name column and any other
                // value reads Name. The column name is joined into the SQL text, so it must come
                // only from these two literals, while the lookup code itself travels as a
                // parameter.
                if (langId == 1)
                {
                    field = "Arabic_Name";
                }
                else
                {
                    field = "Name";
                }
                // BalanceCalcPeriodName stays null when no ConfigLookup row matches the code.
                string BalanceCalcPeriodName = DapperDataLayer.Query<string>(_connectionString, "select " + field + " from ConfigLookup where ConfigLookupCode=@ConfigLookupCode", new Dictionary<string, object> { { "ConfigLookupCode", balanceCalcPeriod } }).FirstOrDefault();
                employeeVacations.BalanceCalcPeriodName = BalanceCalcPeriodName;
                // Convert.ToBoolean on a string returns false for a missing key (null) and accepts
                // True or False in any letter case. Other text, such as 1, throws FormatException,
                // which reaches the caller. Every flag read this way below follows the same rule.
                bool vacationDueViewNewFormat = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='VacationDueViewNewFormat'", null).FirstOrDefault());
                bool reCalcOpenAndAnnualBalanc = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFReCalcOpenAndAnnualBalanc'", null).FirstOrDefault());

                // The new-format flag alone also sets IsVacationBalance, whatever the configured
                // source is.
                employeeVacations.IsVacationBalance = vacationBalanceSource == 78 || vacationDueViewNewFormat;
                // These visibility flags are copied to the model and do not affect any computed
                // figure.
                employeeVacations.ShowAnnualBalance = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFShowAnnualBalance'", null).FirstOrDefault());
                employeeVacations.ShowDayoffBalance = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFShowDayoffBalance'", null).FirstOrDefault());
                employeeVacations.ShowHolidayBalance = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFShowHolidayBalance'", null).FirstOrDefault());
                employeeVacations.ShowOtherBalance = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFVacShowOtherBalance'", null).FirstOrDefault());
                employeeVacations.HideSettlementBalance = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='HideFinalConsumptionAndSettlementBalance'", null).FirstOrDefault());
                employeeVacations.ReCalcOpenAndAnnualBalanc = reCalcOpenAndAnnualBalanc;
                // Chosen once and applied to every figure. True floors, so 7.96 becomes 7 and -1.2
                // becomes -2. False rounds to three decimals, so 7.9876 becomes 7.988, using
                // Math.Round's default round-half-to-even rule.
                bool removeDecimalPointVacation = Convert.ToBoolean(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='RemoveDecimalPointVacation'", null).FirstOrDefault());
                // The catch rethrows with a bare throw, so the original exception and its stack
                // trace pass to the caller unchanged.
                try
                {
                    // Source 77 reads balances per kind. Any other source builds them from the
                    // VacationsBalancesModel list in the else branch.
                    if (vacationBalanceSource == 77)
                    {
                        // Old format: only the four P figures are filled, and the Due, C, Dis and
                        // T projection fields keep their defaults.
                        if (!vacationDueViewNewFormat)
                        {
                            // The fourth argument selects the balance kind, 1 to 4 in the order
                            // Annual, DayOff, Holidays, Other, and every call receives the same
                            // contract-end month.
                            employeeVacations.PAnnual = GetEmployeeVacationDueProfile(employeeCode, requestDate, requestDateHijri, 1, monthOfContractEnd);
                            employeeVacations.PDayOff = GetEmployeeVacationDueProfile(employeeCode, requestDate, requestDateHijri, 2, monthOfContractEnd);
                            employeeVacations.PHolidays = GetEmployeeVacationDueProfile(employeeCode, requestDate, requestDateHijri, 3, monthOfContractEnd);
                            employeeVacations.POther = GetEmployeeVacationDueProfile(employeeCode, requestDate, requestDateHijri, 4, monthOfContractEnd);

                            // GetValueOrDefault treats a null profile result as 0 before flooring
                            // or rounding, so these four fields are never null afterwards.
                            employeeVacations.PAnnual = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.PAnnual.GetValueOrDefault()) : Math.Round(employeeVacations.PAnnual.GetValueOrDefault(), 3);
                            employeeVacations.PDayOff = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.PDayOff.GetValueOrDefault()) : Math.Round(employeeVacations.PDayOff.GetValueOrDefault(), 3);
                            employeeVacations.PHolidays = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.PHolidays.GetValueOrDefault()) : Math.Round(employeeVacations.PHolidays.GetValueOrDefault(), 3);
                            employeeVacations.POther = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.POther.GetValueOrDefault()) : Math.Round(employeeVacations.POther.GetValueOrDefault(), 3);
                        }
                        else
                        {
                            // Year and period come from the request date. Year selects the
                            // VacationDue row, and period later selects the closing-month balance.
                            DateUtilities.GetYearMonthFromDate(false, requestDate, requestDateHijri, out int year, out int period);
                            // SingleOrDefault throws when one employee has two rows for a year.
                            // That exception reaches the caller.
                            var vacationData = DapperDataLayer.Query<VacationDueModel>(GetConectionByConfig(), $"select * from VacationDue where PYear={year} and EmployeeCode={employeeCode}", null)
                                .SingleOrDefault();
                            // With no row for this year, the model returns with only the
                            // configuration flags and BalanceCalcPeriodName filled.
                            if (vacationData == null)
                                return employeeVacations;

                            // Nulls in the row count as 0. Each kind's consumption is taken plus
                            // discounted days, so 3 consumed and 1 discounted give
                            // TotalConsumAnnual 4. These totals feed only the recalculation below;
                            // the C and Dis fields are later read from the row itself.
                            double Open_Balanc = vacationData.Open_Balanc.GetValueOrDefault(),
                                Total_Annual = vacationData.Total_Annual.GetValueOrDefault(),
                                PYB2 = vacationData.PYB2.GetValueOrDefault(),
                                Total_Dayoff = vacationData.Total_Dayoff.GetValueOrDefault(),
                                PYB3 = vacationData.PYB3.GetValueOrDefault(),
                                Total_Holiday = vacationData.Total_Holiday.GetValueOrDefault(),
                                Total_ConsumeAnnual = vacationData.Total_ConsumeAnnual.GetValueOrDefault(),
                                Total_DiscountAnnual = vacationData.Total_DiscountAnnual.GetValueOrDefault(),
                                TotalConsumAnnual = (Total_ConsumeAnnual + Total_DiscountAnnual),
                                Total_ConsumeDayoff = vacationData.Total_ConsumeDayoff.GetValueOrDefault(),
                                Total_DiscountDayoff = vacationData.Total_DiscountDayoff.GetValueOrDefault(),
                                TotalConsumDayoff = Total_ConsumeDayoff + Total_DiscountDayoff,
                                Total_ConsumeHoliday = vacationData.Total_ConsumeHoliday.GetValueOrDefault(),
                                Total_DiscountHoliday = vacationData.Total_DiscountHoliday.GetValueOrDefault(),
                                TotalConsumHoliday = Total_ConsumeHoliday + Total_DiscountHoliday;

                            // When WFReCalcOpenAndAnnualBalanc is set, each kind's consumption is
                            // charged first to its opening balance (Open_Balanc, PYB2, PYB3) and
                            // only the remainder to its yearly total. The fourth kind is never
                            // recalculated.
                            if (reCalcOpenAndAnnualBalanc)
                            {
                                // Positive opening: subtract the consumption, and if that
                                // overdraws it, move the shortfall to Total_Annual and clamp the
                                // opening to 0. For example, opening 5 with consumption 7 gives
                                // -2, so Total_Annual 20 becomes 18 and Open_Balanc becomes 0.
                                // Zero or negative opening: both the debt and the consumption come
                                // off the total, so opening -2 with consumption 3 turns 20 into
                                // 15, and Open_Balanc keeps its value of -2.
                                if (Open_Balanc > 0)
                                {
                                    Open_Balanc -= TotalConsumAnnual;
                                    if (Open_Balanc < 0)
                                    {
                                        Total_Annual += Open_Balanc;
                                        Open_Balanc = 0;
                                    }
                                }
                                else Total_Annual -= Math.Abs(Open_Balanc) + TotalConsumAnnual;

                                // Same rule for the day-off kind: PYB2 absorbs TotalConsumDayoff
                                // first, and any overdraft reduces Total_Dayoff.
                                if (PYB2 > 0)
                                {
                                    PYB2 -= TotalConsumDayoff;
                                    if (PYB2 < 0)
                                    {
                                        Total_Dayoff += PYB2;
                                        PYB2 = 0;
                                    }
                                }
                                else Total_Dayoff -= Math.Abs(PYB2) + TotalConsumDayoff;

                                // Same rule for the holiday kind, using PYB3 and Total_Holiday.
                                if (PYB3 > 0)
                                {
                                    PYB3 -= TotalConsumHoliday;
                                    if (PYB3 < 0)
                                    {
                                        Total_Holiday += PYB3;
                                        PYB3 = 0;
                                    }
                                }
                                else Total_Holiday -= Math.Abs(PYB3) + TotalConsumHoliday;
                            }

                            // The P figures take the opening balances, recalculated when the flag
                            // is set. The Other kind comes straight from PYB4 in the row.
                            employeeVacations.PAnnual = (removeDecimalPointVacation) ? Math.Floor(Open_Balanc) : Math.Round(Open_Balanc, 3);
                            employeeVacations.PDayOff = (removeDecimalPointVacation) ? Math.Floor(PYB2) : Math.Round(PYB2, 3);
                            employeeVacations.PHolidays = (removeDecimalPointVacation) ? Math.Floor(PYB3) : Math.Round(PYB3, 3);
                            employeeVacations.POther = (removeDecimalPointVacation) ? Math.Floor(vacationData.PYB4.GetValueOrDefault()) : Math.Round(vacationData.PYB4.GetValueOrDefault(), 3);

                            // The Due figures likewise use the adjusted totals, except DueOther,
                            // which reads Total_Fourth directly.
                            employeeVacations.DueAnnual = (removeDecimalPointVacation) ? Math.Floor(Total_Annual) : Math.Round(Total_Annual, 3);
                            employeeVacations.DueDayOff = (removeDecimalPointVacation) ? Math.Floor(Total_Dayoff) : Math.Round(Total_Dayoff, 3);
                            employeeVacations.DueHolidays = (removeDecimalPointVacation) ? Math.Floor(Total_Holiday) : Math.Round(Total_Holiday, 3);
                            employeeVacations.DueOther = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_Fourth.GetValueOrDefault()) : Math.Round(vacationData.Total_Fourth.GetValueOrDefault(), 3);

                            // Consumption and discount figures come from the row as stored, so the
                            // recalculation above never changes them.
                            employeeVacations.CAnnual = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_ConsumeAnnual.GetValueOrDefault()) : Math.Round(vacationData.Total_ConsumeAnnual.GetValueOrDefault(), 3);
                            employeeVacations.CDayOff = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_ConsumeDayoff.GetValueOrDefault()) : Math.Round(vacationData.Total_ConsumeDayoff.GetValueOrDefault(), 3);
                            employeeVacations.CHolidays = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_ConsumeHoliday.GetValueOrDefault()) : Math.Round(vacationData.Total_ConsumeHoliday.GetValueOrDefault(), 3);
                            employeeVacations.COther = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_ConsumeFourth.GetValueOrDefault()) : Math.Round(vacationData.Total_ConsumeFourth.GetValueOrDefault(), 3);

                            employeeVacations.DisAnnual = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_DiscountAnnual.GetValueOrDefault()) : Math.Round(vacationData.Total_DiscountAnnual.GetValueOrDefault(), 3);
                            employeeVacations.DisDayOff = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_DiscountDayoff.GetValueOrDefault()) : Math.Round(vacationData.Total_DiscountDayoff.GetValueOrDefault(), 3);
                            employeeVacations.DisHolidays = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_DiscountHoliday.GetValueOrDefault()) : Math.Round(vacationData.Total_DiscountHoliday.GetValueOrDefault(), 3);
                            employeeVacations.DisOther = (removeDecimalPointVacation) ? Math.Floor(vacationData.Total_DiscountFourth.GetValueOrDefault()) : Math.Round(vacationData.Total_DiscountFourth.GetValueOrDefault(), 3);

                            //الرصيد النهائي سنه
                            employeeVacations.TAnnualEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationData.AnnualBalance12.GetValueOrDefault()) : Math.Round(vacationData.AnnualBalance12.GetValueOrDefault(), 3);
                            // The end-of-year figures read the row's Balance12 columns directly.
                            // The closing-month and contract-end figures below instead go through
                            // the per-month helpers, with period and monthOfContractEnd
                            // respectively.
                            employeeVacations.TDayOffEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationData.DayoffBalance12.GetValueOrDefault()) : Math.Round(vacationData.DayoffBalance12.GetValueOrDefault(), 3);
                            employeeVacations.THolidaysEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationData.HolidayBalance12.GetValueOrDefault()) : Math.Round(vacationData.HolidayBalance12.GetValueOrDefault(), 3);
                            employeeVacations.TOtherEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationData.FourthBalance12.GetValueOrDefault()) : Math.Round(vacationData.FourthBalance12.GetValueOrDefault(), 3);
                            //الرصيد النهائي عند الغلق
                            employeeVacations.TAnnualClosingMonth = (removeDecimalPointVacation) ? Math.Floor(GetAnnualBalanceByMonth(period, vacationData)) : Math.Round(GetAnnualBalanceByMonth(period, vacationData), 3);
                            employeeVacations.TDayOffClosingMonth = (removeDecimalPointVacation) ? Math.Floor(GetDayoffBalanceByMonth(period, vacationData)) : Math.Round(GetDayoffBalanceByMonth(period, vacationData), 3);
                            employeeVacations.THolidaysClosingMonth = (removeDecimalPointVacation) ? Math.Floor(GetHolidayBalanceByMonth(period, vacationData)) : Math.Round(GetHolidayBalanceByMonth(period, vacationData), 3);
                            employeeVacations.TOtherClosingMonth = (removeDecimalPointVacation) ? Math.Floor(GetFourthBalanceByMonth(period, vacationData)) : Math.Round(GetFourthBalanceByMonth(period, vacationData), 3);
                            //الرصيد النهائي عند غلق العقد
                            employeeVacations.TAnnualEndContract = (removeDecimalPointVacation) ? Math.Floor(GetAnnualBalanceByMonth(monthOfContractEnd, vacationData)) : Math.Round(GetAnnualBalanceByMonth(monthOfContractEnd, vacationData), 3);
                            // Contract-end figures use the month derived from the contract expiry.
                            // For a contract that does not end in the request's calendar year,
                            // they therefore equal the helper's value for WFMonthOfEndYear.
                            employeeVacations.TDayOffEndContract = (removeDecimalPointVacation) ? Math.Floor(GetDayoffBalanceByMonth(monthOfContractEnd, vacationData)) : Math.Round(GetDayoffBalanceByMonth(monthOfContractEnd, vacationData), 3);
                            employeeVacations.THolidaysEndContract = (removeDecimalPointVacation) ? Math.Floor(GetHolidayBalanceByMonth(monthOfContractEnd, vacationData)) : Math.Round(GetHolidayBalanceByMonth(monthOfContractEnd, vacationData), 3);
                            employeeVacations.TOtherEndContract = (removeDecimalPointVacation) ? Math.Floor(GetFourthBalanceByMonth(monthOfContractEnd, vacationData)) : Math.Round(GetFourthBalanceByMonth(monthOfContractEnd, vacationData), 3);
                        }
                    }
                    else
                    {
                        // Non-77 path: the full list of balance rows is loaded once and shared by
                        // every helper below. The cast cannot fail here, because employeeCode
                        // passed the > 0 check and so has a value.
                        List<VacationsBalancesModel> vacationsBalances = GetEmployeeVacationBalances((int)employeeCode);
                        // The opening-balance row fills only PAnnual, PDayOff and PHolidays.
                        // POther is not set on this path and keeps its default.
                        VacationsBalancesModel doubleVacationsBalance = GetEmployeeVacationBalanceOpenBalance(vacationsBalances, requestDate, requestDateHijri, monthOfEndYear);
                        if (doubleVacationsBalance != null)
                        {
                            employeeVacations.PAnnual = (removeDecimalPointVacation) ? Math.Floor(doubleVacationsBalance.PAnnual.GetValueOrDefault()) : Math.Round(doubleVacationsBalance.PAnnual.GetValueOrDefault(), 3);
                            employeeVacations.PDayOff = (removeDecimalPointVacation) ? Math.Floor(doubleVacationsBalance.PDayOff.GetValueOrDefault()) : Math.Round(doubleVacationsBalance.PDayOff.GetValueOrDefault(), 3);
                            employeeVacations.PHolidays = (removeDecimalPointVacation) ? Math.Floor(doubleVacationsBalance.PHolidays.GetValueOrDefault()) : Math.Round(doubleVacationsBalance.PHolidays.GetValueOrDefault(), 3);

                        }
                        // The Due, C and Dis figures are sums over the rows of the current balance
                        // year, as chosen by GetEmployeeVacationBalanceFromStart.
                        List<VacationsBalancesModel> vacationsBalancesFromBegin = GetEmployeeVacationBalanceFromStart(vacationsBalances, requestDate, requestDateHijri, monthOfEndYear);
                        // This block runs only when an opening-balance row was found. Without that
                        // row, the sums are computed but not stored.
                        if (doubleVacationsBalance != null)
                        {
                            // Sum over double? values skips null entries and gives 0 for an empty
                            // list, so each field ends up a number. For example, DueAnnual values
                            // 2.5, null and 2.5 sum to 5.
                            employeeVacations.DueAnnual = vacationsBalancesFromBegin.Select(x => x.DueAnnual).Sum().GetValueOrDefault();
                            employeeVacations.DueDayOff = vacationsBalancesFromBegin.Select(x => x.DueDayOff).Sum().GetValueOrDefault();
                            employeeVacations.DueHolidays = vacationsBalancesFromBegin.Select(x => x.DueHolidays).Sum().GetValueOrDefault();
                            employeeVacations.DueOther = vacationsBalancesFromBegin.Select(x => x.DueOther).Sum().GetValueOrDefault();

                            employeeVacations.CAnnual = vacationsBalancesFromBegin.Select(x => x.CAnnual).Sum().GetValueOrDefault();
                            employeeVacations.CDayOff = vacationsBalancesFromBegin.Select(x => x.CDayOff).Sum().GetValueOrDefault();
                            employeeVacations.CHolidays = vacationsBalancesFromBegin.Select(x => x.CHolidays).Sum().GetValueOrDefault();
                            employeeVacations.COther = vacationsBalancesFromBegin.Select(x => x.COther).Sum().GetValueOrDefault();

                            employeeVacations.DisAnnual = vacationsBalancesFromBegin.Select(x => x.DisAnnual).Sum().GetValueOrDefault();
                            employeeVacations.DisDayOff = vacationsBalancesFromBegin.Select(x => x.DisDayOff).Sum().GetValueOrDefault();
                            employeeVacations.DisHolidays = vacationsBalancesFromBegin.Select(x => x.DisHolidays).Sum().GetValueOrDefault();
                            employeeVacations.DisOther = vacationsBalancesFromBegin.Select(x => x.DisOther).Sum().GetValueOrDefault();

                            // Rounding is applied once to the summed value, not to each row.
                            // Floored figures can therefore differ from adding floored monthly
                            // values: 2.5 plus 2.5 floors to 5, not 4.
                            employeeVacations.DueAnnual = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DueAnnual.GetValueOrDefault()) : Math.Round(employeeVacations.DueAnnual.GetValueOrDefault(), 3);
                            employeeVacations.DueDayOff = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DueDayOff.GetValueOrDefault()) : Math.Round(employeeVacations.DueDayOff.GetValueOrDefault(), 3);
                            employeeVacations.DueHolidays = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DueHolidays.GetValueOrDefault()) : Math.Round(employeeVacations.DueHolidays.GetValueOrDefault(), 3);
                            employeeVacations.DueOther = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DueOther.GetValueOrDefault()) : Math.Round(employeeVacations.DueOther.GetValueOrDefault(), 3);

                            employeeVacations.CAnnual = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.CAnnual.GetValueOrDefault()) : Math.Round(employeeVacations.CAnnual.GetValueOrDefault(), 3);
                            employeeVacations.CDayOff = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.CDayOff.GetValueOrDefault()) : Math.Round(employeeVacations.CDayOff.GetValueOrDefault(), 3);
                            employeeVacations.CHolidays = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.CHolidays.GetValueOrDefault()) : Math.Round(employeeVacations.CHolidays.GetValueOrDefault(), 3);
                            employeeVacations.COther = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.COther.GetValueOrDefault()) : Math.Round(employeeVacations.COther.GetValueOrDefault(), 3);

                            employeeVacations.DisAnnual = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DisAnnual.GetValueOrDefault()) : Math.Round(employeeVacations.DisAnnual.GetValueOrDefault(), 3);
                            employeeVacations.DisDayOff = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DisDayOff.GetValueOrDefault()) : Math.Round(employeeVacations.DisDayOff.GetValueOrDefault(), 3);
                            employeeVacations.DisHolidays = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DisHolidays.GetValueOrDefault()) : Math.Round(employeeVacations.DisHolidays.GetValueOrDefault(), 3);
                            employeeVacations.DisOther = (removeDecimalPointVacation) ? Math.Floor(employeeVacations.DisOther.GetValueOrDefault()) : Math.Round(employeeVacations.DisOther.GetValueOrDefault(), 3);

                        }
                        // The profile helper is called three times with the same inputs except the
                        // mode argument after monthOfContractEnd. As the assignments show, mode 1
                        // fills the closing-month figures, 2 the year-end figures and 3 the
                        // contract-end figures. Each block is skipped when the helper returns
                        // null, leaving those fields at their defaults.
                        VacationsBalancesModel vacationsBalanceProfileMonthOfClosing = GetEmployeeVacationBalanceProfile(vacationsBalances, requestDate, requestDateHijri, monthOfContractEnd, 1, monthOfEndYear);
                        if (vacationsBalanceProfileMonthOfClosing != null)
                        {

                            employeeVacations.TAnnualClosingMonth = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfClosing.TAnnual.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfClosing.TAnnual.GetValueOrDefault(), 3);
                            employeeVacations.TDayOffClosingMonth = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfClosing.TDayOff.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfClosing.TDayOff.GetValueOrDefault(), 3);
                            employeeVacations.THolidaysClosingMonth = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfClosing.THolidays.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfClosing.THolidays.GetValueOrDefault(), 3);
                            // The Other figure reads the mode-specific TOtherClosingMonth property
                            // of the returned row. The other three kinds read the shared TAnnual,
                            // TDayOff and THolidays properties.
                            employeeVacations.TOtherClosingMonth = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfClosing.TOtherClosingMonth.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfClosing.TOtherClosingMonth.GetValueOrDefault(), 3);

                        }

                        VacationsBalancesModel vacationsBalanceProfileMonthYear = GetEmployeeVacationBalanceProfile(vacationsBalances, requestDate, requestDateHijri, monthOfContractEnd, 2, monthOfEndYear);
                        if (vacationsBalanceProfileMonthYear != null)
                        {

                            employeeVacations.TAnnualEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthYear.TAnnual.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthYear.TAnnual.GetValueOrDefault(), 3);
                            employeeVacations.TDayOffEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthYear.TDayOff.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthYear.TDayOff.GetValueOrDefault(), 3);
                            employeeVacations.THolidaysEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthYear.THolidays.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthYear.THolidays.GetValueOrDefault(), 3);
                            // Here the Other figure reads TOtherEndYear from the mode 2 row.
                            employeeVacations.TOtherEndYear = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthYear.TOtherEndYear.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthYear.TOtherEndYear.GetValueOrDefault(), 3);

                        }

                        VacationsBalancesModel vacationsBalanceProfileMonthOfExpireContract = GetEmployeeVacationBalanceProfile(vacationsBalances, requestDate, requestDateHijri, monthOfContractEnd, 3, monthOfEndYear);
                        if (vacationsBalanceProfileMonthOfExpireContract != null)
                        {

                            employeeVacations.TAnnualEndContract = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfExpireContract.TAnnual.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfExpireContract.TAnnual.GetValueOrDefault(), 3);
                            employeeVacations.TDayOffEndContract = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfExpireContract.TDayOff.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfExpireContract.TDayOff.GetValueOrDefault(), 3);
                            employeeVacations.THolidaysEndContract = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfExpireContract.THolidays.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfExpireContract.THolidays.GetValueOrDefault(), 3);
                            // Here the Other figure reads TOtherEndContract from the mode 3 row.
                            employeeVacations.TOtherEndContract = (removeDecimalPointVacation) ? Math.Floor(vacationsBalanceProfileMonthOfExpireContract.TOtherEndContract.GetValueOrDefault()) : Math.Round(vacationsBalanceProfileMonthOfExpireContract.TOtherEndContract.GetValueOrDefault(), 3);

                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            // Reached on every call that does not throw, including an invalid employeeCode, in
            // which case the model holds only its defaults.
            return employeeVacations;
        }
        /// <summary>
        /// Returns the rows of the balance year that contains the request date. That year runs from
        /// the month after monthOfEndYear through monthOfEndYear. Rows are matched on PYear and
        /// Period only, and the input list is filtered into a new list, not changed.
        /// </summary>
        public List<VacationsBalancesModel> GetEmployeeVacationBalanceFromStart(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int monthOfEndYear)
        {
            // Passes false as GetVacationDetails does, so year and period match the values used
            // there for the same date pair.
            DateUtilities.GetYearMonthFromDate(false, requestDate, requestDateHijri, out int year, out int period);
            // A monthOfEndYear of 12 gives a begin month of 13, which wraps to 1, so a December
            // year end means a calendar balance year. A value of 0 also yields 1.
            int monthOfBeginYear = monthOfEndYear + 1;
            monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;
            // January start: the balance year equals the calendar year, so all rows of the current
            // year are returned.
            if (monthOfBeginYear == 1)
            {
                return vacationsBalances.Where(p => p.PYear == year).ToList();
            }
            else if (monthOfBeginYear > period)
            {
                // Begin month after the current period: the balance year started in the previous
                // calendar year. For example, monthOfEndYear 6 gives begin month 7, and a request
                // in period 3 of year Y keeps periods 7 to 12 of Y-1 and 1 to 6 of Y. Because &&
                // binds tighter than ||, each pair of conditions forms one part of the year.
                int Pyear = year - 1;
                return vacationsBalances.Where(p => p.Period >= monthOfBeginYear && p.PYear == Pyear || p.Period < monthOfBeginYear && p.PYear == year).ToList();
            }
            else
            {
                // Begin month at or before the current period: the balance year started this
                // calendar year and ends in the next. For example, begin month 7 and period 9 in
                // year Y keep periods 7 to 12 of Y and 1 to 6 of Y+1, so months later in the same
                // balance year are included.
                int Pyear = year + 1;
                return vacationsBalances.Where(p => p.Period >= monthOfBeginYear && p.PYear == year || p.Period < monthOfBeginYear && p.PYear == Pyear).ToList();
            }

        }
        #endregion
    }
}
