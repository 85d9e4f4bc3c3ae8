/*
 * Serves the home area with lookup reads, per-user settings writes and the password-change flow,
 * all built as SQL text and run through Dapper. Division, medical-type and medical-care reads pick
 * the payroll or the main connection string from a config flag through GetConectionByConfig. The
 * other reads and all writes use the main one. The shared langId field switches display names
 * between Arabic_Name (when it is 1) and Name. Callers run CheckValidUpdatePassword to confirm the
 * user's identity before ChangePassword. Both take their rules from
 * GetUserPasswordPolicyToChangePassword, which reads the policy for the user's security group.
 */
using Dapper;
using Models.Authorization_Net;
using DALTATO.Dapper;
using DALTATO.Encryption;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using BLL.Helper;
using static BLL.Helper.Enum;

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        /// <summary>
        /// Returns every division with a display name of the form code-dash-name, localized through
        /// langId, read over the connection that the payroll config flag selects.
        /// </summary>
        public List<DivisionModel> GetDivisions()
        {
            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine(@"Select DivisionCode,");
                    // For example, DivisionCode 5 with Name "Sales" and a langCode other than 1
                    // gives "5-Sales". CONCAT turns a NULL name into an empty string, so the
                    // result is "5-" rather than NULL.
                    query.AppendLine(@"case when @langCode = 1 then  CONCAT( DivisionCode,'-',Arabic_Name)  else CONCAT(DivisionCode,'-',Name)  end as DivisionName");
                    query.AppendLine(@"from Divisions");
                    var result = db.Query<DivisionModel>(query.ToString(), new { langCode = langId }).ToList();

                    return result;
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Writes the user's mobile language setting straight to the SecurityUser row whose code
        /// matches; no row matching updates nothing and raises no error.
        /// </summary>
        public void ChangeLanguage(int userCode, string lang)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                // Single quotes are doubled so the value stays inside the N'' literal. A null lang
                // produces an empty string, not NULL.
                query.AppendLine(@"Update SecurityUser set MobileLang =N'" + lang?.Replace("'", "''") + @"' ");
                query.AppendLine(string.Format(@"Where SecurityUserCode={0}", userCode));
                DapperDataLayer.Execute(_connectionString, query.ToString());

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the notification log entries for one employee, joined to their template type and
        /// employee names, with optional narrowing by type, sender and creation date.
        /// </summary>
        public List<NotificationServiceLogModel> GetNotificationServiceLog(EmployeeNotificationSearch search)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(_connectionString))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine(@"Select");
                    query.AppendLine(@"notifLog.NotificationServiceLogCode ,notifLog.EmployeeCode,notifLog.SendBy, notifLog.CreationDate ,notifLog.Message ,notifLog.NotificationTemplateTypeCode ,");
                    query.AppendLine(@"case when @langCode = 1 then  notifType.Arabic_Name  else notifType.Name  end as NotificationTemplateTypeName,");
                    query.AppendLine(@"case when @langCode = 1 then  employee.Arabic_Name  else employee.Name  end as EmployeeName");
                    query.AppendLine(@"from NotificationServiceLog as notifLog ");
                    query.AppendLine(@"inner join NotificationTemplateType as notifType on notifLog.NotificationTemplateTypeCode =notifType.NotificationTemplateTypeCode");
                    query.AppendLine(@"inner join Employees as employee on employee.EmployeeCode =notifLog.EmployeeCode");
                    query.AppendLine(@"where notifLog.EmployeeCode=@EmployeeId");
                    // Each filter line is added only when its search value is non-null, so a
                    // search holding only EmployeeId returns that employee's whole log.
                    if (search.NotificationTemplateTypeCode != null)
                    {
                        query.AppendLine(@"and notifLog.NotificationTemplateTypeCode=@NotificationTemplateTypeCode");
                    }
                    if (search.SendByCode != null)
                    {
                        query.AppendLine(@"and notifLog.SendBy=@SendByCode");
                    }
                    if (search.FromCreationDate != null)
                    {
                        // Both date bounds are inclusive, so an entry created exactly at
                        // FromCreationDate or ToCreationDate is included.
                        query.AppendLine(@"and notifLog.CreationDate>=@FromCreationDate");
                    }
                    if (search.ToCreationDate != null)
                    {
                        query.AppendLine(@"and notifLog.CreationDate<=@ToCreationDate");
                    }
                    // All search values go in one anonymous object whether or not their filter was
                    // appended. Only the names written into the SQL text are used by the query.
                    var result = db.Query<NotificationServiceLogModel>(query.ToString(), new { langCode = langId, search.EmployeeId,
                        search.NotificationTemplateTypeCode,
                        search.SendByCode,
                        search.FromCreationDate,
                        search.ToCreationDate
                    }).ToList();
                    return result;
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Change password
        /// <summary>
        /// Checks the identity answers in model against the employee record, using only the checks
        /// the user's password policy turns on. Returns 1 when all enabled checks pass. On the
        /// first failure it returns -1 (no employee row), -2 (birth date), -3 (hiring date), -4 (ID
        /// or residence number), -5 (year of birth) or -6 (passport).
        /// </summary>
        public int CheckValidUpdatePassword(ChangePasswordModel model,SecurityUserModel securityUser)
        {   

            // A user with no EmployeeCode is looked up as employee 0. When that finds no row,
            // userInformation is null and any check that needs it returns -1.
            var userInformation = DapperDataLayer.Query<EmployeeModel>(_connectionString, string.Format("select * from Employees where EmployeeCode={0}", securityUser.EmployeeCode ?? 0)).FirstOrDefault();
            var checkPasswordPolicy = GetUserPasswordPolicyToChangePassword(securityUser.SecurityGroupCode);

            // Checks run in a fixed order and stop at the first mismatch. For example, with both
            // birth date and hiring date enabled and both wrong, the result is -2, not -3.
            if (checkPasswordPolicy.CheckBirthDateWhenChangeDefualtPassword)
            {
                if(userInformation == null)
                    return -1;
                if (userInformation.BirthDate != model.BirthDate)
                    return -2;
            }

            if (checkPasswordPolicy.CheckHiringDateWhenChangeDefualtPassword)
            {
                if (userInformation == null)
                    return -1;
                if (userInformation.HiringDate != model.HiringDate)
                    return -3;
            }

            if (checkPasswordPolicy.CheckIdNumberWhenChangeDefualtPassword)
            {
                if (userInformation == null)
                    return -1;
                // Nationality code 1 compares the IdNumber on the employee row. Any other
                // nationality compares the ResidenceNumber from EmployeesExtend against the same
                // model.IdNumber field.
                if (userInformation.NationalityCode == 1)
                {
                    if (userInformation.IdNumber != model.IdNumber)
                        return -4;
                }
                else
                {
                    var residenceNumber = DapperDataLayer.Query<string>(_connectionString, string.Format("select ResidenceNumber from EmployeesExtend where EmployeeExtendCode={0}", securityUser.EmployeeCode ?? 0)).FirstOrDefault();
                    if (residenceNumber != model.IdNumber)
                        return -4;
                }
            }

            if (checkPasswordPolicy.CheckYearOfBirthWhenChangeDefualtPassword)
            {
                if (userInformation == null)
                    return -1;
                // A missing birth date on the record skips the year comparison, so this check
                // passes for such employees.
                if (userInformation.BirthDate != null)
                {
                    if (userInformation.BirthDate.Value.Year != model.YearOfBirth)
                        return -5;
                }
            }

            if (checkPasswordPolicy.CheckPassportWhenChangeDefualtPassword)
            {
                // The passport check reads only EmployeesExtend, so it runs even when the employee
                // row is missing. A missing extend row yields null, which fails unless
                // model.PassportNum is also null.
                var passportNum = DapperDataLayer.Query<string>(_connectionString, string.Format("select PassportNumber from EmployeesExtend where EmployeeExtendCode={0}", securityUser.EmployeeCode ?? 0)).FirstOrDefault();
                if (passportNum != model.PassportNum)
                    return -6;
            }
            return 1;
        }

        /// <summary>
        /// Validates newPassword against the group's policy and, if it passes, stores it encrypted.
        /// Returns -2 (same as current), -3 (no digit), -4 (no letter), -5 (no symbol) or -6 (too
        /// short), checked in that order. Otherwise it returns the result of the update.
        /// </summary>
        public int ChangePassword(SecurityUserModel user, string newPassword, out int passwordCount, bool forgetPassword = false)
        {

            var userPasswordPolicy = GetUserPasswordPolicyToChangePassword(user.SecurityGroupCode);
            // The out value is set before any check, so callers get the policy's minimum length
            // for an error message even when validation fails.
            passwordCount = userPasswordPolicy.SecurityPasswordCount;
            // The reuse check decrypts the stored password and compares it with the new one. It is
            // skipped on the forgotten-password path.
            if (forgetPassword == false && EncryptionManager.Decrypt(user.Password) == newPassword)
            {
                return -2;
            }

            if (userPasswordPolicy.SecurityPasswordNumber && !CheckPasswordType(newPassword, PasswordCheck.Number))
            {
                return -3;
            }

            // The password is lower-cased first because CheckPasswordType only recognises a to z,
            // so an uppercase-only password still counts as having letters.
            if (userPasswordPolicy.SecurityPasswordCharacters && !CheckPasswordType(newPassword.ToLower(), PasswordCheck.Characters))
            {
                return -4;
            }

            if (userPasswordPolicy.SecurityPasswordSymbols && !CheckPasswordType(newPassword, PasswordCheck.Symbols))
            {
                return -5;
            }

            // Length is the last check. For example, with a minimum of 8, "abc12!" passes the
            // digit, letter and symbol checks and then returns -6 because its length is 6.
            if (newPassword.Length < passwordCount)
            {
                return -6;
            }

            string newHashedPassword = EncryptionManager.Encrypt(newPassword);

            StringBuilder query = new StringBuilder();
            query.AppendLine(@"Update SecurityUser set Password =N'" + newHashedPassword + @"' ");

            // Only when the WorkedByRandomPassword config value reads as true and the user's
            // RandomPasswordStatus is 2 does the same update also set the status to 3. A missing
            // config row reads as false.
            if (DapperDataLayer.Query<bool>(_connectionString, "SELECT ConfigValue FROM ConfigParameter where ConfigKey='WorkedByRandomPassword'").FirstOrDefault() && user.RandomPasswordStatus == 2)
            {
                query.AppendLine(string.Format(@", RandomPasswordStatus={0}", 3));
            }

            query.AppendLine(string.Format(@"Where SecurityUserCode={0}", user.SecurityUserCode));

            return DapperDataLayer.Execute(_connectionString, query.ToString());

        }


        /// <summary>
        /// Stores the mobile skin choice on the user's SecurityUser row and returns the Execute
        /// result. Quoting and null handling are the same as in ChangeLanguage.
        /// </summary>
        public int UpdateMobileSkin(int securityUserCode, string mobileSkin)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                query.AppendLine(@"Update SecurityUser set MobileSkin =N'" + mobileSkin?.Replace("'", "''") + @"' ");
                query.AppendLine(string.Format(@"Where SecurityUserCode={0}", securityUserCode));
                return DapperDataLayer.Execute(_connectionString, query.ToString());

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves the password rules for a security group. A group with a PasswordPolicyCode gets
        /// that PasswordPolicies row; otherwise the rules are built from ConfigParameter keys.
        /// </summary>
        public PasswordPolicyDto GetUserPasswordPolicyToChangePassword(int securityGroupCode)
        {
            var userPasswordPolicyCode = DapperDataLayer.Query<int?>(_connectionString, string.Format("select PasswordPolicyCode from SecurityGroup where SecurityGroupCode='{0}'", securityGroupCode)).FirstOrDefault();
            // A null code covers both a group row that does not exist and one whose
            // PasswordPolicyCode is NULL. Both fall back to the config values.
            if (userPasswordPolicyCode != null)
            {
                return DapperDataLayer.Query<PasswordPolicyDto>(_connectionString, string.Format("select * from PasswordPolicies where PasswordPolicyCode='{0}'", userPasswordPolicyCode)).FirstOrDefault();
            }
            else
            {
                // Each setting is read by its own query. A missing key gives false or 0, and a
                // SecurityPasswordCount of 0 means the length check in ChangePassword never fails.
                var passwordPolicyConfig = new PasswordPolicyDto();
                passwordPolicyConfig.SecurityPasswordCharacters = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='SecurityPasswordCharacters'").FirstOrDefault();
                passwordPolicyConfig.SecurityPasswordCount = DapperDataLayer.Query<short>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='SecurityPasswordCount'").FirstOrDefault();
                passwordPolicyConfig.SecurityPasswordNumber = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='SecurityPasswordNumber'").FirstOrDefault();
                passwordPolicyConfig.SecurityPasswordSymbols = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='SecurityPasswordSymbols'").FirstOrDefault();
                passwordPolicyConfig.CheckIdNumberWhenChangeDefualtPassword = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='CheckIdNumberWhenChangeDefualtPassword'").FirstOrDefault();
                passwordPolicyConfig.CheckBirthDateWhenChangeDefualtPassword = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='CheckBirthDateWhenChangeDefualtPassword'").FirstOrDefault();
                passwordPolicyConfig.CheckHiringDateWhenChangeDefualtPassword = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='CheckHiringDateWhenChangeDefualtPassword'").FirstOrDefault();
                passwordPolicyConfig.CheckYearOfBirthWhenChangeDefualtPassword = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='CheckYearOfBirthWhenChangeDefualtPassword'").FirstOrDefault();
                passwordPolicyConfig.CheckPassportWhenChangeDefualtPassword = DapperDataLayer.Query<bool>(_connectionString, "select ConfigValue from ConfigParameter where ConfigKey='CheckPassportWhenChangeDefualtPassword'").FirstOrDefault();

                return passwordPolicyConfig;
            }
        }

        /// <summary>
        /// Reports whether strPassword contains at least one character of the requested kind. The
        /// letter set is lowercase a to z only, and the symbol set is the eleven characters in
        /// strSymbols.
        /// </summary>
        private bool CheckPasswordType(string strPassword, PasswordCheck strCheck)
        {
            string strCharacters = "abcdefghijklmnopqrstuvwxyz";
            string strSymbols = "!@#$%^&*?_~";
            switch (strCheck)
            {
                // char.IsNumber accepts any Unicode numeric character, not only the ASCII digits 0
                // to 9.
                case PasswordCheck.Number: return strPassword.Any(char.IsNumber);
                case PasswordCheck.Characters: return strPassword.Any((enteredCharacters) => strCharacters.Contains(enteredCharacters.ToString()));
                case PasswordCheck.Symbols: return strPassword.Any((enteredCharacters) => strSymbols.Contains(enteredCharacters.ToString()));
            }

            // Reached only for a PasswordCheck value that has no case here, and reports the kind
            // as absent.
            return false;
        }
        #endregion

        /// <summary>
        /// Picks the payroll connection string when the ReadTimeAttandancePayRoll config parameter
        /// is true, otherwise the main one.
        /// </summary>
        private string GetConectionByConfig()
        {
            if (CanReadFromPayRoll())
            {
                return _payRollConnectionString;
            }
            return _connectionString;

        }
        private bool CanReadFromPayRoll() {

            // A new CommenRepository reads the config parameter on each call, so every read that
            // uses GetConectionByConfig costs one extra config lookup.
            CommenRepository commenRepository = new CommenRepository(_connectionString);
            var configValue = commenRepository.GetConfigParameter(ConfigParametersKeys.ReadTimeAttandancePayRoll);
            return Convert.ToBoolean(configValue);
        }
        /// <summary>
        /// Lists medical invoices with their type name and the employee's balance for that type,
        /// optionally narrowed by type and employee. Passing null for both returns all invoices.
        /// </summary>
        public List<MedicalCareModel> GetMedicalCareData(int? employeeCode, int? medicalTypeCode)
        {

            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine(@"SELECT [Serial],medicalInvoices.EmployeeCode ,[InvoiceNumber],[Date] ,[Amount] ,[Comment] ");
                    query.AppendLine($@",case when {langId} = 1 then medicalType.Arabic_Name else medicalType.Name end  as MedicalTypeName");
                    query.AppendLine(@",MedicalCareBalance.CalculatedBalanceValue,MedicalCareBalance.ConsumptionValue");
                    // Both values are converted to int before subtracting, and SQL Server
                    // truncates any fraction. For example, a balance of 1500.75 and consumption of
                    // 200.5 give 1500 - 200 = 1300.
                    query.AppendLine(@",(convert(int, MedicalCareBalance.CalculatedBalanceValue) - convert(int, MedicalCareBalance.ConsumptionValue)) as Remaining");


                    query.AppendLine(@" FROM MedicalInvoices medicalInvoices");
                    query.AppendLine(@" Inner Join MedicalTypes medicalType on medicalType.MedicalTypeCode = medicalInvoices.MedicalTypeCode");
                    // A left join keeps invoices that have no balance row for that employee and
                    // type. Their balance columns and Remaining come back NULL.
                    query.AppendLine(@"left Join MedicalCareBalances MedicalCareBalance on MedicalCareBalance.MedicalTypeCode = medicalType.MedicalTypeCode");
                    query.AppendLine(@" and  MedicalCareBalance.EmployeeCode = medicalInvoices.EmployeeCode");


                    // The always-true condition lets each optional filter start with "and",
                    // whichever filters are present.
                    query.AppendLine(@"where 1=1");
                    if (medicalTypeCode != null)
                    {
                        query.AppendLine($@"and medicalInvoices.MedicalTypeCode={medicalTypeCode}");
                    }
                    if (employeeCode != null)
                    {
                        query.AppendLine($@"and medicalInvoices.EmployeeCode={employeeCode}");
                    }

                    var medicalCare = db.Query<MedicalCareModel>(query.ToString()).ToList();

                    return medicalCare;
                }
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Returns all medical types as lookup items with code, Arabic name and name, read over the
        /// payroll-or-main connection.
        /// </summary>
        public List<LookupModel> GetMedicalTypes()
        {

            try
            {
                using (IDbConnection db = new SqlConnection(GetConectionByConfig()))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine(@"Select MedicalTypeCode as Code, Arabic_Name as LookupNameAr,Name as Name");
                    query.AppendLine(@"from MedicalTypes");
                    var medicalTypes = db.Query<LookupModel>(query.ToString()).ToList();

                    return medicalTypes;
                }
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
