/*
 * Reads employee HR data from SQL Server for the partial HomeRepository: education records,
 * approved time permissions, contract details, and a combined vacation balance. Each query method
 * builds its SQL with a StringBuilder, runs it through Dapper and maps columns onto a model by
 * alias. GetVacationAnnual ties the rest together: it calls GetContractByEmpCode to pick a
 * starting month and reads several ConfigParameter rows. It then takes one of two balance paths,
 * depending on the configured balance source. Errors are rethrown unchanged, so callers see the
 * original database or conversion exception.
 */
using Dapper;
using Models.Authorization_Net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        #region Employees Qualifications OLd
        /// <summary>
        /// Returns one row per education record of the employee, with English and Arabic names. A
        /// null employeeCode binds NULL, and under default ANSI_NULLS `= NULL` matches nothing, so
        /// the list comes back empty.
        /// </summary>
        public List<EmployeesQualificationsModel> GetEmployeesQualificationsx(int? employeeCode)
        {
            List<EmployeesQualificationsModel> Response;
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    #region Query
                    System.Text.StringBuilder Query = new System.Text.StringBuilder();
                    Query.AppendLine("SELECT");
                    Query.AppendLine("University.Name as University_NameEN,University.Arabic_Name as University_NameAR,");
                    Query.AppendLine("Faculty.Name as Faculty_NameEN,Faculty.Arabic_Name as Faculty_NameAR,");
                    Query.AppendLine("Qualification.Name as Qualification_NameEN,Qualification.Arabic_Name as Qualification_NameAR,");
                    Query.AppendLine("Specialization.Name as Specialization_NameEN ,Specialization.Arabic_Name as Specialization_NameAR,");
                    Query.AppendLine("Grade.Name as Grade_NameEN ,Grade.Arabic_Name as Grade_NameAR");
                    Query.AppendLine("FROM EmployeeEducationFullData EmployeeEducation");
                    // These INNER JOINs drop any education row whose university, faculty,
                    // qualification or specialization code has no match in its lookup table.
                    Query.AppendLine("INNER JOIN Universities University ON EmployeeEducation.UniversityCode = University.UniversityCode");
                    Query.AppendLine("INNER JOIN Faculties Faculty ON EmployeeEducation.FacultyCode = Faculty.FacultyCode");
                    Query.AppendLine("INNER JOIN Qualifications Qualification ON EmployeeEducation.QualificationCode = Qualification.QualificationCode");
                    Query.AppendLine("INNER JOIN Specializations Specialization ON EmployeeEducation.SpecializationCode = Specialization.SpecializationCode");
                    // The LEFT JOIN keeps rows that have no matching grade, and their Grade_NameEN
                    // and Grade_NameAR come back null.
                    Query.AppendLine("Left JOIN Grades Grade ON EmployeeEducation.GradeCode = Grade.GradeCode");
                    Query.AppendLine("WHERE EmployeeEducation.EmployeeCode=@EmployeeCode");
                    #endregion

                    // Dapper maps by column name, so each alias in the SELECT must match a
                    // property of EmployeesQualificationsModel, or that property stays unset.
                    Response = db.Query<EmployeesQualificationsModel>(Query.ToString(), new { EmployeeCode = employeeCode }).ToList();
                }
            }
            catch (Exception)
            {
                // The catch only rethrows, keeping the original stack; the using block has already
                // disposed the connection.
                throw;
            }

            return Response;
        }
        #endregion

        #region Employees Permissions OLd
        /// <summary>
        /// Returns one employee's time permissions that are approved twice and not closed,
        /// optionally filtered by permission type and year. Rows are mapped into
        /// EmployeesPromotionsModel by column name and alias.
        /// </summary>
        public List<EmployeesPromotionsModel> GetEmployeesPermissions(int? EmployeeCode, byte? timePermissionTypeCode, int? year)
        {
            List<EmployeesPromotionsModel> Response;
            try
            {
                // The connection string comes from GetConectionByConfig rather than the
                // _connectionString field that the other methods here use.
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    #region Query
                    System.Text.StringBuilder Query = new System.Text.StringBuilder();
                    Query.AppendLine("SELECT");
                    Query.AppendLine("TimePermission.PermissionsDate ,TimePermission.TimeFrom ,");
                    Query.AppendLine("TimePermission.TimeTo ,TimePermission.TotalMinutes,");
                    Query.AppendLine("PermissionsType.Name as PermissionType_NameEN,PermissionsType.Arabic_Name as PermissionType_NameAR,");
                    Query.AppendLine("PermissionsKind.Name as PermissionsKind_NameEN,PermissionsKind.Arabic_Name as PermissionsKind_NameAR");
                    Query.AppendLine("FROM TimePermissions TimePermission");
                    Query.AppendLine("INNER JOIN TimePermissionsTypes PermissionsType ON TimePermission.TimePermissionCode = PermissionsType.TimePermissionCode");
                    Query.AppendLine("INNER JOIN TimePermissionsKinds PermissionsKind ON TimePermission.ComeLateOrOutEarly = PermissionsKind.ComeLateOrOutEarly");
                    // Both approval flags must equal 1, so a row with either flag 0 or NULL is
                    // left out.
                    Query.AppendLine("WHERE TimePermission.EmployeeCode=@EmployeeCode and  TimePermission.Approved1=1 and TimePermission.Approved2=1");
                    // Null and 0 both mean no type filter. For example, a value of 3 appends this
                    // clause and binds 3 as @TimePermissionCode.
                    if (timePermissionTypeCode != null && timePermissionTypeCode != 0)
                    {
                        Query.AppendLine("and TimePermission.TimePermissionCode=@TimePermissionCode");
                    }
                    // Only null skips the year filter; any value, 0 included, restricts rows to
                    // that PYear.
                    if (year != null)
                    {
                        Query.AppendLine(" and  TimePermission.PYear=@year");

                    }
                    // `Closed != 1` also drops rows whose Closed is NULL, because a comparison
                    // with NULL is never true.
                    Query.AppendLine(" and  TimePermission.Closed !=1");
                    // The anonymous object always carries all three values, but the SQL names only
                    // those whose clauses were appended above.
                    Response = db.Query<EmployeesPromotionsModel>(Query.ToString(),

                        new { EmployeeCode = EmployeeCode, TimePermissionCode = timePermissionTypeCode, year })
                        .ToList();
                    #endregion 
                }
            }
            catch (Exception)
            {
                throw;
            }
            return Response;
        }

        #endregion



        #region GetContractByEmpCode

        /// <summary>
        /// Loads contract, currency and hiring or probation dates for the employee linked to a
        /// SecurityUser row. The query starts at SecurityUser and left-joins the rest, so a user
        /// with no employee, contract or currency still yields a row, with nulls in those columns.
        /// </summary>
        public MyProfileModel GetContractByEmpCode(int? EmployeeCode)
        {
            // This instance is replaced by the query result, which can be null.
            MyProfileModel Response = new MyProfileModel();
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    #region Query
                    System.Text.StringBuilder Query = new System.Text.StringBuilder();
                    Query.AppendLine("SELECT   e.EmployeeCode,Contract.Name ContractNameEn");
                    Query.AppendLine(",Contract.Arabic_Name ContractNameAr,Currencies.Name CurrenciesNameEn");
                    Query.AppendLine(",Currencies.Arabic_Name CurrenciesNameAr,HiringDate,HiringDateHijri");
                    Query.AppendLine(",ProbationDate,ProbationDateHijri,ContractDate,ContractDateHijri,ContractExpireDateHijri");
                    Query.AppendLine(",ContractExpireDate,ExperienceDateHijri FROM SecurityUser");
                    Query.AppendLine("left join Employees e on SecurityUser.EmployeeCode = e.EmployeeCode");
                    Query.AppendLine("left join Contract on Contract.ContractCode = e.ContractCode");
                    Query.AppendLine("left join Currencies on Currencies.CurrencyCode = e.CurrencyCode");
                    // If several SecurityUser rows share the code, each one produces a row and
                    // only the first is kept.
                    Query.AppendLine("where SecurityUser.EmployeeCode = @EmployeeCode;");
                    #endregion

                    // FirstOrDefault returns null, not an empty model, when nothing matches.
                    Response = db.Query<MyProfileModel>(Query.ToString(),
                        new { EmployeeCode }).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return Response;
        }

        #endregion

        #region GetVacationAnnual
        /// <summary>
        /// Builds a model whose only assigned field is PAnnual, the employee's vacation balance. It
        /// is computed either by summing per-type due amounts or from the stored balance summary,
        /// then floored or rounded by configuration.
        /// </summary>
        public EmployeeVacationBalanceAnnualModel GetVacationAnnual(int? employeeCode)
        {
            EmployeeVacationBalanceAnnualModel Response = new EmployeeVacationBalanceAnnualModel();


            // This client-side date drives both the Hijri date string and the current-year test
            // for the starting month below.
            var clientDateTime = GetClientDateTime(DateTime.UtcNow);

            string arabicDate = BLL.Helper.DateUtilities.ConvertDateToHijri(clientDateTime, 0);///تاريخ اليوم


            // GetContractByEmpCode can return null when no SecurityUser row matches; the
            // ContractExpireDate reads below then fall back to yearEnd.
            MyProfileModel employeeContract = GetContractByEmpCode(employeeCode);


            CommenRepository commenRepository = new CommenRepository(_connectionString);
            // The configured year-end month must convert to an int; if it doesn't, the method
            // throws before any balance work, since this line sits outside the try.
            int yearEnd = Convert.ToInt32(commenRepository.GetConfigParameter(Helper.ConfigParametersKeys.WFMonthOfEndYear));
            // If the contract expires in the current client year, the display starts at the expiry
            // month. Otherwise it starts at the configured year-end month. With no contract row,
            // or no expiry date (GetValueOrDefault gives year 1), yearEnd is used.
            int beginingMonthToDisplay = clientDateTime.Date.Year == employeeContract?.ContractExpireDate.GetValueOrDefault().Date.Year
                ? employeeContract.ContractExpireDate.GetValueOrDefault().Month : yearEnd;

            // With no ConfigParameter row, FirstOrDefault gives 0, which sends the method down the
            // else branch.
            int vacationBalanceSource = DALTATO.Dapper.DapperDataLayer.Query<int>(_connectionString,
               "select ConfigValue from ConfigParameter where ConfigKey='WFVacationBalanceSource'", null).FirstOrDefault();



            // This read and the two reads above sit outside the try; a missing or non-boolean
            // config value or a failed query throws to the caller. A missing key gives null, and
            // Convert.ToBoolean(null) is false.
            bool RemoveDecimalPointVacationParm = Convert.ToBoolean(DALTATO.Dapper.DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter " +
                "where ConfigKey='RemoveDecimalPointVacation'", null).FirstOrDefault());
            try
            {
                #region ConfigParameter
                // Each show flag that is missing reads as false, and that vacation type then adds
                // 0. A value other than True or False (case-insensitive) throws a FormatException.
                bool wfShowAnnualBalance = Convert.ToBoolean(DALTATO.Dapper.DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter " +
                   "where ConfigKey='WFShowAnnualBalance'", null).FirstOrDefault());


                bool wfShowDayoffBalance = Convert.ToBoolean(DALTATO.Dapper.DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter " +
               "where ConfigKey='WFShowDayoffBalance'", null).FirstOrDefault());


                bool wfShowHolidayBalance = Convert.ToBoolean(DALTATO.Dapper.DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter " +
              "where ConfigKey='WFShowHolidayBalance'", null).FirstOrDefault());


                bool wfVacShowOtherBalance = Convert.ToBoolean(DALTATO.Dapper.DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter " +
              "where ConfigKey='WFVacShowOtherBalance'", null).FirstOrDefault());

                #endregion

                // When the source setting equals 77, the balance is summed from the per-type due
                // amounts. Any other value reads the employee's stored balances.
                if (vacationBalanceSource == 77)
                {

                    // Each enabled type adds its due amount. For example, annual 21.5 and day off
                    // 2, with holidays and other disabled, gives PAnnual 23.5.
                    var annualBalance = wfShowAnnualBalance ? GetEmployeeVacationDueProfile(employeeCode, clientDateTime, arabicDate, (int)Enums.VacationTypesEnum.Annual_Leave, beginingMonthToDisplay) : 0;
                    var dayoffBalance = wfShowDayoffBalance ? GetEmployeeVacationDueProfile(employeeCode, clientDateTime, arabicDate, (int)Enums.VacationTypesEnum.Day_off, beginingMonthToDisplay) : 0;
                    var HolidayBalance = wfShowHolidayBalance ? GetEmployeeVacationDueProfile(employeeCode, clientDateTime, arabicDate, (int)Enums.VacationTypesEnum.Official_Holidays, beginingMonthToDisplay) : 0;
                    var OtherBalance = wfVacShowOtherBalance ? GetEmployeeVacationDueProfile(employeeCode, clientDateTime, arabicDate, (int)Enums.VacationTypesEnum.Other, beginingMonthToDisplay) : 0;
                    Response.PAnnual = annualBalance + dayoffBalance + HolidayBalance + OtherBalance;//الرصيد السنوي 
                    // With the remove-decimal flag set, 23.4567 becomes 23; otherwise it is
                    // rounded to three places, giving 23.457.
                    Response.PAnnual = (RemoveDecimalPointVacationParm) == true ? Math.Floor(Response.PAnnual.GetValueOrDefault()) : Math.Round(Response.PAnnual.GetValueOrDefault(), 3);

                }
                else
                {
                    // A null employee code becomes 0 here, while the other branch passes null
                    // through to GetEmployeeVacationDueProfile.
                    var employeeVacationBalances = GetEmployeeVacationBalances(employeeCode.GetValueOrDefault());
                    // This branch takes TAnnual from the profile summary, so the four show flags
                    // read above have no effect on it.
                    var employeeVacationBalance = GetEmployeeVacationBalanceProfile(employeeVacationBalances,
                        clientDateTime, arabicDate, beginingMonthToDisplay, 2, yearEnd);

                    // When no profile comes back, PAnnual keeps whatever value the new model was
                    // created with.
                    if (employeeVacationBalance != null)
                    {
                        Response.PAnnual = (RemoveDecimalPointVacationParm) == true ? Math.Floor(employeeVacationBalance.TAnnual.GetValueOrDefault()) : Math.Round(employeeVacationBalance.TAnnual.GetValueOrDefault(), 3);

                    }
                }
            }
            catch (Exception)
            {
                // Exceptions from any config read or balance call inside the try reach the caller
                // unchanged.
                throw;
            }

            return Response;
        }
        #endregion
    }
}
