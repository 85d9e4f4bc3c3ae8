/*
 * Reads an employee's payroll, attendance, leave balance, promotion and qualification data from
 * SQL Server through Dapper, with mostly one query per method. Each method opens a connection from
 * GetConectionByConfig or _connectionString. Salary and attendance rows sit in per-month tables
 * whose names are built from a year and a two-digit month, so a missing table surfaces as an SQL
 * error. GetEmployeeAttendanceBySectionAndDate and GetAttendanceDateList derive the same period
 * from the latest Closing row and the configured start day. GetEmpTimeAttendance supplies the
 * shared SELECT and joins, and each attendance method appends its own WHERE and ORDER BY and
 * passes a langCode parameter. Methods with a try block mostly rethrow, while the leave balance
 * and promotion lookups turn errors into empty results.
 */
using Dapper;
using Models;
using Models.Authorization_Net;
using DALTATO.Dapper;
using System;
using System.Collections.Generic;
using BLL.Helper;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        /// <summary>
        /// Builds a payslip as one entry per Basis band, summing the employee's visible result
        /// lines into the band named by each line's CollectIn. Bands left at zero are dropped, and
        /// values are optionally rounded.
        /// </summary>
        public List<SalaryItemDetailModel> GetEmployeeSalaryReceipt(int? employeeCode, int? year, int? month, byte? calculateNo)
        {
            List<SalaryItemDetailModel> result = new List<SalaryItemDetailModel>();
            try
            {
                // A null year falls back to the current year and a null month to 01, so year Y
                // with month 5 reads Results + Y + 05.
                var resultTableName = "Results" + (year ?? DateTime.Now.Year) + ((month?.ToString("00")) ?? "01");
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder detailSqlQuery = new StringBuilder();
                    detailSqlQuery.AppendLine("SELECT BandCode,Arabic_Name as BandNameAr,Name as BandNameEn, SystemEffect");
                    detailSqlQuery.AppendLine(" FROM Basis");
                    // Every band in Basis starts in the list at its default amounts and is filled
                    // by the loop below.
                    result = conn.Query<SalaryItemDetailModel>(detailSqlQuery.ToString()).ToList();

                    StringBuilder currencySqlQuery = new StringBuilder();
                    currencySqlQuery.AppendLine("SELECT *");
                    currencySqlQuery.AppendLine(" FROM Currencies");
                    // All currencies are loaded once so that each line's currency name is looked
                    // up in memory rather than by a query per line.
                    var currency = conn.Query<CurrencyModel>(currencySqlQuery.ToString()).ToList();
                    StringBuilder calcSqlQuery = new StringBuilder();
                    calcSqlQuery.AppendLine("SELECT EmployeeCode,LineValue,Basis.[BandCode],LE_Share,CurrencyCode");
                    calcSqlQuery.AppendLine(" ,Hide,CollectIn,CollectInEx");
                    calcSqlQuery.AppendLine(" FROM " + resultTableName + " as result inner join [dbo].[Basis] on Basis.BandCode=result.BandCode");
                    calcSqlQuery.AppendLine("WHERE EmployeeCode=@employeeCode");
                    // A null calculateNo also passes this test, because a lifted comparison of
                    // null with 0 is true, so the CalculateNumber filter is appended with a null
                    // value.
                    if (calculateNo != 0)
                        calcSqlQuery.AppendLine("and CalculateNumber = @calculateNo");
                    // Lines flagged Hide are filtered in memory after the query, so they never
                    // reach any band.
                    foreach (var item in conn.Query<EmployeePaySlipModel>(calcSqlQuery.ToString(), new { employeeCode, calculateNo }).ToList().Where(a => a.Hide == false))
                    {
                        // langId equal to 1 selects Arabic_Name, and any other value selects Name.
                        // The result is null when the line's CurrencyCode has no row in
                        // Currencies.
                        var currencyName = currency.Where(a => a.CurrencyCode == item.CurrencyCode).Select(p => langId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault();
                        // CurrencyCode 0 takes the first branch; every other code takes the
                        // foreign branch below.
                        if (item.CurrencyCode == 0)
                        {
                            // Lines are summed into the band whose code equals the line's
                            // CollectIn, not its own BandCode, so several lines can feed one band.
                            // A CollectIn that matches no band adds nothing.
                            foreach (var band in result.Where(a => a.BandCode == item.CollectIn))
                            {
                                // LineValue is read with .Value, so a null LineValue throws here
                                // and the error reaches the caller.
                                band.BandValue += item.LineValue.Value;
                                // A null LE_Share adds 0 here rather than failing, unlike
                                // LineValue above.
                                band.BandLocalValue = band.BandLocalValue + (item.LE_Share != null ? item.LE_Share.Value : 0);
                                // CurrencyName is overwritten by each contributing line, so a band
                                // fed by several lines keeps the name from the last one.
                                band.CurrencyName = currencyName;
                            }
                        }
                        else
                        {
                            // For a foreign currency line, BandValue gets the foreign amount only
                            // when LE_Share is present, and BandLocalValue gets LE_Share, or 0 when null.
                            foreach (var band in result.Where(a => a.BandCode == item.CollectIn))
                            {
                                band.BandValue = band.BandValue + (item.LE_Share != null ? item.LineValue.Value : 0);
                                band.BandLocalValue += item.LE_Share.GetValueOrDefault();
                                band.CurrencyName = currencyName;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Bands that no line touched, or whose amounts cancel out, are removed.
            var newResult = result.Where(a => a.BandValue != 0).ToList();

            // The rounding switch is read from configuration through CommenRepository on each
            // call, after the database work is done.
            CommenRepository repo = new CommenRepository(_connectionString);
            var roundSalaryDetailsToInteger = repo.GetConfigParameter(ConfigParametersKeys.RoundSalaryDetailsToInteger);
            if (Convert.ToBoolean(roundSalaryDetailsToInteger))
            {
                // Only BandValue is rounded; BandLocalValue keeps its fractions. Math.Round uses
                // banker's rounding by default, so 2.5 gives 2 and 3.5 gives 4.
                newResult.ForEach(p => p.BandValue = Math.Round(p.BandValue));
            }
            return newResult;
        }

        public bool IsAzure()
        {
            // Returns the WFWorkedAzure config value as a bool, or false when no row exists.
            return DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFWorkedAzure'", null).FirstOrDefault();
        }

        public string GetEmployeeGuideByEmployeeCode(int employeeCode)
        {
            // Falls back to the employee code as text when EmployeeGuide is null. The result is
            // null when no employee has this code.
            return DapperDataLayer.Query<string>(_connectionString, $"SELECT ISNULL(EmployeeGuide, CAST(EmployeeCode AS NVARCHAR(max))) AS EmployeeGuide FROM Employees WHERE EmployeeCode = {employeeCode}", null).FirstOrDefault();
        }
        /// <summary>
        /// Returns the codes of employees linked to the security user actionBy in
        /// SecurityUserEmployee. The list is narrowed to the given sections only when the list is
        /// non-empty.
        /// </summary>
        public List<int> GetEmployeeCodesBySection(List<string> sections,int actionBy)
        {
            string query = $@"SELECT Employees.EmployeeCode FROM Employees inner join SecurityUserEmployee on Employees.EmployeeCode=SecurityUserEmployee.EmployeeCode" 
                + $@" where SecurityUserEmployee.SecurityUserCode={actionBy} ";

            IDictionary<string, object> parameters = null;
            if ((sections != null) && (sections.Any()))
            {
                // Dapper expands the Sections list into one parameter per item, so the IN clause
                // gets as many values as the list holds.
                query += " and SectionCode IN @Sections";
                parameters = new Dictionary<string, object>
                {
                    {"Sections", sections}
                };
            }
            return DapperDataLayer.Query<int>(_connectionString, query, parameters);
        }
        /// <summary>
        /// Returns attendance rows from the current open period's table, filtered by dates, by the
        /// acting user's visible employees, or both. The WHERE branch depends on which of the two
        /// lists is null.
        /// </summary>
        public List<EmployeeAttendanceDto> GetEmployeeAttendanceBySectionAndDate(List<string> dateList, List<string> sections, int actionBy)
        {
            
            // The period starts on day WFStartPeriodTransaction of the latest closed month and
            // ends one day before the same day next month. With period 12 and day 21, it runs from
            // 21 December to 20 January, so the table is for January of the next year.
            var closingModel = GetMaxClosingYearMonth();
            // Convert.ToInt32 turns a missing config value into 0, and day 0 makes the DateTime
            // constructor below throw ArgumentOutOfRangeException.
            var startPeriodTransactions = Convert.ToInt32(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFStartPeriodTransaction'", null).FirstOrDefault());
            // With no Closing row, GetMaxClosingYearMonth returns year 0 and period 0, which the
            // DateTime constructor also rejects.
            var startDate = new DateTime(closingModel.PYear, (int)closingModel.period, startPeriodTransactions);
            var lastDay = startDate.AddMonths(1).AddDays(-1);
            // The table is chosen from the period's last day, so a period that crosses a month
            // boundary reads the later month's table.
            int tableYear = lastDay.Year;
            int tableMonth = lastDay.Month;

            // Resolves the acting security user to their own employee code, which is null when no
            // SecurityUser row matches.
            var employeeActionByCode= DapperDataLayer.Query<int?>(_connectionString, $@"select EmployeeCode from SecurityUser where SecurityUserCode={actionBy}", null).FirstOrDefault();
            // An empty but non-null sections list still counts as given below, and
            // GetEmployeeCodesBySection then returns all the user's linked employees.
            var employeeCodes=GetEmployeeCodesBySection(sections,actionBy);
            var tableName = "TimeAttend" + (tableYear) + (tableMonth.ToString("00"));
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    var sqlQuery = GetEmpTimeAttendance(tableName);

                    if (sections != null && dateList == null)
                    {
                        // Dapper expands the codes into one parameter each; an empty list
                        // matches no code.
                        // The acting user's own attendance is always included, even when the user
                        // is outside their own visible set.
                        sqlQuery.AppendLine("where ( timeAtt.EmployeeCode in @EmployeeCodes or timeAtt.EmployeeCode=@EmployeeCode ) ");
                    }

                    else if (dateList != null && sections == null)
                    {
                        // Only the listed dates are returned, for visible employees plus the
                        // acting user.
                        sqlQuery.AppendLine("where timeAtt.Date in @Dates and ( timeAtt.EmployeeCode in @EmployeeCodes or timeAtt.EmployeeCode=@EmployeeCode ) ");
                    }

                    else if (dateList != null && sections != null )
                    {
                        // When both lists are given, the acting user's own rows are included only
                        // if they are among the visible employees.
                        sqlQuery.AppendLine("where timeAtt.Date in @Dates and timeAtt.EmployeeCode in @EmployeeCodes");
                    }
                    else
                    {
                        // With neither list given, no query runs and an empty list is returned.
                        return new List<EmployeeAttendanceDto>();
                    }


                    sqlQuery.AppendLine("  order by timeAtt.Date desc  ");

                    return conn.Query<EmployeeAttendanceDto>(sqlQuery.ToString(),new { langCode = langId, EmployeeCode = employeeActionByCode, Dates = dateList, EmployeeCodes = employeeCodes }).ToList();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns one employee's attendance rows for the given year and month, newest date first.
        /// </summary>
        public List<EmployeeAttendanceDto> GetEmployeeAttendance(int employeeCode, int year, int month)
        {
            // Table name is TimeAttend plus year plus two-digit month. A missing table gives an SQL
            // error, which reaches the caller.
            var tableName = "TimeAttend" + year + (month.ToString("00"));
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    var sqlQuery = GetEmpTimeAttendance(tableName);
                    sqlQuery.AppendLine("where timeAtt.EmployeeCode=@EmployeeCode");
                    sqlQuery.AppendLine("  order by timeAtt.Date desc  ");

                    return conn.Query<EmployeeAttendanceDto>(sqlQuery.ToString(), new { langCode = langId, EmployeeCode = employeeCode }).ToList();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        private static StringBuilder GetEmpTimeAttendance(string tableName)
        {

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.AppendLine(" SELECT timeAtt.EmployeeCode,Date,WorkMinutes, AcTimeIn, AcTimeOut, ComeLateMinutes, LeaveEarlyMinutes, ShortMinutes,");
            sqlQuery.AppendLine(" TimeIn2, TimeOut2,VacationType.VacationCode, DateHijri,");
            sqlQuery.AppendLine(" TimePermissionsTypesLateCome.Arabic_Name as PermLateComeNameAr, TimePermissionsTypesLateCome.Name as PermLateComeNameEn,");
            sqlQuery.AppendLine(" TimePermissionLateCome.TotalMinutes PermLateComeTotalMinutes, TimePermissionsTypesEarlyLeave.Arabic_Name as PermEarlyLeaveNameAr,");
            sqlQuery.AppendLine(" TimePermissionsTypesEarlyLeave.Name as PermEarlyLeaveNameEn, TimePermissionEarlyLeave.TotalMinutes PermEarlyLeaveTotalMinutes, ");
            sqlQuery.AppendLine(" OverMinutes,VacationType.MYColor,");
            // Day-type code 3 takes the holiday name from HolidaysMap for that date when one
            // exists; otherwise the vacation type name is used. langCode 1 picks the Arabic column
            // in both cases.
            sqlQuery.AppendLine(" case when timeAtt.DVacationCode=3 and HolidaysMap.Arabic_Name is not null then case when @langCode = 1 then HolidaysMap.Arabic_Name else HolidaysMap.Name end ");
            sqlQuery.AppendLine("else   case when   @langCode = 1 then VacationType.Arabic_Name else VacationType.Name end end as VacationTypeName");
            sqlQuery.AppendLine(",TimePermissionEarlyLeave.TimePermissionCode as EarlyLeaveTimePermissionCode");
            sqlQuery.AppendLine(",TimePermissionLateCome.TimePermissionCode as LateComeTimePermissionCode,");
            sqlQuery.AppendLine("timeAtt.DVacationCode , CASE WHEN @langCode  = 1 THEN emp.Arabic_Name ELSE emp.Name END AS EmployeeName");
            sqlQuery.AppendLine(" FROM dbo."+tableName);
            sqlQuery.AppendLine(" as timeAtt left join VacationType on timeAtt.DVacationCode=dbo.VacationType.VacationCode");
            // The late-arrival permission is reached through TimePermissionsMySerialIn. As a left
            // join it leaves the permission columns null when there is no permission.
            sqlQuery.AppendLine(" left join dbo.TimePermissions TimePermissionLateCome on TimePermissionLateCome.MySerial=timeAtt.TimePermissionsMySerialIn left join dbo.TimePermissionsTypes TimePermissionsTypesLateCome on TimePermissionsTypesLateCome.TimePermissionCode=TimePermissionLateCome.TimePermissionCode");
            // The early-leave permission is joined the same way, through
            // TimePermissionsMySerialOut.
            sqlQuery.AppendLine(" left join dbo.TimePermissions TimePermissionEarlyLeave on TimePermissionEarlyLeave.MySerial=timeAtt.TimePermissionsMySerialOut   left join dbo.TimePermissionsTypes TimePermissionsTypesEarlyLeave on TimePermissionsTypesEarlyLeave.TimePermissionCode=TimePermissionEarlyLeave.TimePermissionCode");
            sqlQuery.AppendLine(" left join HolidaysMap on HolidaysMap.DayDate=timeAtt.Date");
            // The inner join drops any attendance row whose employee code has no Employees record.
            sqlQuery.AppendLine("   inner join Employees as emp on timeAtt.EmployeeCode= emp.EmployeeCode ");
            return sqlQuery;
        }

        /// <summary>
        /// Runs the Emp_GetEmployeeBalanceCheck procedure for one employee and year. The result is
        /// null when the procedure returns no row.
        /// </summary>
        public VacationDueModel GetEmployeeBalanceCheck(int? employeeCode, int? year)
        {
            var result = new VacationDueModel();
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    // The values are placed directly into the SQL text, so a null employeeCode or
                    // year leaves an empty argument.
                    result = DapperDataLayer.Query<VacationDueModel>(_connectionString, $"execute Emp_GetEmployeeBalanceCheck @EmpCode={employeeCode} , @PYear={year}", null).FirstOrDefault();

                    return result;
                }
            }
            catch (Exception)
            {
                // Any exception is absorbed here and the caller gets an empty VacationDueModel
                // instead.
                result = new VacationDueModel();
            }
            return result;
        }


        /// <summary>
        /// Returns an employee's raw check-in and check-out punches, newest date and time first.
        /// The date range is applied only when both bounds are given.
        /// </summary>
        public List<TimeCheckInOutPureDataModel> GetAttendancePureData(int? employeeCode, DateTime? fromMyDate, DateTime? toMyDate)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sqlQuery = new StringBuilder();
                    sqlQuery.AppendLine(" select case when @langCode = 1 then Employees.Arabic_Name  else Employees.Name  end as EmployeeName,");
                    sqlQuery.AppendLine(" TimeCheck.EmployeeCode,TimeCheck.MyDate,TimeCheck.MyTime,TimeCheck.InOut,TimeCheck.MyDateHijri");
                    sqlQuery.AppendLine(" from TimeCheckInOutPureData as TimeCheck");
                    sqlQuery.AppendLine(" inner join Employees on Employees.EmployeeCode=TimeCheck.EmployeeCode");
                    sqlQuery.AppendLine(" where TimeCheck.EmployeeCode=@EmployeeCode");
                    if (fromMyDate != null && toMyDate != null)
                    {
                        // Both bounds are inclusive. A single bound on its own is ignored, and all
                        // dates are returned.
                        sqlQuery.AppendLine("and   TimeCheck.MyDate >= @FromMyDate and TimeCheck.MyDate <=  @ToMyDate");
                    }
                    sqlQuery.AppendLine("  order by TimeCheck.MyDate desc , TimeCheck.MyTime desc ");

                    return conn.Query<TimeCheckInOutPureDataModel>(sqlQuery.ToString(), new { langCode = langId, employeeCode, fromMyDate, toMyDate }).ToList();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the latest closed period, ordered by year and then period. It returns 0 and 0
        /// when Closing has no rows.
        /// </summary>
        public ClosingModel GetMaxClosingYearMonth()
        {
            string query = $@"
        SELECT TOP 1 PYear, period
        FROM Closing
        ORDER BY PYear DESC, period DESC";


            var result = DapperDataLayer.Query<ClosingModel>(GetConectionByConfig(), query, null).FirstOrDefault();

            if (result == null)
            {
                result = new ClosingModel();
                result.PYear = 0; 
                result.period = 0; 
            }

            return result;
        }



        /// <summary>
        /// Returns one entry per day of the current open period, from the start day through the day
        /// before the same day next month. Ids are numbered from 1.
        /// </summary>
        public List<DateListModel> GetAttendanceDateList()
        {
            var closingModel = GetMaxClosingYearMonth();
            var startPeriodTransactions = Convert.ToInt32(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFStartPeriodTransaction'", null).FirstOrDefault());
            // This computes the same start date as GetEmployeeAttendanceBySectionAndDate and fails
            // in the same way on a missing closing row or start day.
            var startDate = new DateTime(closingModel.PYear, (int)closingModel.period, startPeriodTransactions);
            var lastDay = startDate.AddMonths(1).AddDays(-1);
            var dates = new List<DateListModel>();
            int i = 1;
            while (startDate <= lastDay)
            {
                DateListModel day = new DateListModel
                {
                    Id = i,
                    StringDate = startDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)
                };
                dates.Add(day);
                startDate = startDate.AddDays(1);
                i++;
            }

            return dates;
        }

        /// <summary>
        /// Returns an employee's promotions with old and new section, position and location names
        /// in both languages. Any error yields an empty list.
        /// </summary>
        public List<EmployeesPromotionsModel> GetEmployeesPromotion(int? employeeCode)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sqlQuery = new StringBuilder();
                    sqlQuery.AppendLine("SELECT Promotion.PromotionDate , Promotion.OldLevel ,Promotion.NewLevel,");
                    sqlQuery.AppendLine("Promotion.OldSalary,Promotion.NewSalary,");
                    sqlQuery.AppendLine("OldSection.Name as OldSection_NameEN,OldSection.Arabic_Name as OldSection_NameAR,");
                    sqlQuery.AppendLine("NewSection.Name as NewSection_NameEN,NewSection.Arabic_Name as NewSection_NameAR,");
                    sqlQuery.AppendLine("OldPosition.Name as OldPosition_NameEN,OldPosition.Arabic_Name as OldPosition_NameAR,");
                    sqlQuery.AppendLine("NewPosition.Name as NewPosition_NameEN,NewPosition.Arabic_Name as NewPosition_NameAR,");
                    sqlQuery.AppendLine("OldLocation.Name as OldLocation_NameEN ,OldLocation.Arabic_Name as OldLocation_NameAR,");
                    sqlQuery.AppendLine("NewLocation.Name as NewLocation_NameEN ,NewLocation.Arabic_Name as NewLocation_NameAR");
                    sqlQuery.AppendLine("FROM Promotions Promotion");
                    // These are inner joins, so a promotion whose old or new section, position or
                    // location has no matching row is left out.
                    sqlQuery.AppendLine("INNER JOIN Sections OldSection ON Promotion.OldSection = OldSection.SectionCode");
                    sqlQuery.AppendLine("INNER JOIN Sections NewSection ON Promotion.NewSection = NewSection.SectionCode");
                    sqlQuery.AppendLine("INNER JOIN Positions NewPosition ON Promotion.NewPosition = NewPosition.PositionCode");
                    sqlQuery.AppendLine("INNER JOIN Positions OldPosition ON Promotion.OldPosition = OldPosition.PositionCode");
                    sqlQuery.AppendLine("INNER JOIN Location OldLocation ON Promotion.OldLocation = OldLocation.LocationCode");
                    sqlQuery.AppendLine("INNER JOIN Location NewLocation ON Promotion.NewLocation = NewLocation.LocationCode");
                    sqlQuery.AppendLine("WHERE Promotion.EmployeeCode=@EmployeeCode");

                    return conn.Query<EmployeesPromotionsModel>(sqlQuery.ToString(), new { employeeCode }).ToList();
                }
            }
            catch (Exception)
            {
                return new List<EmployeesPromotionsModel>();
            }
        }

        /// <summary>
        /// Returns an employee's education records. They come from EmployeeEducationFullData, which
        /// adds fine specialization names, when the QualificationsRead config equals 91 and
        /// CanReadFromPayRoll is true; otherwise they come from EmployeeEducationData.
        /// </summary>
        public List<EmployeesQualificationsModel> GetEmployeesQualifications(int? employeeCode)
        {
            // This read sits outside the try block. A missing config row gives 0 and selects the
            // EmployeeEducationData source.
            var readFormMyCoreValue = DapperDataLayer.Query<int>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='QualificationsRead'", null).FirstOrDefault();
            var canReadFromPayroll = readFormMyCoreValue == 91 && CanReadFromPayRoll();
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sqlQuery = new StringBuilder();
                    sqlQuery.AppendLine("SELECT");
                    if (canReadFromPayroll)
                    {
                        sqlQuery.AppendLine("University.Name as University_NameEN,University.Arabic_Name as University_NameAR,");
                        sqlQuery.AppendLine("Faculty.Name as Faculty_NameEN,Faculty.Arabic_Name as Faculty_NameAR,");
                        sqlQuery.AppendLine("Qualification.Name as Qualification_NameEN,Qualification.Arabic_Name as Qualification_NameAR,");
                        sqlQuery.AppendLine("Specialization.Name as Specialization_NameEN ,Specialization.Arabic_Name as Specialization_NameAR,");
                        sqlQuery.AppendLine("Grade.Name as Grade_NameEN ,Grade.Arabic_Name as Grade_NameAR,");
                        sqlQuery.AppendLine("EmployeeEducation.gradeYear as GradeYear ");
                        // The leading comma is needed because the GradeYear line above ends
                        // without one.
                        sqlQuery.AppendLine(",FineSpecialization.Name as FineSpecialization_NameEN ,FineSpecialization.Arabic_Name as FineSpecialization_NameAR");
                        sqlQuery.AppendLine("FROM EmployeeEducationFullData EmployeeEducation");
                    }
                    else
                    {
                        sqlQuery.AppendLine("University.Name as University_NameEN,University.Arabic_Name as University_NameAR,");
                        sqlQuery.AppendLine("Faculty.Name as Faculty_NameEN,Faculty.Arabic_Name as Faculty_NameAR,");
                        sqlQuery.AppendLine("Qualification.Name as Qualification_NameEN,Qualification.Arabic_Name as Qualification_NameAR,");
                        sqlQuery.AppendLine("Specialization.Name as Specialization_NameEN ,Specialization.Arabic_Name as Specialization_NameAR,");
                        sqlQuery.AppendLine("Grade.Name as Grade_NameEN ,Grade.Arabic_Name as Grade_NameAR,");
                        sqlQuery.AppendLine("EmployeeEducation.gradeYear as GradeYear ");
                        sqlQuery.AppendLine("FROM EmployeeEducationData EmployeeEducation");
                    }
                    // Left joins keep records whose lookup codes have no match, leaving those name
                    // columns null.
                    sqlQuery.AppendLine("Left JOIN Universities University ON EmployeeEducation.UniversityCode = University.UniversityCode");
                    sqlQuery.AppendLine("Left JOIN Faculties Faculty ON EmployeeEducation.FacultyCode = Faculty.FacultyCode");
                    sqlQuery.AppendLine("Left JOIN Qualifications Qualification ON EmployeeEducation.QualificationCode = Qualification.QualificationCode");
                    sqlQuery.AppendLine("Left JOIN Specializations Specialization ON EmployeeEducation.SpecializationCode = Specialization.SpecializationCode");
                    sqlQuery.AppendLine("Left JOIN Grades Grade ON EmployeeEducation.GradeCode = Grade.GradeCode");
                    if (canReadFromPayroll)
                    {
                        // This join must stay in step with the FineSpecialization columns added in
                        // the same branch above, or the query fails.
                        sqlQuery.AppendLine("Left JOIN FineSpecializations FineSpecialization ON EmployeeEducation.FineSpecializationCode = FineSpecialization.FineSpecializationCode");
                    }
                    sqlQuery.AppendLine("WHERE EmployeeEducation.EmployeeCode=@EmployeeCode");

                    return conn.Query<EmployeesQualificationsModel>(sqlQuery.ToString(), new { employeeCode }).ToList();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
