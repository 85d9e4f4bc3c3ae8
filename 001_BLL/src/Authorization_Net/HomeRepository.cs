/*
 * Reads one employee's self-service data from SQL Server through Dapper: general and
 * organisational details, contract, social and medical insurance, main and sub contracts, salary
 * lines, and whether a month's payslip may be shown. Each query method opens its own connection,
 * builds its SQL with a StringBuilder and binds every value as a parameter. The language id given
 * to the constructor is passed as @langCode to each localized query, where 1 selects the Arabic
 * name columns and any other value selects the English ones. CheckSendedNotificationForSalary
 * picks a rule from two configuration switches and can delegate to CheckClosingPeriod, which
 * checks closing tables for the period.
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
        /// Used by the profile, contract and social insurance queries and by the configuration and
        /// payslip-notification reads; the other queries connect through GetConectionByConfig
        /// instead.
        /// </summary>
        private readonly string _connectionString;
        private readonly string _payRollConnectionString;
        private readonly int langId;

        public HomeRepository(string connectionString, int languageId, string payRollConnectionString = "")
        {
            _connectionString = connectionString;
            _payRollConnectionString = payRollConnectionString;
            langId = languageId;
        }
        /// <summary>
        /// Converts to the server's local time zone, so a Utc value such as 10:00 Z comes back as
        /// 10:00 plus the local offset, with Kind set to Local.
        /// </summary>
        protected DateTime GetClientDateTime(DateTime dateTime)
        {
            return TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.Local);
        }

        /// <summary>
        /// Returns the full profile for the employee linked to a security user, or null when no
        /// SecurityUser row has that EmployeeCode.
        /// </summary>
        public GeneralnformationModel GetGeneralnformation(int empCode)
        {
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                StringBuilder sQuery = new StringBuilder();

                sQuery.AppendLine("SELECT ");
                sQuery.AppendLine(" e.[EmployeeCode],e.[EmployeeGuide], ");
                // Every CASE below follows this rule: langId 1 returns the Arabic column, and any
                // other value, for example 2, returns the English column.
                sQuery.AppendLine(" case when @langCode = 1 then e.[Arabic_Name] else e.[Name] end as EmployeeName,");
                sQuery.AppendLine(" e.[ExperienceDate], e.[Sex] Gender, e.[BirthDate], e.[BirthCityCode], e.[BirthDestination], ");
                sQuery.AppendLine(" case when @langCode = 1 then e.[BirthDestinationArabic] else e.[BirthDestination] end as BirthDestinationName,");
                sQuery.AppendLine(" e.PositionCode, e.[LokerNumber], e.[IDTypeCode], e.[IdIssueFrom], ");
                sQuery.AppendLine(" case when @langCode = 1 then e.[IdIssueFromArabic] else e.[IdIssueFrom] end as IdIssueFromName,");
                sQuery.AppendLine(" e.[IdNumber], e.[IDpolice_station], e.[IdCityCode], e.[IdIssueDate], e.[IdExpireDate], e.[SpecialID], ");
                sQuery.AppendLine(" e.[Children_Number], e.[HiringDate], e.[ContractDate], e.[ContractExpireDate], e.[InsuranceNumber], ");
                sQuery.AppendLine(" e.[ReligionCode], e.[ResignationCode], e.[ResignationDate], e.[Active], e.[CityCode], ");
                sQuery.AppendLine(" case when @langCode = 1 then e.[ArabicFullAddress] else e.[EngFullAddress] end as FullAddress,");
                sQuery.AppendLine(" e.[OldFullAddress], e.[Police_Station], e.[EngArea], e.[EngPolice_Station], e.[MotherName], ");
                sQuery.AppendLine(" e.[Telephone], e.[Mobile], e.[EMail], emp_ext.[EMail2],e.[CurrPercent], e.[Hidden], e.[Transfer], ");
                sQuery.AppendLine(" e.[VacationCalcCode], e.[DayRate], e.[WorkHoures], e.[RoomNumber], e.[BasicSalary], ");
                sQuery.AppendLine(" e.[StopSalaryReason], e.[NotApplicableToTransportationAllowance], e.[StopSalary], ");
                sQuery.AppendLine(" e.[ResignationPostingDate], e.[EmployeeType], e.[BirthDateHijri], e.[ContractDateHijri], ");
                sQuery.AppendLine(" e.[ContractExpireDateHijri], e.[HiringDateHijri], e.[ProbationDate], e.[ProbationDateHijri], ");
                sQuery.AppendLine(" e.[ExperienceDateHijri], e.[LastWageHijri], e.[InsureDateHijri], e.[ResignationDateHijri], ");
                sQuery.AppendLine(" e.[ResignationPostingDateHijri], ");
                sQuery.AppendLine(" case when @langCode = 1 then loc.[Arabic_Name] else loc.[Name] end as LocationName,");
                sQuery.AppendLine(" case when @langCode = 1 then sec.[Arabic_Name] else sec.[Name] end as SectionsName,");
                sQuery.AppendLine(" case when @langCode = 1 then dep.[Arabic_Name] else dep.[Name] end as DepartmentName,");
                sQuery.AppendLine(" case when @langCode = 1 then div.[Arabic_Name] else div.[Name] end as DivisionName,");
                sQuery.AppendLine(" case when @langCode = 1 then org4.[Arabic_Name] else org4.[Name] end as OrganizationName4,");
                sQuery.AppendLine(" case when @langCode = 1 then org5.[Arabic_Name] else org5.[Name] end as OrganizationName5,");
                sQuery.AppendLine(" case when @langCode = 1 then nat.[Arabic_Name] else nat.[Name] end as NationalityName,");
                sQuery.AppendLine(" case when @langCode = 1 then ms.[Arabic_Name] else ms.[Name] end as MaritalStatusName,");
                // Both branches read the same column, so the education text does not change with
                // the language.
                sQuery.AppendLine(" case when @langCode = 1 then edu.[EducationDescription] else edu.[EducationDescription] end as EducationDescription,");
                sQuery.AppendLine(" case when @langCode = 1 then lev.[Arabic_Name] else lev.[Name] end as LevelsName,");
                sQuery.AppendLine(" case when @langCode = 1 then pos.[Arabic_Name] else pos.[Name] end as PositionsName,");
                sQuery.AppendLine(" case when @langCode = 1 then gt.[Arabic_Name] else gt.[Name] end as GeneralTypesName,");
                sQuery.AppendLine(" case when @langCode = 1 then EmpManager.[Arabic_Name] else EmpManager.[Name] end as ManagerName,");
                sQuery.AppendLine(" secUser.UserImage, secUser.RecieveEmailNotifications, secUser.UserName");
                // The query starts from SecurityUser and left-joins everything else. A security
                // user without an Employees row still returns a row, with its employee fields
                // null.
                sQuery.AppendLine(" FROM dbo.SecurityUser AS secUser ");
                sQuery.AppendLine(" LEFT JOIN dbo.Employees e ON secUser.EmployeeCode = e.EmployeeCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.EmployeesExtend emp_ext ON emp_ext.EmployeeExtendCode = e.EmployeeCode  ");
                // The manager is found through EmployeesExtend.ManagerCode joined back to
                // Employees. When there is no extend row or no manager code, ManagerName is null.
                sQuery.AppendLine(" LEFT JOIN dbo.Employees AS EmpManager ON emp_ext.ManagerCode = EmpManager.EmployeeCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Location loc ON loc.LocationCode = e.LocationCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.SocialInsurance si ON si.EmployeeCode = e.EmployeeCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Insurer ins ON ins.InsurerCode = si.InsurerCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.InsuranceTypes it ON it.InsuranceCode = e.InsuranceCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Sections sec ON sec.SectionCode = e.SectionCode ");
                // Section, department, division, Org4 and Org5 are walked upward through each
                // level's parent code. A missing link leaves that level and every level above it
                // null.
                sQuery.AppendLine(" LEFT JOIN dbo.Departments dep ON dep.DepartmentCode = sec.DepartmentCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Divisions div ON div.DivisionCode = dep.DivisionCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Org4 org4 ON org4.Org4Code = div.FatherCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Org5 org5 ON org5.Org5Code = org4.FatherCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Nationality nat ON nat.NationalityCode = e.NationalityCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.MaritalStatus ms ON ms.MaritalCode = e.MaritalCode ");
                // One-to-many joins such as education data or social insurance can produce several
                // rows for one employee.
                sQuery.AppendLine(" LEFT JOIN dbo.EmployeeEducationData edu ON edu.EmployeeCode = e.EmployeeCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Contract con ON con.ContractCode = e.ContractCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Currencies cur ON cur.CurrencyCode = e.CurrencyCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Levels lev ON lev.LevelCode = e.LevelCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.GeneralTypes gt ON gt.GeneralTypeCode = e.GeneralTypeCode ");
                sQuery.AppendLine(" LEFT JOIN dbo.Positions pos ON pos.PositionCode = e.PositionCode ");
                sQuery.AppendLine(" WHERE secUser.EmployeeCode =  @EmployeeCode");
                // FirstOrDefault keeps only the first of those rows and returns null when there
                // are none. Dapper fills the model's properties by column alias.
                return conn.Query<GeneralnformationModel>(sQuery.ToString(), new { EmployeeCode = empCode, langCode = langId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the employee's main contract dates with the localized currency and contract
        /// names. The result is null when no security user has this code.
        /// </summary>
        public EmployeeContractModel GetEmployeeContract(int empCode)
        {
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                StringBuilder sQuery = new StringBuilder();

                sQuery.AppendLine("SELECT");
                sQuery.AppendLine("e.EmployeeCode,HiringDate,ContractDate,ContractDateHijri");
                sQuery.AppendLine(",ContractExpireDateHijri,ContractExpireDate,HiringDateHijri,ProbationDate,ProbationDateHijri,");
                sQuery.AppendLine("case when @langCode = 1 then Currencies.Arabic_Name  else Currencies.Name  end as CurrencieName,");
                sQuery.AppendLine("case when @langCode = 1 then Contract.Arabic_Name  else Contract.Name  end as ContName");
                sQuery.AppendLine("FROM dbo.SecurityUser");
                sQuery.AppendLine("left join dbo.Employees e on dbo.SecurityUser.EmployeeCode = e.EmployeeCode");
                sQuery.AppendLine("left join dbo.Currencies on dbo.Currencies.CurrencyCode = e.CurrencyCode");
                sQuery.AppendLine("left join dbo.Contract on dbo.Contract.ContractCode = e.ContractCode");
                sQuery.AppendLine("where dbo.SecurityUser.EmployeeCode = @EmployeeCode");

                // The same employee code and language are bound here, and when joins yield several
                // rows only the first is returned.
                return conn.Query<EmployeeContractModel>(sQuery.ToString(), new { EmployeeCode = empCode, langCode = langId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns insurance number, employee and company shares, insurance dates and maximum basic
        /// for a security user's employee, or null when there is no SecurityUser row.
        /// </summary>
        public SocialInsuranceModel GetSocialInsurance(int empCode)
        {
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                StringBuilder sQuery = new StringBuilder();

                sQuery.AppendLine("SELECT");
                sQuery.AppendLine("e.EmployeeCode,InsuranceNumber");
                sQuery.AppendLine(",SocialInsurance.BasicEmployeeShare,SocialInsurance.BasicCompanyShare,SocialInsurance.InsuranceDate");
                sQuery.AppendLine(",SocialInsurance.InsuranceDateHijri,SocialInsurance.MaxBasic,");
                sQuery.AppendLine("case when @langCode = 1 then Insurer.Arabic_Name  else Insurer.Name  end as InsurerName,");
                sQuery.AppendLine("case when @langCode = 1 then InsuranceTypes.Arabic_Name  else InsuranceTypes.Name  end as InsuranceTypeName");
                sQuery.AppendLine("FROM SecurityUser");
                sQuery.AppendLine("left join Employees e on SecurityUser.EmployeeCode = e.EmployeeCode");
                sQuery.AppendLine("left join SocialInsurance on SocialInsurance.EmployeeCode = e.EmployeeCode");
                sQuery.AppendLine("left join Insurer on Insurer.InsurerCode = SocialInsurance.InsurerCode");
                // The insurance type comes from the employee's own InsuranceCode, not from the
                // SocialInsurance row, so the type can be present while the share columns are
                // null.
                sQuery.AppendLine("left join InsuranceTypes on InsuranceTypes.InsuranceCode = e.InsuranceCode");
                sQuery.AppendLine("where dbo.SecurityUser.EmployeeCode = @EmployeeCode");


                return conn.Query<SocialInsuranceModel>(sQuery.ToString(), new { EmployeeCode = empCode, langCode = langId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Builds one list holding the employee's main contract first and then every sub contract.
        /// For example, an employee with two sub contracts gets three entries, with the main
        /// contract at index 0.
        /// </summary>
        public List<EmployeeContractModel> GetAllEmployeesSubContracts(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {

                    StringBuilder SubSQuery = new StringBuilder();
                    StringBuilder sQuery = new StringBuilder();

                    sQuery.AppendLine("SELECT Employee.EmployeeCode,");
                    sQuery.AppendLine("case when @langCode = 1 then Employee.Arabic_Name  else Employee.Name  end as EmployeeName,");
                    // For the main contract, Amount is the employee's TotalSalary. For sub
                    // contracts, Amount comes from the sub-contract row instead.
                    sQuery.AppendLine("Employee.ContractDate ,Employee.ContractExpireDate ,Employee.TotalSalary as Amount,");
                    sQuery.AppendLine("case when @langCode = 1 then CostCenter.Arabic_Name  else CostCenter.Name  end as CostCenterName,");
                    sQuery.AppendLine("case when @langCode = 1 then Cont.Arabic_Name  else Cont.Name  end as ContName,");
                    sQuery.AppendLine("case when @langCode = 1 then Section.Arabic_Name  else Section.Name  end as SectionName,");
                    sQuery.AppendLine("case when @langCode = 1 then Position.Arabic_Name  else Position.Name  end as PositionName,");
                    sQuery.AppendLine("case when @langCode = 1 then Currencie.Arabic_Name  else Currencie.Name  end as CurrencieName,");
                    sQuery.AppendLine("case when @langCode = 1 then empMang.Arabic_Name  else empMang.Name  end as MangerName,");
                    sQuery.AppendLine("case when @langCode = 1 then ContractGroup.Arabic_Name  else ContractGroup.Name  end as ContractGroupName");
                    sQuery.AppendLine("FROM Employees Employee");
                    // These inner joins drop the main contract entirely when the employee lacks a
                    // contract, section, position or EmployeesExtend row. In that case the list
                    // holds only sub contracts.
                    sQuery.AppendLine("INNER JOIN Contract Cont ON Employee.ContractCode = Cont.ContractCode");
                    sQuery.AppendLine("INNER JOIN Sections Section ON Employee.SectionCode = Section.SectionCode");
                    sQuery.AppendLine("INNER JOIN Positions Position ON Employee.PositionCode = Position.PositionCode");
                    sQuery.AppendLine("left JOIN Currencies Currencie ON Employee.CurrencyCode = Currencie.CurrencyCode");
                    sQuery.AppendLine("INNER JOIN EmployeesExtend EmployeesExtend ON EmployeesExtend.EmployeeExtendCode = Employee.EmployeeCode");
                    sQuery.AppendLine("left JOIN Employees as empMang ON empMang.EmployeeCode = EmployeesExtend.ManagerCode");
                    sQuery.AppendLine("left JOIN SubContractGroups as ContractGroup ON ContractGroup.SubContractGroupCode = Cont.ContractGroupCode");
                    sQuery.AppendLine("left JOIN CostCenter as CostCenter ON CostCenter.CostCenter = Employee.CostCenter");
                    sQuery.AppendLine("WHERE Employee.EmployeeCode=@EmployeeCode");

                    // ToList fully reads the first result before the second query runs on the same
                    // open connection.
                    var sqlList = db.Query<EmployeeContractModel>(sQuery.ToString(), new
                    {
                        EmployeeCode= employeeCode,
                        langCode = langId
                    }).ToList();

                    SubSQuery.AppendLine("SELECT Employee.EmployeeCode,");
                    SubSQuery.AppendLine("case when @langCode = 1 then Employee.Arabic_Name  else Employee.Name  end as EmployeeName,");
                    // Sub-contract dates are aliased to ContractDate and ContractExpireDate so
                    // both queries fill the same EmployeeContractModel properties.
                    SubSQuery.AppendLine("EmSub.SubContractDate as ContractDate,EmSub.SubContractExpireDate as ContractExpireDate");
                    SubSQuery.AppendLine(",EmSub.Amount as Amount,");
                    SubSQuery.AppendLine("case when @langCode = 1 then CostCenter.Arabic_Name  else CostCenter.Name  end as CostCenterName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then Cont.Arabic_Name  else Cont.Name  end as ContName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then Section.Arabic_Name  else Section.Name  end as SectionName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then Position.Arabic_Name  else Position.Name  end as PositionName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then Currencie.Arabic_Name  else Currencie.Name  end as CurrencieName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then manger.Arabic_Name  else manger.Name  end as MangerName,");
                    SubSQuery.AppendLine("case when @langCode = 1 then SubConGr.Arabic_Name  else SubConGr.Name  end as ContractGroupName");
                    // Apart from the contract, the sub-contract joins are left joins, so a sub
                    // contract with an unknown section, position, currency or manager still
                    // appears with those names null.
                    SubSQuery.AppendLine("FROM EmployeesSubContracts EmSub");
                    SubSQuery.AppendLine("INNER JOIN Contract Cont ON EmSub.SubContractCode = Cont.ContractCode");
                    SubSQuery.AppendLine("left JOIN SubContractGroups SubConGr ON EmSub.SubContractGroupCode = SubConGr.SubContractGroupCode");
                    SubSQuery.AppendLine("left JOIN Sections Section ON EmSub.SectionCode = Section.SectionCode");
                    SubSQuery.AppendLine("left JOIN Positions Position ON EmSub.SubContractPositionCode = Position.PositionCode");
                    SubSQuery.AppendLine("left JOIN Currencies Currencie ON EmSub.CurrencyCode = Currencie.CurrencyCode");
                    SubSQuery.AppendLine("left JOIN Employees Employee ON EmSub.EmployeeCode = Employee.EmployeeCode");
                    SubSQuery.AppendLine("left JOIN Employees manger ON EmSub.ManagerCode = manger.EmployeeCode");
                    SubSQuery.AppendLine("left JOIN CostCenter as CostCenter ON CostCenter.CostCenter = EmSub.CostCenter");
                    SubSQuery.AppendLine("WHERE EmSub.EmployeeCode=@EmployeeCode");


                    var subList = db.Query<EmployeeContractModel>(SubSQuery.ToString(), new
                    {
                        EmployeeCode = employeeCode,
                        langCode = langId
                    }).ToList();
                    // Sub contracts are appended after the main contract, in the order the
                    // database returns them.
                    sqlList.AddRange(subList);

                    return sqlList;
                }
               
            }
            catch (Exception)
            {
                // Rethrows without wrapping, so callers see the original exception and stack
                // trace.
                throw;
            }
        
        }

        /// <summary>
        /// Returns the employee's own health card with the relatives' cards attached in
        /// medicalInsuranceLsit. Both queries read the same connection, one after the other.
        /// Returns null when the employee has no Employees row.
        /// </summary>
        public MedicalInsuranceModel GetMedicalInsurance(int empCode)
        {

            using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
            {
                StringBuilder sQuery = new StringBuilder();
                StringBuilder SubSQuery = new StringBuilder();

                sQuery.AppendLine("select  e.EmployeeCode  ,healthInsuranceCard.IssuePlace  ");
                sQuery.AppendLine(",case when @langCode = 1 then e.Arabic_Name  else e.Name  end as EmployeeName");
                sQuery.AppendLine(",healthInsuranceCard.IssueDate ,healthInsuranceCard.IssueDateHijri ");
                sQuery.AppendLine(",healthInsuranceCard.ExpireDate,healthInsuranceCard.ExpireDateHijri ");
                sQuery.AppendLine(",CardNumber   ");
                sQuery.AppendLine(",case when @langCode = 1 then HealthInsuranceTypes.[Arabic_Name]  else HealthInsuranceTypes.[Name] end  as MedicalInsuranceType");
                sQuery.AppendLine("from [dbo].[Employees] e ");
                sQuery.AppendLine("left join [dbo].HealthInsuranceCard healthInsuranceCard on healthInsuranceCard.EmployeeCode = e.EmployeeCode");
                sQuery.AppendLine("left join [dbo].[HealthInsuranceTypes]  as HealthInsuranceTypes on HealthInsuranceTypes.HealthInsuranceTypeCode = healthInsuranceCard.HealthInsuranceTypeCode");
                sQuery.AppendLine("where e.[EmployeeCode] = @EmployeeCode;");

                // Loads the employee's own card. With several HealthInsuranceCard rows, only the
                // first is kept.
                var firstSqlResult = conn.Query<MedicalInsuranceModel>(sQuery.ToString(), new
                {
                    EmployeeCode = empCode,
                    langCode = langId
                }).FirstOrDefault();
                // Only a missing Employees row returns null. An employee without a card still gets
                // a model whose card fields are null.
                if (firstSqlResult == null)
                    return null;

                SubSQuery.AppendLine("SELECT ");
                // Relatives' medical columns are aliased to the same property names as the
                // employee's card, so one model type serves both.
                SubSQuery.AppendLine("EmployeeCode,MedicalIssuePlace as IssuePlace,MedicalCardNumber as CardNumber");
                SubSQuery.AppendLine(",MedicalIssueDate as IssueDate,MedicalIssueDateHijri as IssueDateHijri");
                SubSQuery.AppendLine(",MedicalExpireDate as ExpireDate,MedicalExpireDateHijri as ExpireDateHijri,");
                SubSQuery.AppendLine("case when @langCode = 1 then RelativeTypes.Arabic_Name  else RelativeTypes.Name  end as RelativeTypeName,");
                SubSQuery.AppendLine(" case when @langCode = 1 then Relatives.Arabic_Name  else Relatives.Name  end as RelativeName");
                SubSQuery.AppendLine(" FROM dbo.Relatives");
                SubSQuery.AppendLine("left join dbo.RelativeTypes on dbo.RelativeTypes.RelativeTypeCode = dbo.Relatives.RelativeTypeCode");
                // Every relative of the employee is returned, whether or not a medical card is
                // recorded. Relatives' EmployeeName and MedicalInsuranceType stay at their
                // defaults because those columns are not selected.
                SubSQuery.AppendLine("where Relatives.EmployeeCode = @EmployeeCode");


                // This query runs only after the employee is confirmed to exist, on the same
                // connection as the first query.
                var SecondSqlResult = conn.Query<MedicalInsuranceModel>(SubSQuery.ToString(), new
                {
                    EmployeeCode = empCode,
                    langCode = langId
                }).ToList();

                // A fresh list is assigned on every call, so an employee without relatives gets an
                // empty list rather than null.
                firstSqlResult.medicalInsuranceLsit = new List<MedicalInsuranceModel>();
                firstSqlResult.medicalInsuranceLsit.AddRange(SecondSqlResult);

                return firstSqlResult;
            }


        }

        /// <summary>
        /// Returns the employee's salary lines whose Basis has OutofTotal = 0, with English and
        /// Arabic basis and currency names. A null employeeCode binds SQL NULL, which matches no
        /// row, so the result is an empty list.
        /// </summary>
        public List<EmployeeSalaryDetailsModel> GetEmployeeSalaryDetails(int? employeeCode)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sQuery = new StringBuilder();


                    sQuery.AppendLine("SELECT  Salary_Details.EmployeeCode,Salary_Details.BandCode,Amount,CurrencyAmount");
                    sQuery.AppendLine(" ,AmountAcc,CurrencyAmountAcc,TempChangeValue,ArabicAmount,CalculateNumber,EnglishAmount");
                    sQuery.AppendLine(" ,SerialAuto,Salary_Details.SpecialCostCenter,Basis.Name BasisNameEn,Basis.Arabic_Name BasisNameAr");

                    // Subtracts the employee's insurance share from each line. For example, Amount
                    // 5000 with BasicEmployeeShare 450 gives 4550. Each line is reduced
                    // separately.
                    sQuery.AppendLine(" , Amount-SocialInsurance.BasicEmployeeShare As TotalSalaryAfterInsurance");

                    sQuery.AppendLine(" ,Currencies.Name CurrencyNameEn,Currencies.Arabic_Name CurrencyNameAr");
                    sQuery.AppendLine("FROM Salary_Details inner join Basis on Basis.BandCode = Salary_Details.BandCode");
                    // Inner joins remove every line when the employee has no SocialInsurance row,
                    // and remove lines whose band or currency is missing. Several insurance rows
                    // repeat each line once per row.
                    sQuery.AppendLine("  inner join SocialInsurance on SocialInsurance.EmployeeCode = Salary_Details.EmployeeCode");
                    sQuery.AppendLine("inner join Currencies on Currencies.CurrencyCode = Salary_Details.CurrencyCode");
                    sQuery.AppendLine("WHERE Basis.OutofTotal=0 and Salary_Details.EmployeeCode=@employeeCode");

                    // Only the employee code is bound here because this query selects both
                    // language columns instead of using @langCode.
                    return conn.Query<EmployeeSalaryDetailsModel>(sQuery.ToString(), new
                    {
                        EmployeeCode = employeeCode
                    }).ToList();
                }
            }
            catch (Exception)
            {
                // Any failure, whether connection or SQL, returns an empty list, so callers cannot
                // tell an error apart from an employee with no qualifying lines.
                return new List<EmployeeSalaryDetailsModel>();
            }

        }

        /// <summary>
        /// Decides whether the payslip for the given year and month may be displayed. The
        /// notification setting is checked first, the closing setting second, and with both off the
        /// answer is true.
        /// </summary>
        public bool CheckSendedNotificationForSalary(int year, int month)
        {
            CommenRepository _commenRepository = new CommenRepository(_connectionString);
            // Both configuration values go through Convert.ToBoolean, so each one must convert to
            // a boolean, and a value that does not convert throws from here.
            bool enableNotification = Convert.ToBoolean(_commenRepository.GetConfigParameter(ConfigParametersKeys.DisplayPaySlipAfterSendNotif));
            bool closePeriod = Convert.ToBoolean(_commenRepository.GetConfigParameter(ConfigParametersKeys.DisplayPaySlipAfterClosingMonth));

            // When notification mode is on it wins, even if the closing-period setting is also on.
            if (enableNotification)
            {
                // The rows are only counted. The month is matched against the Period column.
                List<bool> list = DapperDataLayer.Query<bool>(_connectionString, "select  * from PaySlipNotifications where PYear = @year and Period = @month ", new Dictionary<string, object> { { "year", year }, { "month", month } });
                // True when at least one notification row exists for that year and period, false
                // otherwise.
                return list.Any() ? true : false;
            }
            else if (closePeriod)
            {
                // Visibility then depends only on whether the period has been closed.
                return CheckClosingPeriod(year, month);

            }
            //Both not enable notification and not close peirod
            else if (!closePeriod && !enableNotification)
            {
                // With neither restriction configured, every month's payslip is visible.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the period is closed either in the Closing table or, when the payroll
        /// source applies, in MultiClose. Any exception, including one from the configuration read,
        /// returns false.
        /// </summary>
        public bool CheckClosingPeriod(int year, int month)
        {
            // ClosingTransactionNumber is read from the stored connection's ConfigParameter table.
            // A missing row converts to 0, which skips the MultiClose check, and non-numeric text
            // throws and is caught below.
            try
            {
                //from Attendance
                int closingGroupCalculationNumber =
                    Convert.ToInt32(DapperDataLayer.Query<string>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='ClosingTransactionNumber'").FirstOrDefault());

                using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder sQuery = new StringBuilder();

                    // A Closing row counts only when CloseDate is set, so a row for the period
                    // with a NULL CloseDate does not close it.
                    sQuery.AppendLine("Select * from Closing where period=@month and PYear=@year and  CloseDate IS NOT NULL");
                    // In C#, @month is the same identifier as month, so both anonymous properties
                    // bind to @month and @year. Query<int> is used only to count matching rows.
                    if (conn.Query<int>(sQuery.ToString(), new { @month = month, year = year }).Count() > 0)
                    {
                        return true;
                    }
                    //From Paroll
                    if (CanReadFromPayRoll() &&
                        // 1 : close normal payroll , 2 : close multi payroll
                        closingGroupCalculationNumber > 1)
                    {
                        // This check runs only when CanReadFromPayRoll() is true and the
                        // configured number is above 1. For example, with a value of 2, a
                        // MultiClose row for the period returns true; with a value of 1, this
                        // block is skipped and the result is false.
                        sQuery = new StringBuilder();

                        sQuery.AppendLine(
                            "select * from MultiClose where PYear=@year and Period=@month");

                        return conn.Query<int>(sQuery.ToString(), new { @month = month, year = year }).Count() > 0;
                    }

                    return false;
                }
            }
            catch (Exception)
            {

                // Failures such as connection errors or conversion errors report the period as not
                // closed, which in closing mode hides the payslip.
                return false;
            }
        }
    }
}
