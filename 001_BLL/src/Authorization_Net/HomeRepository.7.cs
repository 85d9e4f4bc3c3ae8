/*
 * Reads and updates home-area data through Dapper. It builds privilege-page menu trees from the
 * SystemMenu table, lists active news, counts and lists a user's notifications and marks them
 * opened or read, and supports a forgot-password flow: it looks up users, generates six-digit
 * verification codes, stores them and checks them within a five-minute window. Each method runs
 * its queries through its own SqlConnection or through DapperDataLayer, using the class's
 * _connectionString. The notification methods share the NotificationUser flags:
 * GetActiveNotifications counts rows not yet opened, GetNotification sets IsOpened on what it
 * returns, and MarkNotificationAsRead sets IsReaded.
 */
using Dapper;
using Models.Authorization_Net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BLL.Authorization_Net
{
    public partial class HomeRepository
    {
        /// <summary>
        /// Builds a two-level menu (parents, each holding its child entries) for one of four fixed
        /// privilege-page groups chosen by parentId 1 to 4. Every query keeps only rows with
        /// IsVisible=1 and ShowInPrivilegePage=1, ordered by Sequence. Any other parentId runs no
        /// query and returns the freshly constructed model unchanged.
        /// </summary>
        public SystemMenuModel GetSystemMenubyParent(int parentId)
        {
            SystemMenuModel SystemMenu = new SystemMenuModel();
            try
            {


                // Groups 1, 2 and 4 load parents and a pool of children, then give each parent
                // only the children whose ParentID equals that parent's SystemMenuCode.
                if (parentId == 1)
                {
                    var parents = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where  ParentID in (29) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence");
                    var systemMenuChild = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where ParentID in (497,498,496,495) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    SystemMenu.SystemMenuParent = parents.ToList();
                    // A child in the pool whose ParentID matches no loaded parent is silently
                    // dropped, and a parent with no matching children keeps an empty SystemMenus
                    // list.
                    SystemMenu.SystemMenuParent.ForEach(p => p.SystemMenus.AddRange(systemMenuChild.Where(e => e.ParentID == p.SystemMenuCode)));
                }
                if (parentId == 2)
                {
                    var parents = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where ParentID in (108) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence");
                    var systemMenuChild = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where ParentID in (502,503,501,500) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    SystemMenu.SystemMenuParent = parents.ToList();
                    SystemMenu.SystemMenuParent.ForEach(p => p.SystemMenus.AddRange(systemMenuChild.Where(e => e.ParentID == p.SystemMenuCode)));
                }
                // Group 3 is assembled from several independent parent/child sets appended in a
                // fixed order. The first parent list becomes SystemMenuParent, and each later set
                // is added to the end with AddRange.
                if (parentId == 3)
                {
                    var parents = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (662) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence");
                    var systemMenuChild = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (700,701) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    SystemMenu.SystemMenuParent = parents.ToList();
                    // Unlike groups 1, 2 and 4, the children here are attached without a ParentID
                    // filter. Every loaded parent receives the whole child list, so the selected
                    // codes alone decide the pairing.
                    SystemMenu.SystemMenuParent.ForEach(p => p.SystemMenus.AddRange(systemMenuChild));
                    var parentsRec = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (47) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    var systemMenuChildRec = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where ParentID in (1001) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    // The parents are added to SystemMenuParent only after their children are
                    // attached. The result order is therefore the first set, then Rec, Survey,
                    // Attendance, Orientation and PMS.
                    parentsRec.ToList().ForEach(p => p.SystemMenus.AddRange(systemMenuChildRec));
                    SystemMenu.SystemMenuParent.AddRange(parentsRec);
                    var parentsSurvey = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (1185) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    var systemMenuChildSurvy = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (1198) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    parentsSurvey.ToList().ForEach(p => p.SystemMenus.AddRange(systemMenuChildSurvy));
                    SystemMenu.SystemMenuParent.AddRange(parentsSurvey);
                    var parentsAttendance = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (345) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    var systemMenuChildAttendance = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (1203) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    parentsAttendance.ToList().ForEach(p => p.SystemMenus.AddRange(systemMenuChildAttendance));
                    SystemMenu.SystemMenuParent.AddRange(parentsAttendance);
                    var parentsOrientation = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (544) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    var systemMenuChildOrientation = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (539) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    parentsOrientation.ToList().ForEach(p => p.SystemMenus.AddRange(systemMenuChildOrientation));
                    SystemMenu.SystemMenuParent.AddRange(parentsOrientation);
                    var parentsPMS = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (1094) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    var systemMenuChildPMS = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (1138,1174) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    parentsPMS.ToList().ForEach(p => p.SystemMenus.AddRange(systemMenuChildPMS));
                    SystemMenu.SystemMenuParent.AddRange(parentsPMS);
                }
                if (parentId == 4)
                {
                    var parents = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuParentDto>(_connectionString, "select * from SystemMenu where [SystemMenuCode] in (9) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence");
                    // Children are picked by SystemMenuCode but still matched by ParentID on the
                    // next lines. A selected code only appears if its ParentID equals the loaded
                    // parent's SystemMenuCode.
                    var systemMenuChild = DALTATO.Dapper.DapperDataLayer.Query<SystemMenuDto>(_connectionString, "select * from SystemMenu where SystemMenuCode in (15,16,44,386) and IsVisible=1 and ShowInPrivilegePage=1 order By Sequence").ToList();
                    SystemMenu.SystemMenuParent = parents.ToList();
                    SystemMenu.SystemMenuParent.ForEach(p => p.SystemMenus.AddRange(systemMenuChild.Where(e => e.ParentID == p.SystemMenuCode)));
                }
            }
            catch (Exception)
            {
                throw;
            }

            return SystemMenu;
        }
        /// <summary>
        /// Returns every News row flagged IsActive=1, in whatever order the database yields, since
        /// there is no ORDER BY.
        /// </summary>
        public List<NewsModel> GetNews()
        {

            return DALTATO.Dapper.DapperDataLayer.Query<NewsModel>(_connectionString, $" select * from News  where IsActive=1").ToList();
        }

        /// <summary>
        /// Produces the unopened-notification summary for a user: one entry per notification type,
        /// with the type list leaving out the email templates from GetExecludedTemplate.
        /// </summary>
        public GeneralNotificationModel GetActiveNotifications(int userCode)
        {
            var excecludedTemplate = GetExecludedTemplate();


            var notificationsInfo = GetNotifications(userCode, excecludedTemplate);
            // TotalCount is the sum of the per-type counts. For example, types with 3 and 2
            // unopened rows give 5, and an empty list gives 0.
            return new GeneralNotificationModel { Items = notificationsInfo, TotalCount = notificationsInfo.Select(x => x.NotificationsCount).Sum() };
        }

        /// <summary>
        /// Converts the listed EmailTemplateCodes enum members to their integer values so they can
        /// be compared with NotificationTypeCode in SQL.
        /// </summary>
        private static List<int> GetExecludedTemplate()
        {
            return new List<BLL.Helper.Enum.EmailTemplateCodes> {
                    BLL.Helper.Enum.EmailTemplateCodes.NewTransactionNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.CEOTransactionReferralNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.IncomingTransactionNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.NewReplyNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.CEOReplyReferralNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.IncomingReplyNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.RequestTransactionUpdateNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.RequestReplyUpdateNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.TransactionUpdateNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.ReplyUpdateNotification,
                    BLL.Helper.Enum.EmailTemplateCodes.EnquiryAboutTransaction
            }.Select(p => (int)p).ToList();
        }

        /// <summary>
        /// Groups the user's unopened NotificationUser rows by notification type, giving a count
        /// and a subject per type. Rows whose type is in the excluded list are left out.
        /// </summary>
        private List<NotificationCountModel> GetNotifications(int userCode, List<int> excludedEmailTemplateCodes)
        {
            // The codes are passed as one comma-separated string, for example "5,7,9". The query
            // splits it back into rows with dbo.f_split, so the whole list travels as a single
            // parameter.
            var excludedEmailTemplateCodesStr = string.Join(",", excludedEmailTemplateCodes);

            var query = new StringBuilder();
            query.AppendLine(" SELECT ");
            query.AppendLine(" n.NotificationTypeCode,  ");
            query.AppendLine(" COUNT(*) AS NotificationsCount, ");
            // Subject comes from the template name, using Arabic_Name when langCode is 1 and Name
            // otherwise. MAX collapses the joined name to one value per group, and a type with no
            // template row (LEFT JOIN) gets a null subject.
            query.AppendLine(" MAX(case when @langCode = 1 then et.Arabic_Name  else et.Name  end ) AS Subject");
            query.AppendLine(" FROM NotificationUser nu");
            query.AppendLine(" INNER JOIN Notification n ON nu.NotificationCode = n.NotificationCode");
            query.AppendLine(" LEFT JOIN EmailTemplateType et ON n.NotificationTypeCode = et.EmailTemplateTypeCode");
            query.AppendLine(" WHERE nu.UserCode = @userCode ");
            query.AppendLine(" AND nu.IsOpened = 0");
            query.AppendLine(" AND n.NotificationTypeCode NOT IN (SELECT val FROM dbo.f_split(@excludedCodes, ','))");
            query.AppendLine(" GROUP BY n.NotificationTypeCode");
            query.AppendLine(" ORDER BY n.NotificationTypeCode");

            using (IDbConnection con = new SqlConnection(_connectionString))
            {
                return con.Query<NotificationCountModel>(query.ToString(), new
                {
                    langCode = langId,
                    userCode = userCode,
                    excludedCodes = excludedEmailTemplateCodesStr
                }).ToList();
            }
        }

        /// <summary>
        /// Lists the user's notifications, newest first, applying only the filters that are set in
        /// search. It then marks every returned row as opened, which removes them from the counts
        /// in GetNotifications.
        /// </summary>
        public List<NotificationModel> GetNotification(NotificationSearch search)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(_connectionString))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine("  SELECT   n.NotificationCode,n.NotificationTypeCode, n.Subject, n.Body, n.CreationDate , nu.IsReaded as UserReading,nu.NotificationUserCode ");
                    query.AppendLine("  ,case when @langCode = 1 then sec.Arabic_Name  else sec.Name  end as UserFullName ");
                    query.AppendLine("  FROM  NotificationUser nu  ");
                    query.AppendLine("  INNER JOIN Notification n ON nu.NotificationCode = n.NotificationCode  ");
                    query.AppendLine(" INNER JOIN SecurityUser sec ON sec.SecurityUserCode = nu.UserCode  ");
                    query.AppendLine(" WHERE  nu.UserCode = @UserCode ");
                    // Each optional filter adds its condition only when the value is non-null.
                    // Dapper still receives all the named values, and unused ones are ignored by
                    // the SQL text.
                    if (search.NotificationTypeCode != null)
                    {
                        query.AppendLine("and n.NotificationTypeCode=@NotificationTypeCode");
                    }
                    if (search.FromCreationDate != null)
                    {
                        query.AppendLine("and n.CreationDate>=@FromCreationDate");
                    }
                    if (search.ToCreationDate != null)
                    {
                        query.AppendLine("and n.CreationDate<=@ToCreationDate");
                    }
                    // ReadingStatus 1 keeps read rows and 0 keeps unread rows. Any other value, or
                    // null, applies no read filter, and the condition is written as a literal, so
                    // it needs no parameter.
                    if (search.ReadingStatus != null && search.ReadingStatus == 1)
                    {
                        query.AppendLine("and nu.IsReaded=1");
                    }
                    else if (search.ReadingStatus != null && search.ReadingStatus == 0)
                    {
                        query.AppendLine("and nu.IsReaded=0");
                    }

                    query.AppendLine("   ORDER BY n.CreationDate desc ,n.NotificationTypeCode");

                    // UserFullName is the name of the SecurityUser who received the notification,
                    // in Arabic when langCode is 1.
                    var notifications= con.Query<NotificationModel>(query.ToString(), new { langCode = langId,search.UserCode,search.NotificationTypeCode,search.FromCreationDate,search.ToCreationDate }).ToList();
                    var notificationIds = notifications.Select(x => x.NotificationUserCode).ToList();
                    var notificationIdsStr = string.Join(",", notificationIds);

                    // The returned NotificationUserCode values are joined into one comma-separated
                    // string and split in SQL. The update runs on the same open connection after
                    // the list has been fully read with ToList.
                    var updateQuery = "UPDATE NotificationUser SET IsOpened = 1 WHERE  NotificationUserCode IN(SELECT val FROM dbo.f_split(@ids, ','))";
                    con.ExecuteScalar<int>(updateQuery, new { ids = notificationIdsStr });
                    return notifications;

                }

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets IsReaded for either one NotificationUser row or all of a user's rows of one
        /// notification type. A given notificationUserCode takes precedence, and
        /// notificationTypeCode is considered only when it is null.
        /// </summary>
        public void MarkNotificationAsRead(int userCode, int? notificationUserCode, int? notificationTypeCode)
        {
            using (IDbConnection con = new SqlConnection(_connectionString))
            {
                string query = string.Empty;
                object parameters = null;
                if (notificationUserCode != null)
                {
                    // This branch does not filter by userCode, so the single row is identified by
                    // notificationUserCode alone.
                    query = "UPDATE NotificationUser SET IsReaded = 1 WHERE  NotificationUserCode=@notificationUserCode";
                    parameters = new { notificationUserCode };
                }
                else if (notificationTypeCode != null)
                {
                    // First collects the user's NotificationUser codes for that type, then updates
                    // them in one statement by passing the codes as a comma-separated list split
                    // by dbo.f_split.
                    var queryIds = new StringBuilder();
                    queryIds.AppendLine(" select NotificationUserCode  ");
                    queryIds.AppendLine(" from NotificationUser inner join Notification  ");
                    queryIds.AppendLine(" on Notification.NotificationCode=NotificationUser.NotificationCode ");
                    queryIds.AppendLine(" where UserCode=@userCode and NotificationTypeCode=@notificationTypeCode  ");
                    var notificationUserCodes = con.Query<int>(queryIds.ToString(), new { userCode, notificationTypeCode }).ToList();
                    var notificationIdsStr = string.Join(",", notificationUserCodes);
                    query = "UPDATE NotificationUser SET IsReaded = 1 WHERE  NotificationUserCode IN(SELECT val FROM dbo.f_split(@ids, ','))";
                    parameters = new { ids = notificationIdsStr };
                }
                con.ExecuteScalar<int>(query, parameters);

            }
        }
        /// <summary>
        /// Returns the first SecurityUser row with the given user name, or null when none matches.
        /// </summary>
        public SecurityUserModel GetUserByUserName(string userName)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(_connectionString))
                {
                    StringBuilder query = new StringBuilder();
                    query.AppendLine("SELECT * FROM SecurityUser");
                    query.AppendLine("WHERE UserName = @userName;");

                    return con.Query<SecurityUserModel>(query.ToString(), new
                    {
                        userName = userName
                    }).FirstOrDefault();

                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Produces a six-digit verification code from four bytes of a cryptographic random number
        /// generator.
        /// </summary>
        public int GetVercationCode()
        {
            int numero;
            using (var rng = new RNGCryptoServiceProvider())
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                // value % 899999 lies in 0..899998, so the result is always between 100000 and
                // 999998. For example, a value of 1,000,000 gives 1,000,000 % 899,999 = 100,001,
                // and the code is 200,001.
                numero = 100000 + (int)(value % 899999);
            }
            return numero;
        }
        /// <summary>
        /// Returns true when a matching code exists for the user that was created in the last five
        /// minutes and still has IsValidVercation = 0. Nothing is updated here, so the same code
        /// keeps passing until the window ends or that flag changes elsewhere.
        /// </summary>
        public bool CheckVercationCode(int vercationCode, int securityUserCode)
        {
            // The window is computed in UTC, so the stored CreationDate must also be UTC. For
            // example, a check at 10:07 UTC accepts codes created at 10:02 UTC or later.
            var thresholdTime = DateTime.UtcNow.AddMinutes(-5);

            using (IDbConnection con = new SqlConnection(_connectionString))
            {
                string query = " SELECT COUNT(*)  FROM SecurityUserForgotPassword WHERE VercationCode = @VercationCode AND SecurityUserCode = @SecurityUserCode  AND CreationDate >= @ThresholdTime  AND IsValidVercation = 0";
                return con.ExecuteScalar<int>(query, new { VercationCode = vercationCode, SecurityUserCode = securityUserCode, ThresholdTime = thresholdTime }) > 0;
            }
        }
        /// <summary>
        /// Inserts one forgot-password record from the given model, copying its CreationDate and
        /// IsValidVercation as given. It returns the affected-row count from Execute, which is 1
        /// when the insert succeeds.
        /// </summary>
        public int AddsecurityUserForgotPassword(SecurityUserForgotPasswordDto model)
        {
            string query = "INSERT INTO SecurityUserForgotPassword (SecurityUserCode, VercationCode, CreationDate, IsValidVercation) " +
                           " VALUES (@SecurityUserCode, @VercationCode, @CreationDate, @IsValidVercation)";

            using (IDbConnection con = new SqlConnection(_connectionString))
            {
                con.Open();
                return con.Execute(query, new
                {
                    SecurityUserCode = model.SecurityUserCode,
                    VercationCode = model.VercationCode,
                    CreationDate = model.CreationDate,
                    IsValidVercation = model.IsValidVercation
                });
            }
        }

    }
}
