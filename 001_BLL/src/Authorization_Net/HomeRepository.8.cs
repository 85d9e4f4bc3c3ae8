/*
 * Data-access methods of a partial repository that run SQL through Dapper, mostly against
 * _connectionString and, for the monthly attendance tables, against the connection from
 * GetConectionByConfig. They cover email template lookup with a fallback chain, the password-reset
 * confirmation window, attendance totals and absences for the current period, menus and favorites
 * by privilege, mobile dashboard order, and the authorities a user holds or receives by delegation
 * at a location. UpdateSecurityUserForgotPassword must run before CheckChangeValidUntilDate can
 * succeed, since it sets the deadline and flag that the check reads. No method stores state on the
 * instance; they share only the connection string and langId.
 */
using BLL.Helper;
using Dapper;
using Microsoft.Win32;
using Models.Authorization_Net;
using AuthorityKind = BLL.Helper.Enum.AuthorityKindEnum;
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
        /// Picks one template in up to three lookups and returns the first hit: first the level
        /// mapping when levelCode is given, then a match on generalTypeCode when that is given,
        /// then the template flagged IsDefault for the type. For example, levelCode 2 with no
        /// mapping row and generalTypeCode 5 with no match ends at the default. Null comes back
        /// only when no default exists either.
        /// </summary>
        public EmailTemplateDto GetEmailTemplate(int templateTypeCode, byte? levelCode = null, byte? generalTypeCode = null)
        {
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                conn.Open();
                EmailTemplateDto emailTemplate = null;

                // The level lookup goes through EmailTemplateLevels, so it finds a template only
                // if a mapping row ties this level and type code to it.
                if (levelCode != null)
                {
                    var levelQuery = @"SELECT et.Subject, et.Body, et.MessageTemplate, et.SubjectAppendCode, et.EmailTemplateTypeCode FROM EmailTemplateLevels etl
                                   INNER JOIN EmailTemplate et ON etl.EmailTemplateId = et.EmailTemplateId WHERE etl.LevelCode = @LevelCode AND etl.EmailTemplateTypeCode = @TemplateTypeCode";
                    emailTemplate = conn.QueryFirstOrDefault<EmailTemplateDto>(levelQuery, new { LevelCode = levelCode, TemplateTypeCode = templateTypeCode });
                }

                // This branch is reached both when no levelCode was passed and when the level
                // lookup found nothing.
                if (emailTemplate == null)
                {
                    if (generalTypeCode != null)
                    {
                        var generalQuery = @"SELECT Subject, Body, MessageTemplate, SubjectAppendCode, EmailTemplateTypeCode  FROM EmailTemplate WHERE EmailTemplateTypeCode = @TemplateTypeCode AND GeneralTypeCode = @GeneralTypeCode";
                        emailTemplate = conn.QueryFirstOrDefault<EmailTemplateDto>(generalQuery, new { TemplateTypeCode = templateTypeCode, GeneralTypeCode = generalTypeCode });

                        // A hit returns here and skips the default query; a miss falls through to
                        // it.
                        if (emailTemplate != null)
                        {
                            return emailTemplate;
                        }
                    }

                    var defaultQuery = @" SELECT Subject, Body, MessageTemplate, SubjectAppendCode, EmailTemplateTypeCode  FROM EmailTemplate WHERE EmailTemplateTypeCode = @TemplateTypeCode AND IsDefault = 1";
                    // QueryFirstOrDefault takes the first row if several templates are flagged
                    // default for one type, and yields null if none is.
                    emailTemplate = conn.QueryFirstOrDefault<EmailTemplateDto>(defaultQuery, new { TemplateTypeCode = templateTypeCode });
                }

                return emailTemplate;
            }
        }
        /// <summary>
        /// Renders the body with RazorParse using the user name and code, then writes the result
        /// back into emailTemplate.Body and returns it. The passed DTO is therefore changed in
        /// place, and a second call would parse text that is already rendered.
        /// </summary>
        public string GetEmailBodyFields(SecurityUserForgotPasswordDto securityUserForgotPassword, EmailTemplateDto emailTemplate)
        {
            var fieldsReplaced = new ForgotPasswordFields
            {
                UserName = securityUserForgotPassword.UserName,
                VercationCode = securityUserForgotPassword.VercationCode.ToString()
            };
            emailTemplate.Body = ExtentionMethods.RazorParse(emailTemplate.Body, fieldsReplaced);
            return emailTemplate.Body;
        }
        /// <summary>
        /// Marks a reset request as confirmed. If a row exists for this user and code, it sets
        /// IsValidVercation and a deadline ten minutes ahead in UTC. A code that matches no row
        /// leaves the table unchanged and raises nothing.
        /// </summary>
        public void UpdateSecurityUserForgotPassword(int vercationCode, string userName)
        {
            var user = GetUserByUserName(userName);
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                var sql = "SELECT * FROM SecurityUserForgotPassword WHERE VercationCode = @VercationCode AND SecurityUserCode = @SecurityUserCode";
                // QuerySingleOrDefault throws if more than one row shares this code and user, and
                // yields null when none does.
                var securityUserForgotPassword = conn.QuerySingleOrDefault<SecurityUserForgotPasswordDto>(sql, new { VercationCode = vercationCode, SecurityUserCode = user.SecurityUserCode });
                if (securityUserForgotPassword != null)
                {
                    // The deadline is stored in UTC because CheckChangeValidUntilDate compares it
                    // with DateTime.UtcNow.
                    securityUserForgotPassword.ChangeValidUntilDate = DateTime.UtcNow.AddMinutes(10);
                    securityUserForgotPassword.IsValidVercation = true;

                    var updateSql = " UPDATE SecurityUserForgotPassword SET ChangeValidUntilDate = @ChangeValidUntilDate, IsValidVercation = @IsValidVercation " +
                                     " WHERE VercationCode = @VercationCode AND SecurityUserCode = @SecurityUserCode";
                    conn.Execute(updateSql, new
                    {
                        ChangeValidUntilDate = securityUserForgotPassword.ChangeValidUntilDate,
                        IsValidVercation = securityUserForgotPassword.IsValidVercation,
                        VercationCode = vercationCode,
                        SecurityUserCode = user.SecurityUserCode
                    });
                }
            }
        }
        /// <summary>
        /// Reads the newest confirmed request for the user, taking the highest ForgotPasswordId,
        /// and reports whether its deadline has not yet passed. The out value holds the stored
        /// deadline even when the result is false. It stays null when the user has no confirmed
        /// request.
        /// </summary>
        public bool CheckChangeValidUntilDate(int securityUserCode, out DateTime? changeValidUntilDate)
        {
            changeValidUntilDate = null;
            // The time is captured before the query runs, so the time spent querying does not
            // count against the window.
            var datetime = DateTime.UtcNow;
            // The stored date is already ten minutes ahead of confirmation, so the change is
            // accepted until then, e.g. confirmed 12:00, stored 12:10, refused at 12:11.

            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                var sql = "SELECT ChangeValidUntilDate FROM SecurityUserForgotPassword WHERE SecurityUserCode = @SecurityUserCode"
                    + " " +
                    " AND IsValidVercation = 1 order by ForgotPasswordId desc";
                changeValidUntilDate = conn.QueryFirstOrDefault<DateTime?>(sql, new { SecurityUserCode = securityUserCode });
                if (changeValidUntilDate != null)
                {
                    return changeValidUntilDate >= datetime;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the key, both names and the value of every parameter in the category. The code
        /// is an int, so it is written into the SQL text as digits.
        /// </summary>
        public List<ConfigParameterModel> GetConfigParameterByCategory(int configCategoryCode)
        {
            return DapperDataLayer.Query<ConfigParameterModel>(_connectionString,
                                                $"select ConfigKey,Name,Arabic_Name,ConfigValue from ConfigParameter where ConfigCategoryCode={configCategoryCode}", null
                                                    ).ToList();
        }
        /// <summary>
        /// Chooses the month whose attendance table is current. Today's month is used when the
        /// period starts on day 1 or today falls before the start day; otherwise the next month is
        /// used. For example, with startPeriod 20 the 15th maps to this month and the 25th maps to
        /// the next.
        /// </summary>
        private DateTime GetTableDate(int startPeriod)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (today.Day < startPeriod || startPeriod == 1)
            {
                return today;
            }
            // AddMonths clamps the day to the end of a shorter month, but callers use only the
            // year and month of the result.
            return today.AddMonths(1);
        }
        /// <summary>
        /// Sums overtime, work and short minutes for the employee across the current period's
        /// attendance table. Returns zeros when there are no rows; an error reaches the caller.
        /// </summary>
        public EmployeeOverTimeAttandaceDto GetEmployeeOverTimeMinutes(int employeeCode)
        {
            var commenRepository = new CommenRepository(_connectionString);
            // The start day of the attendance period comes from configuration and is converted to
            // a number here.
            var startPeriodTransaction = Convert.ToInt32(commenRepository.GetConfigParameter(ConfigParametersKeys.WFStartPeriodTransaction));
            var startAndEndPeriodDatePeriod = GetTableDate(startPeriodTransaction);
            // The table name is "TimeAttend" followed by the four-digit year and two-digit month,
            // so each period reads a separate table.
            var startAndEndPeriodMonth = string.Format("TimeAttend{0:yyyyMM}", startAndEndPeriodDatePeriod);
            var today = DateTime.UtcNow.Date;
            var employeeOverTimeMinutes = new EmployeeOverTimeAttandaceDto();
            try
            {
                var SelectQuery = new StringBuilder();
                SelectQuery.AppendLine("SELECT");
                SelectQuery.AppendLine("  ISNULL(OverMinutes,0) AS OverMinutes,");
                SelectQuery.AppendLine("  ISNULL(WorkMinutes,0) AS WorkMinutes ,");
                SelectQuery.AppendLine("  ISNULL(ShortMinutes,0) AS ShortMinutes");
                SelectQuery.AppendLine(@" FROM dbo." + startAndEndPeriodMonth + " AS timeAtt");
                // The inner join drops attendance rows whose ShiftCode has no ShiftsTypes entry,
                // so their minutes are not counted.
                SelectQuery.AppendLine(" inner join ShiftsTypes on ShiftsTypes.ShiftCode=timeAtt.ShiftCode ");
                SelectQuery.AppendLine($@" WHERE timeAtt.EmployeeCode = {employeeCode}");

                // The attendance tables are read through the connection string from
                // GetConectionByConfig, not through _connectionString.
                var result = DapperDataLayer.Query<EmployeeAttendanceDto>(GetConectionByConfig(), SelectQuery.ToString(), null).ToList();
                if (result.Any())
                {
                    employeeOverTimeMinutes.OverMinutes = result.Sum(x => Convert.ToDouble(x.OverMinutes));
                    employeeOverTimeMinutes.WorkMinutes = result.Sum(x => Convert.ToDouble(x.WorkMinutes));
                    employeeOverTimeMinutes.ShortMinutes = result.Sum(x => Convert.ToDouble(x.ShortMinutes));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return employeeOverTimeMinutes;

        }


        /// <summary>
        /// Lists the employee's days in the current period table whose vacation type has
        /// VacationCollectCode 6. Each day carries a display name in the language chosen by langId.
        /// </summary>
        public List<AbsentDaysCountDto> GetAbsentDaysCount(int employeeCode)
        {
            var commenRepository = new CommenRepository(_connectionString);
            var startPeriodTransaction = Convert.ToInt32(commenRepository.GetConfigParameter(ConfigParametersKeys.WFStartPeriodTransaction));
            var startAndEndPeriodDatePeriod = GetTableDate(startPeriodTransaction);
            // The table is chosen the same way as in GetEmployeeOverTimeMinutes, through
            // GetTableDate.
            var startAndEndPeriodMonth = $"TimeAttend{startAndEndPeriodDatePeriod:yyyyMM}";
            StringBuilder SelectQuery = new StringBuilder();
            SelectQuery.AppendLine(@"SELECT");
            SelectQuery.AppendLine(@" timeAtt.EmployeeCode,");
            SelectQuery.AppendLine(@" timeAtt.DateHijri,");
            SelectQuery.AppendLine(@" timeAtt.Date,");
            SelectQuery.AppendLine(@" CASE");
            // A day with DVacationCode 3 that also has a HolidaysMap entry for its date shows the
            // holiday's name; any other day shows the name of its vacation type.
            SelectQuery.AppendLine(@" WHEN timeAtt.DVacationCode = 3 AND HolidaysMap.Arabic_Name IS NOT NULL THEN");
            // langCode 1 selects the Arabic_Name columns, matching Languages.Arabic; any other
            // value selects Name.
            SelectQuery.AppendLine(@" CASE WHEN @langCode = 1 THEN HolidaysMap.Arabic_Name ELSE HolidaysMap.Name END");
            SelectQuery.AppendLine(@" ELSE");
            SelectQuery.AppendLine(@" CASE WHEN @langCode = 1 THEN VacationType.Arabic_Name ELSE VacationType.Name END");
            SelectQuery.AppendLine(@" END AS VacationTypeName ");
            SelectQuery.AppendLine("FROM dbo." + startAndEndPeriodMonth + " AS timeAtt");
            SelectQuery.AppendLine(@" LEFT JOIN VacationType ON timeAtt.DVacationCode = VacationType.VacationCode");
            SelectQuery.AppendLine(@" LEFT JOIN HolidaysMap ON HolidaysMap.DayDate = timeAtt.Date");
            SelectQuery.AppendLine(@" WHERE timeAtt.EmployeeCode = @employeeCode");
            // This filter on the left-joined VacationType also removes days that have no vacation
            // type, because their VacationCollectCode is NULL.
            SelectQuery.AppendLine("  AND (VacationType.VacationCollectCode = 6)");

            using (IDbConnection conn = new SqlConnection(GetConectionByConfig()))
            {
                // employeeCode and langId are passed as parameters; only the table name is built
                // into the SQL text.
                return conn.Query<AbsentDaysCountDto>(SelectQuery.ToString(), new { employeeCode, langCode = langId }).ToList();
            }

        }
        /// <summary>
        /// Merges the privileges of the user's security group with those granted to the user
        /// directly, maps them to menu codes, and returns the child menus (ParentID not null) for
        /// those codes. An empty list comes back when there are no privileges or when they map to
        /// no menus.
        /// </summary>
        public List<SystemMenuDto> GetUserSystemMenus(int userCode)
        {
            var user = DapperDataLayer.Query<SecurityUserModel>(_connectionString, $"select * from SecurityUser where SecurityUserCode='{userCode}'", null).FirstOrDefault();
            List<int> privileges = DapperDataLayer.Query<int>(_connectionString, $"select PrivilegeID from SecurityGroupDetail where SecurityGroupID='{user.SecurityGroupCode}' ", null).ToList();
            List<int> privilegesProfile = DapperDataLayer.Query<int>(_connectionString, $"select PrivilegeID from SecurityUserDetail where SecurityUserID='{userCode}' ", null).ToList();
            // Concat followed by Distinct merges both sources, so a privilege granted twice is
            // sent only once.
            var selectedPrivileges = privileges.Concat(privilegesProfile).Distinct().ToList();
            if (!selectedPrivileges.Any())
            {
                return new List<SystemMenuDto>();
            }
            var menuCodes = new List<int>();
            // Dapper expands a list into one SQL parameter per element, and SQL Server accepts at
            // most 2100 parameters per command, so ids go in chunks of 2000. For example, 4500 ids
            // make three queries of 2000, 2000 and 500.
            int batchSize = 2000;
            for (int i = 0; i < selectedPrivileges.Count; i += batchSize)
            {
                var batch = selectedPrivileges.Skip(i).Take(batchSize).ToList();
                var batchMenuCodes = DapperDataLayer.Query<int>(_connectionString,
                    "SELECT SystemMenuCode FROM SecurityPrivilege WHERE ID IN @PrivilegeIds",
                    new Dictionary<string, object> { { "PrivilegeIds", batch } }).ToList();

                menuCodes.AddRange(batchMenuCodes);
            }
            // Different privileges can point to the same menu, so the codes are deduplicated
            // before the final query.
            menuCodes = menuCodes.Distinct().ToList();
            if (!menuCodes.Any())
            {
                return new List<SystemMenuDto>();
            }

            return DapperDataLayer.Query<SystemMenuDto>(_connectionString,
                "SELECT * FROM SystemMenu WHERE ParentID IS NOT NULL AND SystemMenuCode IN @MenuCodes",
                new Dictionary<string, object> { { "MenuCodes", menuCodes } }).ToList();
                      
        }

        /// <summary>
        /// Adds a mobile favorite for the user and menu unless one already exists. It returns the
        /// row count from the insert, which is 1, or 0 for a duplicate. OrderNo is stored as given.
        /// </summary>
        public int SaveSecurityUserFavoriteMenu(SaveUserFavoriteMenuDto systemMenuDto)
        {

            if (DapperDataLayer.Query<SaveUserFavoriteMenuDto>(_connectionString, $"select * from SecurityUserFavoriteMenu  where SecurityUserCode='{systemMenuDto.SecurityUserCode}' and SystemMenuCode='{systemMenuDto.SystemMenuCode}' and IsMobile=1 ", null).FirstOrDefault() == null
                )
            {
                var sql = "INSERT INTO SecurityUserFavoriteMenu (SecurityUserCode, SystemMenuCode, OrderNo, IsMobile) " +
              " VALUES (@SecurityUserCode, @SystemMenuCode, @OrderNo, @IsMobile)";
            using (IDbConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                return connection.Execute(sql, new
                {
                    systemMenuDto.SecurityUserCode,
                    systemMenuDto.SystemMenuCode,
                    systemMenuDto.OrderNo,
                    IsMobile = 1
                });
            }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the user's mobile favorites with the menu's English and Arabic names. The inner
        /// join leaves out any favorite whose menu code has no SystemMenu row. There is no ORDER
        /// BY, so OrderNo is returned for the caller to sort on.
        /// </summary>
        public List<UserFavoriteMenuDto> GetSecurityUserFavoriteMenu(int securityUserCode)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT SecurityUserFavoriteMenuCode, ");
            sqlString.Append("SecurityUserCode, ");
            sqlString.Append("SecurityUserFavoriteMenu.SystemMenuCode, ");
            sqlString.Append("OrderNo, ");
            sqlString.Append("SystemMenu.Arabic_Name AS SystemMenuNameAr, ");
            sqlString.Append("SystemMenu.Name AS SystemMenuName ");
            sqlString.Append("FROM SecurityUserFavoriteMenu ");
            sqlString.Append("INNER JOIN SystemMenu ON SystemMenu.SystemMenuCode = SecurityUserFavoriteMenu.SystemMenuCode ");
            sqlString.Append($"WHERE SecurityUserCode = {securityUserCode} and IsMobile=1 ");
            string sql = sqlString.ToString();

            return DapperDataLayer.Query<UserFavoriteMenuDto>(_connectionString, sql, null).ToList();
        }

        /// <summary>
        /// Deletes the favorite with this code if it exists. The result is 0 in both cases, so
        /// callers cannot tell whether a row was removed.
        /// </summary>
        public int RemoveSecurityUserFavoriteMenu(int securityUserFavoriteMenuCode)
        {
            if (DapperDataLayer.Query<SaveUserFavoriteMenuDto>(_connectionString, $"select * from SecurityUserFavoriteMenu  where SecurityUserFavoriteMenuCode='{securityUserFavoriteMenuCode}'  ", null).FirstOrDefault() != null
                )
            {
                DapperDataLayer.Execute(
               _connectionString, $"Delete SecurityUserFavoriteMenu  where SecurityUserFavoriteMenuCode='{securityUserFavoriteMenuCode}'  "
                );
            }
            return 0;
        }

        /// <summary>
        /// Replaces the user's whole mobile dashboard order by deleting the existing rows and
        /// inserting the given items in one transaction, so a failure leaves the old order in
        /// place. A null or empty list returns 0 before any delete, which means this method cannot
        /// clear an order.
        /// </summary>
        public int AddMobileDashboardOrder(List<MobileDashboardOrderModel> mobileDashboardOrders, int securityUserCode)
        {
            if (mobileDashboardOrders == null || !mobileDashboardOrders.Any())
            {
                return 0;
            }
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        string deleteSql = " DELETE FROM dbo.MobileDashboardOrder WHERE SecurityUserCode = @SecurityUserCode";
                        connection.Execute(deleteSql, new { SecurityUserCode = securityUserCode }, transaction);
                        string insertSql = "INSERT INTO dbo.MobileDashboardOrder (SecurityUserCode, DashboardID, OrderNo) VALUES (@SecurityUserCode, @DashboardID, @OrderNo)";
                        // Every item is stamped with securityUserCode, which overrides any value
                        // the caller set and changes the caller's objects.
                        mobileDashboardOrders.ForEach(x => x.SecurityUserCode = securityUserCode);
                        // When Dapper is given a list, it runs the insert once per item and
                        // returns the summed row count; 4 items return 4.
                        var result = connection.Execute(insertSql, mobileDashboardOrders, transaction);
                        transaction.Commit();
                        return result;
                    }
                    catch
                    {
                        // Any failure in the delete, the insert or the commit is rolled back and
                        // then rethrown to the caller.
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the user's dashboard items sorted by OrderNo, or an empty list when the user has
        /// none.
        /// </summary>
        public List<MobileDashboardOrderModel> GetMobileDashboardOrder(int securityUserCode)
        {
            using (var connection = new SqlConnection(_connectionString))
            {
                string selectSql = " SELECT  MobileDashboardOrderCode, SecurityUserCode, DashboardID, OrderNo  FROM dbo.MobileDashboardOrder  WHERE SecurityUserCode = @SecurityUserCode ORDER BY OrderNo";
                return connection.Query<MobileDashboardOrderModel>(selectSql, new { SecurityUserCode = securityUserCode }).ToList();
            }
        }
        /// <summary>
        /// Builds the authorities the user may act under at a location. First come the directly
        /// assigned ones that are not deleted and whose date range covers today. Then come the
        /// authorities delegated to those, which are flagged IsDelegate.
        /// </summary>
        public List<AuthorityM> GetUserAuthorityLst(int userCode, byte locationCode)
        {
            var query = new StringBuilder();

            query.AppendLine("SELECT authority.AuthorityCode,authority.Name,authority.Arabic_Name, secUserAuthority.IsDefault,");
            query.AppendLine("authority.AuthoritySerial,authority.AuthorityKind,authority.ExternalAuthoritySerial");
            query.AppendLine("FROM SecurityUserAuthority secUserAuthority");
            query.AppendLine("INNER JOIN AC_Authority authority ON secUserAuthority.AuthorityCode = authority.AuthorityCode");
            query.AppendLine("WHERE secUserAuthority.IsDeleted = 0");
            query.AppendLine("  AND secUserAuthority.SecurityUserCode = @UserCode");
            query.AppendLine("  AND authority.LocationCode = @LocationCode");
            // A null StartDate or EndDate is replaced by @Today, so that bound always passes. For
            // example, a null StartDate with EndDate set to yesterday passes the first check and
            // fails the second.
            query.AppendLine("  AND (@Today >= ISNULL(secUserAuthority.StartDate, @Today))");
            query.AppendLine("  AND (@Today <= ISNULL(secUserAuthority.EndDate, @Today))");

            List<AuthorityM> authorityNames = new List<AuthorityM>();
            using (IDbConnection conn = new SqlConnection(_connectionString))
            {
                // DateTime.Today is the server's local date, unlike the UTC times used by the
                // reset-password methods.
                authorityNames = conn.Query<AuthorityM>(query.ToString(), new { UserCode = userCode, LocationCode = locationCode, Today = DateTime.Today }).ToList();
            }

            // Delegations are looked up only from the codes found directly, so a user with no
            // direct authority at this location gets no delegated ones either.
            List<int> delegeteAuthorityCodeLst = GetAuthorityDelegatedLst(authorityNames.Select(p => p.AuthorityCode).ToList());
            if (delegeteAuthorityCodeLst.Count > 0)
            {
                string authCodes = string.Join(",", delegeteAuthorityCodeLst);
                // These rows are read from AC_Authority alone, so IsDefault is not selected for
                // them.
                var q2 = $"SELECT AuthorityCode,Name,Arabic_Name,AuthoritySerial,AuthorityKind,ExternalAuthoritySerial, CAST(1 AS bit) AS IsDelegate FROM AC_Authority WHERE AuthorityCode IN ({authCodes} )";
                var authorityNames2 = DapperDataLayer.Query<AuthorityM>(_connectionString, q2, null).ToList();
                authorityNames.AddRange(authorityNames2);
            }
            return authorityNames;
        }

        /// <summary>
        /// Returns the codes of authorities that any given authority delegates to under an active
        /// delegation, meaning RowStatusCode 1 and today's date between FromDate and ToDate. Codes
        /// already in the list are excluded. For example, input 10 and 20 with active delegations
        /// 10→30 and 10→20 returns only 30. Null or empty input returns an empty list without
        /// querying.
        /// </summary>
        private List<int> GetAuthorityDelegatedLst(List<int> authorityCodeLst)
        {
            List<int> authorityDelegatedLst = new List<int>();
            if (authorityCodeLst != null && authorityCodeLst.Count > 0)
            {
                string authorityCodes = string.Join(",", authorityCodeLst);
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("AuthorityCodes", authorityCodes);
                var Q2 = @"SELECT AuthorityCode
                      FROM AC_AuthorityDelegation
                      WHERE RowStatusCode = 1
                        AND DelegatorAuthorityCode IN (" + authorityCodes + @")
                        AND AuthorityCode NOT IN (" + authorityCodes + @")
                        AND CAST(FromDate AS DATE) <= CAST(GETDATE() AS DATE)
                        AND CAST(ToDate   AS DATE) >= CAST(GETDATE() AS DATE)";
                authorityDelegatedLst = DapperDataLayer.Query<int>(_connectionString, Q2, null).ToList();
            }
            return authorityDelegatedLst;
        }
        /// <summary>
        /// Returns the user's default authority at the location whose date range covers today, as a
        /// one-element list. It returns null when no authority qualifies. Dates are compared on the
        /// date part of GETDATE().
        /// </summary>
        public List<AuthorityM> GetUserAuthoritiesByLocation(int userCode, byte locationCode)
        {
            string query = $@"SELECT TOP 1 a.AuthorityCode,a.AuthoritySerial, a.AuthorityKind, a.ExternalAuthoritySerial
                  FROM SecurityUserAuthority sua
                  INNER JOIN AC_Authority a
                      ON sua.AuthorityCode = a.AuthorityCode
                  WHERE
                      sua.SecurityUserCode = {userCode}
                      AND a.LocationCode = {locationCode}
                      AND sua.IsDefault = 1
                      AND (sua.StartDate IS NULL OR sua.StartDate <= CAST(GETDATE() AS DATE))
                      AND (sua.EndDate IS NULL OR sua.EndDate >= CAST(GETDATE() AS DATE));";

            var userAuthority = DapperDataLayer.Query<AuthorityM>(_connectionString, query, null).FirstOrDefault();

            if (userAuthority != null)
            {

                return new List<AuthorityM> { userAuthority };
            }

            return null;

        }
        /// <summary>
        /// Gathers what a location switch needs: the user's full authority list, the default
        /// authority and its code, and the location's AC and CEO authority codes. Any code that
        /// cannot be found is set to 0.
        /// </summary>
        public AdminCommRelatedData ChangeLocation(byte locationCode, int actionBy)
        {

            var relatedData = new AdminCommRelatedData()
            {
                UserAuthorityLst = GetUserAuthorityLst(actionBy, locationCode)
            };
            var UserAuthorities = GetUserAuthoritiesByLocation(actionBy, locationCode);
            relatedData.UserAuthorities = UserAuthorities;
            // With no default authority the list is null, so the null-conditional yields null and
            // ?? turns it into 0.
            relatedData.UserAuthorityCode = UserAuthorities?[0].AuthorityCode ?? 0;
            // ISNULL around the subquery always returns one row, which holds 0 when the location
            // has no authority of that kind.
            relatedData.ACAuthorityCode = DapperDataLayer.Query<int>(_connectionString, $"SELECT ISNULL((SELECT TOP 1 AuthorityCode FROM AC_Authority WHERE LocationCode = {locationCode} AND AuthorityKind = {(int)AuthorityKind.AC} ), 0)", null).FirstOrDefault();
            relatedData.CEOAuthorityCode = DapperDataLayer.Query<int>(_connectionString, $"SELECT ISNULL((SELECT TOP 1 AuthorityCode FROM AC_Authority WHERE LocationCode = {locationCode} AND AuthorityKind = {(int)AuthorityKind.CEO} ), 0)", null).FirstOrDefault();
            return relatedData;
        }
    }
}
