/*
 * Reads employee vacation, leave, health-card, insurance, attendance and lookup data from SQL
 * Server through Dapper, and picks monthly balance figures out of the rows it gets back. The
 * balance methods turn a request date into a year and month with
 * DateUtilities.GetYearMonthFromDate. They then work out which month starts the leave year, as the
 * month after the configured end month, and choose a period row or a monthly column from that.
 * Settings come from ConfigParameter rows queried through _connectionString. Other queries open a
 * connection from GetConectionByConfig() or _connectionString. Name columns follow the langId
 * field, where 1 picks the Arabic name.
 */
using BLL.Helper;
using Dapper;
using Models.Authorization_Net;
using DALTATO.Dapper;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        /// <summary>
        /// Picks the balance row for the first month of the leave year that holds the request date.
        /// If the start month comes after the request month, the leave year began in the previous
        /// calendar year. Example: monthOfEndYear 6 and a request in March 2024 give start month 7,
        /// which is greater than 3, so the year becomes 2023 and the row wanted is Period 7, PYear
        /// 2023. SingleOrDefault gives null when no row matches and throws when two rows share that
        /// period and year.
        /// </summary>
        public VacationsBalancesModel GetEmployeeVacationBalanceOpenBalance(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int monthOfEndYear)
        {
            DateUtilities.GetYearMonthFromDate(false, requestDate, requestDateHijri, out int year, out int month);
            // An end month of 12 wraps to 13 and then to 1, as in the other balance methods.
            int monthOfBeginYear = monthOfEndYear + 1;
            monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;

            // Equal months keep the current year, so a request in the start month itself opens a
            // new leave year.
            if (monthOfBeginYear > month)
            {
                year -= 1;
            }

            return vacationsBalances.SingleOrDefault(p => p.Period == monthOfBeginYear && p.PYear == year);
        }

        /// <summary>
        /// Loads every balance row of one employee. The pickers in this class filter lists of these
        /// rows. Exceptions are rethrown unchanged.
        /// </summary>
        public List<VacationsBalancesModel> GetEmployeeVacationBalances(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine($" SELECT * From VacationsBalances");
                    sb.AppendLine("WHERE EmployeeCode=@EmployeeCode");
                    var result = db.Query<VacationsBalancesModel>(sb.ToString(), new { EmployeeCode = employeeCode }).ToList();
                    db.Close();
                    return result;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Lists an employee's leave transactions, newest first, with the type name in the langId
        /// language. A null year means no date filter. When the WorkBySeason setting reads true and
        /// a year is given, a season window replaces the calendar-year filter. A null or empty
        /// vacationCode list keeps every type.
        /// </summary>
        public List<MovementVacationModel> GetMovementVacations(int? employeeCode, int? year, List<int> vacationCode)
        {

            // Convert.ToBoolean turns a missing value (null) into false, and throws
            // FormatException for any text other than true or false.
            var isWorkBySeason = Convert.ToBoolean(_connectionString.Query<string>("select ConfigValue from ConfigParameter where ConfigKey='WorkBySeason'").FirstOrDefault());
            // Both dates start at now, so Dapper always has values for @beginDate and @endDate
            // even when the SQL text does not use them.
            DateTime beginDate = DateTime.Now;
            DateTime endDate = DateTime.Now;
            using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
            {

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select LeaveTransaction.Serial,EmployeeCode,VacationType.VacationCode,FromDate,ToDate,");
                sb.AppendLine("FromDateHijri,ToDateHijri,Comment,DaysCount,MYColor,");
                sb.AppendLine("case when @langCode = 1 then VacationType.Arabic_Name " + " else VacationType.Name " + " end as VacationTypeName");
                sb.AppendLine("FROM LeaveTransaction ");
                sb.AppendLine("left join  VacationType on VacationType.VacationCode = LeaveTransaction.VacationCode");
                sb.AppendLine("where EmployeeCode=@EmployeeCode");
                if (isWorkBySeason && year.HasValue)
                {
                    var year_closing = Convert.ToInt32(_connectionString.Query<string>("select ConfigValue from ConfigParameter where ConfigKey='WFMonthOfEndYear'").FirstOrDefault());
                    var dayClosing = Convert.ToInt32(_connectionString.Query<string>("select ConfigValue from ConfigParameter where ConfigKey='WFStartPeriodTransaction'").FirstOrDefault());
                    // The season runs from day dayClosing of month year_closing in the given year
                    // up to the same day a year later, end excluded. Example: year 2023, month 6
                    // and day 25 take FromDate from 25 June 2023 up to, but not including, 25 June
                    // 2024. A missing setting converts to 0, and the DateTime constructor throws
                    // on a month of 0 or a day the month lacks.
                    beginDate = new DateTime(year.Value, year_closing, dayClosing);
                    endDate = new DateTime(year.Value + 1, year_closing, dayClosing);
                    sb.AppendLine(@" and FromDate >=@beginDate and FromDate <@endDate");
                }
                else
                {
                    if (year.HasValue)
                    {
                        // Only FromDate is tested, so a leave that starts in December and ends in
                        // January counts for the December year.
                        sb.AppendLine(@" and  YEAR(FromDate)=@year");
                    }
                }
                if (vacationCode != null && vacationCode.Count > 0)
                {
                    // The codes are joined into one comma list, for example [1, 3] becomes '1,3',
                    // and the database function dbo.f_split splits it back into rows for the IN
                    // filter.
                    var values = string.Join(",", vacationCode);
                    sb.AppendLine($" and VacationType.VacationCode IN (SELECT val FROM dbo.f_split('{values}', ','))");
                }
                sb.AppendLine("order by FromDate desc ");

                var MovementVacation = db.Query<MovementVacationModel>(sb.ToString(),
                  new { EmployeeCode = employeeCode, langCode = this.langId, year = year, vacationCode = vacationCode, endDate = endDate, beginDate = beginDate }).ToList();
                return MovementVacation;
            }
        }
        /// <summary>
        /// Returns null when the employee has no card; a failed query reaches the caller.
        /// </summary>
        public HealthCardModel GetEmployeeHealthCard(int? EmployeeCode)
        {
            // This instance is always replaced by the query result, so an employee with no card
            // gets null rather than an empty model.
            HealthCardModel healthCardModel = new HealthCardModel();

            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("SELECT EmployeeCode,CardNumber,IssueDate,ExpireDate,IssuePlace");
                    sb.AppendLine("From HealthCard");
                    sb.AppendLine($@"WHERE EmployeeCode={EmployeeCode}");

                    healthCardModel = db.Query<HealthCardModel>(sb.ToString()).FirstOrDefault();
                }

                return healthCardModel;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Like the health card lookup, this gives null for no record; a failed query reaches the caller.
        /// The inner join drops records whose insurance type code has no type row.
        /// </summary>
        public ComprehensiveHealthInsuranceModel GetComprehensiveHealthInsuranceData(int? EmployeeCode)
        {
            ComprehensiveHealthInsuranceModel healthCardModel = new ComprehensiveHealthInsuranceModel();

            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("select HealthInsurance.EmployeeCode ,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceTypeCode,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceSalary,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceCompanyShare,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceEmployeeShare,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceWifeShare,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceDependentsShare,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceIssueDate,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceIDNumber,");
                    sb.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceIssuePlace,");
                    sb.AppendLine("InsuranceType.Name as InsuranceTypeName,");
                    sb.AppendLine("InsuranceType.Arabic_Name as InsuranceTypeArabic_Name");
                    sb.AppendLine($" from EmployeeComprehensiveHealthInsurance HealthInsurance ");
                    sb.AppendLine($@"join ComprehensiveHealthInsuranceTypes  InsuranceType on  InsuranceType.ComprehensiveHealthInsuranceTypeCode=HealthInsurance.ComprehensiveHealthInsuranceTypeCode");
                    sb.AppendLine($@"WHERE EmployeeCode={EmployeeCode}");

                    // When an employee has several insurance records, FirstOrDefault keeps only
                    // the first one the database returns, and the query sets no order.
                    healthCardModel = db.Query<ComprehensiveHealthInsuranceModel>(sb.ToString()).FirstOrDefault();
                }

                return healthCardModel;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns one month's due figure of one vacation kind from the employee's VacationDue row
        /// for the request year. The BalanceCalcPeriod setting picks the month: 54 takes the
        /// current month, 104 the month after the last closed period, 55 the WFMonthOfEndYear
        /// setting, and 62 the contract end month. Any other value keeps month 1. vacationType 1 to
        /// 4 picks the annual, day-off, holiday or fourth columns, and any other type gives 0.
        /// </summary>
        public double GetEmployeeVacationDueProfile(int? employeeCode, DateTime requestDate, string requestDateHijri, int vacationType, int? endContractMonth)
        {
            DateUtilities.GetYearMonthFromDate(false, requestDate, requestDateHijri, out int year, out int month);
            int monthType = Convert.ToInt32(_connectionString.Query<string>("select ConfigValue from ConfigParameter where ConfigKey='BalanceCalcPeriod'").FirstOrDefault());
            int monthOfBalance = 1;
            switch (monthType)
            {
                case 54:
                    // This month comes from the server clock, not from the request date.
                    monthOfBalance = DateTime.Now.Month;
                    break;
                case 104:
                    monthOfBalance = GetClosingMonth(year); break;
                case 55:
                    monthOfBalance = Convert.ToInt32(_connectionString.Query<string>("select ConfigValue from ConfigParameter where ConfigKey='WFMonthOfEndYear'").FirstOrDefault());
                    break;
                case 62:
                    // A null endContractMonth gives 0, and the column pickers below turn 0 into a
                    // zero balance.
                    monthOfBalance = endContractMonth.GetValueOrDefault();
                    break;
                default: break;
            }

            string conn = GetConectionByConfig();
            double vacatoinBalance = 0;
            // With no row for the year the method returns 0 below. Two rows for the same year and
            // employee make SingleOrDefault throw.
            var vacationDue = conn.Query<VacationDueModel>($"select * from VacationDue where PYear={year} and EmployeeCode={employeeCode}").SingleOrDefault();
            if (vacationDue == null)
                return 0;

            switch (vacationType)
            {
                case 1:
                    vacatoinBalance = GetAnnualBalanceByMonth(monthOfBalance, vacationDue);
                    break;
                case 2:
                    vacatoinBalance = GetDayoffBalanceByMonth(monthOfBalance, vacationDue);
                    break;
                case 3:
                    vacatoinBalance = GetHolidayBalanceByMonth(monthOfBalance, vacationDue);
                    break;
                case 4:
                    vacatoinBalance = GetFourthBalanceByMonth(monthOfBalance, vacationDue);
                    break;
            }
            return vacatoinBalance;
        }
        /// <summary>
        /// Returns the month after the highest closed period of the year, capped at 12. When the
        /// year has no Closing rows, DefaultIfEmpty supplies 0, which gives month 1. Example:
        /// periods 1 to 5 closed gives 6, and period 12 closed gives 12.
        /// </summary>
        public int GetClosingMonth(int year)
        {
            byte closingMonth = GetConectionByConfig().Query<byte>($"select period  from Closing where PYear={year} ").DefaultIfEmpty((byte)0).Max();
            if (closingMonth == 12)
                return closingMonth;
            else
                return closingMonth + 1;
        }
        /// <summary>
        /// Maps months 1 to 12 onto the matching FourthBalance column. A null column, or a month
        /// outside 1 to 12 such as 0, gives 0.
        /// </summary>
        private double GetFourthBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1: return vacationDue.FourthBalance01 ?? 0;
                case 2: return vacationDue.FourthBalance02 ?? 0;
                case 3: return vacationDue.FourthBalance03 ?? 0;
                case 4: return vacationDue.FourthBalance04 ?? 0;
                case 5: return vacationDue.FourthBalance05 ?? 0;
                case 6: return vacationDue.FourthBalance06 ?? 0;
                case 7: return vacationDue.FourthBalance07 ?? 0;
                case 8: return vacationDue.FourthBalance08 ?? 0;
                case 9: return vacationDue.FourthBalance09 ?? 0;
                case 10: return vacationDue.FourthBalance10 ?? 0;
                case 11: return vacationDue.FourthBalance11 ?? 0;
                case 12: return vacationDue.FourthBalance12 ?? 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Same month-to-column mapping over the annual columns, with 0 for null or out-of-range
        /// months.
        /// </summary>
        private double GetAnnualBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1: return vacationDue.AnnualBalance01 ?? 0;
                case 2: return vacationDue.AnnualBalance02 ?? 0;
                case 3: return vacationDue.AnnualBalance03 ?? 0;
                case 4: return vacationDue.AnnualBalance04 ?? 0;
                case 5: return vacationDue.AnnualBalance05 ?? 0;
                case 6: return vacationDue.AnnualBalance06 ?? 0;
                case 7: return vacationDue.AnnualBalance07 ?? 0;
                case 8: return vacationDue.AnnualBalance08 ?? 0;
                case 9: return vacationDue.AnnualBalance09 ?? 0;
                case 10: return vacationDue.AnnualBalance10 ?? 0;
                case 11: return vacationDue.AnnualBalance11 ?? 0;
                case 12: return vacationDue.AnnualBalance12 ?? 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Same mapping over the day-off columns.
        /// </summary>
        private double GetDayoffBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1: return vacationDue.DayoffBalance01 ?? 0;
                case 2: return vacationDue.DayoffBalance02 ?? 0;
                case 3: return vacationDue.DayoffBalance03 ?? 0;
                case 4: return vacationDue.DayoffBalance04 ?? 0;
                case 5: return vacationDue.DayoffBalance05 ?? 0;
                case 6: return vacationDue.DayoffBalance06 ?? 0;
                case 7: return vacationDue.DayoffBalance07 ?? 0;
                case 8: return vacationDue.DayoffBalance08 ?? 0;
                case 9: return vacationDue.DayoffBalance09 ?? 0;
                case 10: return vacationDue.DayoffBalance10 ?? 0;
                case 11: return vacationDue.DayoffBalance11 ?? 0;
                case 12: return vacationDue.DayoffBalance12 ?? 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Same mapping over the holiday columns.
        /// </summary>
        private double GetHolidayBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1: return vacationDue.HolidayBalance01 ?? 0;
                case 2: return vacationDue.HolidayBalance02 ?? 0;
                case 3: return vacationDue.HolidayBalance03 ?? 0;
                case 4: return vacationDue.HolidayBalance04 ?? 0;
                case 5: return vacationDue.HolidayBalance05 ?? 0;
                case 6: return vacationDue.HolidayBalance06 ?? 0;
                case 7: return vacationDue.HolidayBalance07 ?? 0;
                case 8: return vacationDue.HolidayBalance08 ?? 0;
                case 9: return vacationDue.HolidayBalance09 ?? 0;
                case 10: return vacationDue.HolidayBalance10 ?? 0;
                case 11: return vacationDue.HolidayBalance11 ?? 0;
                case 12: return vacationDue.HolidayBalance12 ?? 0;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Chooses the balance row for a month picked by monthType: 1 takes the current month, 2
        /// takes monthOfEndYear and 3 takes the contract end month. Any other value keeps month 1.
        /// Only the year of the request date is used here; its month is ignored. These monthType
        /// codes are not the BalanceCalcPeriod values used in GetEmployeeVacationDueProfile.
        /// </summary>
        public VacationsBalancesModel GetEmployeeVacationBalanceProfile(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int? endContractMonth, int monthType
            , int monthOfEndYear)
        {
            DateUtilities.GetYearMonthFromDate(false, requestDate, requestDateHijri, out int year, out int month);
            int monthOfBalance = 1;
            switch (monthType)
            {
                case 1:
                    monthOfBalance = DateTime.Now.Month;
                    break;
                case 2:
                    monthOfBalance = monthOfEndYear;
                    break;
                case 3:
                    // A null contract month gives 0, which GetEmpVacationsBalance answers with
                    // period 1 of the request year.
                    monthOfBalance = endContractMonth.GetValueOrDefault();
                    break;

            }

            return GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, monthOfBalance);

        }

        /// <summary>
        /// Finds the row for currentMonth after deciding which calendar year that month falls in.
        /// The leave year starts in the month after monthOfEndYear. It returns null when no row
        /// matches.
        /// </summary>
        private VacationsBalancesModel GetEmpVacationsBalance(List<VacationsBalancesModel> vacationsBalances, int monthOfEndYear, int year, int currentMonth)
        {
            if (currentMonth == 0)
                return vacationsBalances.Where(p => p.PYear == year && p.Period == 1).FirstOrDefault();

            int monthOfBeginYear = monthOfEndYear + 1;
            monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;
            // A leave year that starts in January matches the calendar year, so the month is
            // looked up in the given year.
            if (monthOfBeginYear == 1)
            {
                return vacationsBalances.Where(p => p.PYear == year && p.Period == currentMonth).FirstOrDefault();
            }
            // currentMonth comes before the start month, so it lies in the second calendar year of
            // a leave year. Today's month decides which leave year that is.
            if (monthOfBeginYear > currentMonth)
            {
                // Today is already past the start month, so the leave year began in year and
                // currentMonth belongs to year + 1. Example: start month 7, currentMonth 3, today
                // in September and year 2024 give the row Period 3, PYear 2025.
                if (DateTime.Now.Month >= monthOfBeginYear)
                {
                    int Pyear = year + 1;
                    vacationsBalances = vacationsBalances
                   .Where(p => (p.Period >= monthOfBeginYear && p.PYear == year) || (p.Period <= currentMonth && p.PYear == Pyear)).ToList();
                    return vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == Pyear).FirstOrDefault();
                }
                else
                {
                    // Today is before the start month, so the leave year began in year − 1 and
                    // currentMonth is in year. Example: start month 7, currentMonth 3, today in
                    // April and year 2024 give Period 3, PYear 2024.
                    int Pyear = year - 1;
                    vacationsBalances = vacationsBalances
                   .Where(p => (p.Period >= monthOfBeginYear && p.PYear == Pyear) || (p.Period <= currentMonth && p.PYear == year)).ToList();
                    return vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == year).FirstOrDefault();
                }
            }
            else
            {
                // currentMonth is at or after the start month, so it is looked up in year.
                // Example: start month 7, currentMonth 9 and year 2024 give Period 9, PYear 2024.
                int Pyear = year - 1;
                vacationsBalances = vacationsBalances
               .Where(p => (p.Period <= currentMonth && p.PYear == year) || (p.Period >= monthOfBeginYear && p.PYear == Pyear)).ToList();
                return vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == year).FirstOrDefault();
            }
        }
        /// <summary>
        /// Lists the vacation types flagged DisplayInMovementVacations. Any failure, including a
        /// failed connection, returns an empty list instead of throwing, so callers cannot tell an
        /// error from having no types.
        /// </summary>
        public List<VacationTypeModel> GetVacationTypes()
        {
            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("SELECT  VacationCode,Name,Arabic_Name from VacationType Where  DisplayInMovementVacations=1");

                    var result = db.Query<VacationTypeModel>(sb.ToString()).ToList();

                    return result;
                }
            }
            catch (Exception)
            {
                return new List<VacationTypeModel>();
            }
        }
        /// <summary>
        /// Same filter as GetVacationTypes, but it returns only the codes and opens its connection
        /// from _connectionString. Errors also give an empty list.
        /// </summary>
        public List<int> GetVacationTypesCodesinMovementVacations()
        {
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("SELECT  VacationCode from VacationType ");
                    sb.AppendLine("Where  DisplayInMovementVacations=1 ");
                    var result = db.Query<int>(sb.ToString()).ToList();

                    return result;
                }
            }
            catch (Exception)
            {
                return new List<int>();
            }
        }
        /// <summary>
        /// Lists the employees of one division as lookups. The name is the Arabic or English name
        /// followed directly by the code, with no separator. The task filter applies only when both
        /// dates are given, and then keeps employees with a Tasks row dated in the range, both ends
        /// included. A given employeeCode narrows the list to that one employee. Errors give an
        /// empty list.
        /// </summary>
        public List<LookupModel> GetEmployeeByDivision(DateTime? dtTaskFromDate, DateTime? dtTaskToDate, string divisionCode, int? employeeCode)
        {
            List<LookupModel> result = new List<LookupModel>();
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("select  EmployeeCode as Code ,");
                    sb.AppendLine("case when @langCode = 1 then  CONCAT(Arabic_Name, EmployeeCode)  else CONCAT(Name, EmployeeCode)  end as Name");
                    sb.AppendLine("from Employees where DivisionCode= @DivisionCode  ");
                    if (dtTaskFromDate.HasValue && dtTaskToDate.HasValue)
                    {
                        sb.AppendLine($"  and EmployeeCode in ( select  EmployeeCode from Tasks where  Date >= @dtTaskFromDate and Date <=  @dtTaskToDate)");
                    }
                    if (employeeCode != null)
                    {
                        sb.AppendLine($"and  EmployeeCode=@EmployeeCode  ");
                    }
                    // The time of day is dropped from both bounds. A missing date becomes
                    // DateTime.MinValue, which is bound but not referenced when the task filter is
                    // off.
                    result = db.Query<LookupModel>(sb.ToString(), new { dtTaskFromDate = dtTaskFromDate.GetValueOrDefault().Date,
                        dtTaskToDate = dtTaskToDate.GetValueOrDefault().Date, DivisionCode = divisionCode, EmployeeCode = employeeCode,
                        langCode = this.langId }).ToList();

                    return result;
                }
            }
            catch (Exception)
            {
                return new List<LookupModel>();
            }

        }
        /// <summary>
        /// Reads one employee's daily attendance from a per-month table named TimeAttend, then the
        /// year, then the two-digit month, and turns each day into a one-day calendar entry.
        /// Example: year 2024 and month 3 read TimeAttend202403. When month or year is missing,
        /// both come from today's date. Query failures are rethrown.
        /// </summary>
        public List<LeaveTransactionModel> GetEmployeeAttendanceForSchedule(int employeeCode, int? month, int? year)
        {
            List<LeaveTransactionModel> result = new List<LeaveTransactionModel>();

            List<TimeAttendanceModel> list = new List<TimeAttendanceModel>();
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    StringBuilder sb = new StringBuilder();
                    if (month == null || year == null)
                    {
                        // A missing setting reads as 0. Then date.Day >= 0 always holds and 0
                        // differs from 1, so the month always moves ahead.
                        var dayClosing = _connectionString.Query<int>("select ConfigValue from ConfigParameter where ConfigKey='WFStartPeriodTransaction'").FirstOrDefault();
                        DateTime date = DateTime.Now;
                        // Once today reaches the start day, the next month's table is used.
                        // Example: start day 25 and today 27 March 2024 give month 4, while 10
                        // March gives month 3. On 27 December, AddMonths rolls over to January of
                        // the next year.
                        if (date.Day >= dayClosing && dayClosing != 1)
                        {
                            date = date.AddMonths(1);
                        }
                        // Formatting to "00" and parsing back leaves month equal to date.Month.
                        month = int.Parse(date.Month.ToString("00"));
                        year = date.Year;
                    }
                    string tableName = "TimeAttend" + year + month.Value.ToString("00");
                    sb.AppendLine("Select");
                    sb.AppendLine("emp.EmployeeCode, emp.Name, emp.Arabic_Name,tim.Date as Date,");
                    sb.AppendLine("AcTimeIn, AcTimeOut,tim.VacationCode,MYColor,vac.Name as  VacationNameEN ,vac.Arabic_Name as VacationNameAR");

                    sb.AppendLine($@"FROM {tableName} as tim");
                    sb.AppendLine("inner join Employees emp on emp.EmployeeCode=tim.EmployeeCode");
                    sb.AppendLine("left join VacationType as vac on vac.VacationCode=tim.VacationCode");
                    sb.AppendLine($@" where emp.EmployeeCode=@EmployeeCode");
                    sb.AppendLine(@" ORDER BY tim.Date DESC");
                    list = db.Query<TimeAttendanceModel>(sb.ToString(), new { EmployeeCode = employeeCode }).ToList();
                }
                // Days with VacationCode 0 become entries that show the actual in and out times.
                // Other days show the vacation type name in the langId language. Title and
                // Description get the same text.
                result = list.Select(p => new LeaveTransactionModel()
                {
                    EmployeeCode = p.EmployeeCode,
                    VacationCode = (byte?)p.VacationCode,
                    Start = p.Date,
                    End = p.Date,
                    Description = p.VacationCode == 0 ? " From " + p.AcTimeIn + " To " + p.AcTimeOut : langId == 1 ? p.VacationNameAR : p.VacationNameEN,
                    DaysCount = 1,
                    Title = p.VacationCode == 0 ? " From " + p.AcTimeIn + " To " + p.AcTimeOut : langId == 1 ? p.VacationNameAR : p.VacationNameEN,
                    VacColor = p.MYColor
                }).ToList();
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Lists active employees as lookups named as the code, a dash, then the name in the langId
        /// language. On any error the empty list created up front is returned.
        /// </summary>
        public List<LookupModel> GetEmployees()
        {
            var result = new List<LookupModel>();
            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("select EmployeeCode as Code,");
                    sb.AppendLine("case when @langCode = 1 then  CONCAT( EmployeeCode,'-',Arabic_Name)  else CONCAT(EmployeeCode,'-',Name)  end as Name");
                    sb.AppendLine("from Employees where Active=1");

                    result = db.Query<LookupModel>(sb.ToString(), new { langCode = this.langId }).ToList();
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }

        }

    }
}
