/*
 * Holds one employee's vacation balance figures for display. The figures are split into annual,
 * day-off, holidays and other amounts, and that set of four repeats in every group of values. A
 * set of boolean flags goes with the figures. Each amount is a nullable double, so a missing
 * figure stays null instead of becoming zero. Except for HideSettlementBalance and
 * ReCalcOpenAndAnnualBalanc, every property matches one on VacationsBalancesModel in name and
 * value type.
 */
namespace Models.Authorization_Net
{
    public class EmployeeVacationBalanceModel
    {
        public bool IsVacationBalance { get; set; }
        public bool ShowAnnualBalance { get; set; }
        public bool ShowDayoffBalance { get; set; }
        public bool ShowHolidayBalance { get; set; }
        public bool ShowOtherBalance { get; set; }
        public bool HideSettlementBalance { get; set; }
        public bool ReCalcOpenAndAnnualBalanc { get; set; }

        public string BalanceCalcPeriodName { get; set; }
        public double? PAnnual { get; set; }
        public double? PDayOff { get; set; }
        public double? PHolidays { get; set; }
        public double? POther { get; set; }
        public double? DueAnnual { get; set; }
        public double? DueDayOff { get; set; }
        public double? DueHolidays { get; set; }
        public double? DueOther { get; set; }
        public double? CAnnual { get; set; }
        public double? CDayOff { get; set; }
        public double? CHolidays { get; set; }
        public double? COther { get; set; }
        public double? DisAnnual { get; set; }
        public double? DisDayOff { get; set; }
        public double? DisHolidays { get; set; }
        public double? DisOther { get; set; }

        /// <summary>
        /// The ClosingMonth, EndYear and EndContract groups each repeat the same four categories,
        /// so adding a category means adding a property to all three groups.
        /// </summary>
        public double? TAnnualClosingMonth { get; set; }
        public double? TDayOffClosingMonth { get; set; }
        public double? THolidaysClosingMonth { get; set; }
        public double? TOtherClosingMonth { get; set; }

        public double? TAnnualEndYear { get; set; }
        public double? TDayOffEndYear { get; set; }
        public double? THolidaysEndYear { get; set; }
        public double? TOtherEndYear { get; set; }

        public double? TAnnualEndContract { get; set; }
        public double? TDayOffEndContract { get; set; }
        public double? THolidaysEndContract { get; set; }
        public double? TOtherEndContract { get; set; }
    }
}
