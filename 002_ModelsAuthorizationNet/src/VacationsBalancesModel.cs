/*
 * Holds one stored vacation balance row for an EmployeeCode, a PYear and a Period. Using System
 * supplies Nullable<T>. Most amounts are nullable doubles grouped by prefix, and each group covers
 * annual, day-off, holidays and other. Five of the prefixes also carry a sick value. The row also
 * holds thirty-one numbered values, a Closed value and a timestamp. It ends with closing-month,
 * end-year and end-contract totals, a period name and display flags.
 */
using System;

namespace Models.Authorization_Net
{
    public partial class VacationsBalancesModel
    {
        public int SerialAuto { get; set; }
        /// <summary>
        /// PYear is a short, so its range is -32768 to 32767, which fits four-digit years.
        /// </summary>
        public short PYear { get; set; }
        /// <summary>
        /// Period is a byte, so values above 255 can't be stored.
        /// </summary>
        public byte Period { get; set; }
        public int EmployeeCode { get; set; }
        public Nullable<double> PAnnual { get; set; }
        public Nullable<double> PDayOff { get; set; }
        public Nullable<double> PHolidays { get; set; }
        public Nullable<double> POther { get; set; }
        public Nullable<double> DueAnnual { get; set; }
        public Nullable<double> DueDayOff { get; set; }
        public Nullable<double> DueHolidays { get; set; }
        public Nullable<double> DueOther { get; set; }
        /// <summary>
        /// The B group is the only amount group without a sick counterpart further down.
        /// </summary>
        public Nullable<double> BAnnual { get; set; }
        public Nullable<double> BDayOff { get; set; }
        public Nullable<double> BHolidays { get; set; }
        public Nullable<double> BOther { get; set; }
        public Nullable<double> CAnnual { get; set; }
        public Nullable<double> CDayOff { get; set; }
        public Nullable<double> CHolidays { get; set; }
        public Nullable<double> COther { get; set; }
        public Nullable<double> DisAnnual { get; set; }
        public Nullable<double> DisDayOff { get; set; }
        public Nullable<double> DisHolidays { get; set; }
        public Nullable<double> DisOther { get; set; }
        /// <summary>
        /// Here the T group has no suffix, while EmployeeVacationBalanceModel carries only the
        /// suffixed T totals.
        /// </summary>
        public Nullable<double> TAnnual { get; set; }
        public Nullable<double> TDayOff { get; set; }
        public Nullable<double> THolidays { get; set; }
        public Nullable<double> TOther { get; set; }
        /// <summary>
        /// C1 through C31 form an unbroken run of thirty-one nullable doubles, one property for
        /// each position from 1 to 31.
        /// </summary>
        public Nullable<double> C1 { get; set; }
        public Nullable<double> C2 { get; set; }
        public Nullable<double> C3 { get; set; }
        public Nullable<double> C4 { get; set; }
        public Nullable<double> C5 { get; set; }
        public Nullable<double> C6 { get; set; }
        public Nullable<double> C7 { get; set; }
        public Nullable<double> C8 { get; set; }
        public Nullable<double> C9 { get; set; }
        public Nullable<double> C10 { get; set; }
        public Nullable<double> C11 { get; set; }
        public Nullable<double> C12 { get; set; }
        public Nullable<double> C13 { get; set; }
        public Nullable<double> C14 { get; set; }
        public Nullable<double> C15 { get; set; }
        public Nullable<double> C16 { get; set; }
        public Nullable<double> C17 { get; set; }
        public Nullable<double> C18 { get; set; }
        public Nullable<double> C19 { get; set; }
        public Nullable<double> C20 { get; set; }
        public Nullable<double> C21 { get; set; }
        public Nullable<double> C22 { get; set; }
        public Nullable<double> C23 { get; set; }
        public Nullable<double> C24 { get; set; }
        public Nullable<double> C25 { get; set; }
        public Nullable<double> C26 { get; set; }
        public Nullable<double> C27 { get; set; }
        public Nullable<double> C28 { get; set; }
        public Nullable<double> C29 { get; set; }
        public Nullable<double> C30 { get; set; }
        public Nullable<double> C31 { get; set; }
        /// <summary>
        /// Closed is a nullable int rather than a bool, so callers must handle null as well as any
        /// integer value.
        /// </summary>
        public Nullable<int> Closed { get; set; }
        /// <summary>
        /// This is the only date-valued property, and it can be null.
        /// </summary>
        public Nullable<System.DateTime> MDT { get; set; }

        /// <summary>
        /// The sick values pair with the P, Due, C, Dis and T prefixes above.
        /// EmployeeVacationBalanceModel has no matching properties for them.
        /// </summary>
        public Nullable<double> PSick { get; set; }
        public Nullable<double> DueSick { get; set; }
        public Nullable<double> CSick { get; set; }
        public Nullable<double> DisSick { get; set; }
        public Nullable<double> TSick { get; set; }

        /// <summary>
        /// These three groups of totals match EmployeeVacationBalanceModel one for one in name and
        /// type.
        /// </summary>
        public Nullable<double> TAnnualClosingMonth { get; set; }
        public Nullable<double> TDayOffClosingMonth { get; set; }
        public Nullable<double> THolidaysClosingMonth { get; set; }
        public Nullable<double> TOtherClosingMonth { get; set; }

        public Nullable<double> TAnnualEndYear { get; set; }
        public Nullable<double> TDayOffEndYear { get; set; }
        public Nullable<double> THolidaysEndYear { get; set; }
        public Nullable<double> TOtherEndYear { get; set; }

        public Nullable<double> TAnnualEndContract { get; set; }
        public Nullable<double> TDayOffEndContract { get; set; }
        public Nullable<double> THolidaysEndContract { get; set; }
        public Nullable<double> TOtherEndContract { get; set; }

        /// <summary>
        /// The period name and these flags also appear on EmployeeVacationBalanceModel, which adds
        /// HideSettlementBalance and ReCalcOpenAndAnnualBalanc on top of them.
        /// </summary>
        public string BalanceCalcPeriodName { get; set; }
        public bool ShowAnnualBalance { get; set; }
        public bool IsVacationBalance { get; set; }
        public bool ShowDayoffBalance { get; set; }
        public bool ShowHolidayBalance { get; set; }
        public bool ShowOtherBalance { get; set; }

    }
}
