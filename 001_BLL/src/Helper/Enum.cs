namespace BLL.Helper
{
    public class Enum
    {
        /// <summary>Module ENUM</summary>
        public enum SystemModules
        {
            /// <summary>
            ///     <para>Workflow</para>
            /// </summary>
            Workflow = 1,
            /// <summary>
            ///     <para>Admin Communications</para>
            /// </summary>
            AdminComm = 2,
            /// <summary>
            ///     <para>Archive</para>
            /// </summary>
            Archive = 3,
            /// <summary>
            ///     <para>Recruitment</para>
            /// </summary>
            Recruitment = 4,
            /// <summary>
            ///     <para>Dashboard</para>
            /// </summary>
            Dashboard = 5,
            /// <summary>
            ///     <para>General</para>
            /// </summary>
            General = 6,
            /// <summary>
            ///     <para>Housing</para>
            /// </summary>
            Housing = 7,
            /// <summary>
            ///     <para>Performance Evaluation</para>
            /// </summary>
            Appraisal = 8,
            /// <summary>
            ///     <para>Consolidated Dashboard</para>
            /// </summary>
            ConsolidatedDashboard = 9,
            /// <summary>Budget</summary>
            Budget = 10,
            /// <summary>
            ///     <para>Attendance</para>
            /// </summary>
            Attendance = 11,
            /// <summary>
            ///     <para>Inventory</para>
            /// </summary>
            Inventory = 12,
            /// <summary>Notifications Services</summary>
            NotificationsServices = 13,
            Meetings = 15,
            /// <summary>
            ///     <para>Academic Workflow</para>
            /// </summary>
            WorkflowAcademic = 16,
            /// <summary>
            ///     <para>Purchases</para>
            /// </summary>
            Purchases = 17,
            /// <summary>
            ///     <para>General Ledger</para>
            /// </summary>
            GenerlLedger = 18,
            /// <summary>
            /// Training
            /// </summary>
            Training = 20,
            /// <summary>
            /// Personal
            /// </summary>
            Personal = 22
        }

        /// <summary>System Menu Parents ENUM</summary>
        public enum SystemMenuParent
        {
            /// <summary>
            /// Values are persisted menu parent identifiers and must not be renumbered.
            /// </summary>
            Request = 1,
            Signature = 2,
            HR = 3,
            AdminComm = 4
        }

        /// <summary>Final Authority Kind</summary>
        public enum AuthorityKindEnum
        {
            /// <summary>
            ///     <para>CEO</para>
            /// </summary>
            CEO = 1,
            /// <summary>
            ///     <para>AC</para>
            /// </summary>
            AC = 2,
            /// <summary>
            ///     <para>Other</para>
            /// </summary>
            Other = 3
        }
        /// <summary>
        /// various types of email notification templates codes.
        /// these code are used to load templates and sent emails.
        /// </summary>
        public enum EmailTemplateCodes
        {
            /// <summary>
            /// this code refers to a template created for sending data when adding new
            /// transaction from workflow module
            /// </summary>
            NewTransactionNotification = 1,
            /// <summary>
            /// this code refers to a template created for sending data when CEO reffered a transaction
            /// from workflow module
            /// </summary>
            CEOTransactionReferralNotification = 2,
            /// <summary>
            /// this code refers to a template created for sending data when receiving new transaction
            /// in incoming transaction menu by assigned user
            /// from workflow module
            /// </summary>
            IncomingTransactionNotification = 4,
            /// <summary>
            /// this code refers to a template created for sending data when adding new
            /// reply from Tadawol module
            /// </summary>
            NewReplyNotification = 5,
            /// <summary>
            /// this code refers to a template created for sending data when CEO reffered a reply
            /// from Tadawol module
            /// </summary>
            CEOReplyReferralNotification = 6,
            /// <summary>
            /// this code refers to a template created for sending data when receiving new reply
            /// in incoming reply menu by assigned user
            /// from Tadawol module
            /// </summary>
            IncomingReplyNotification = 8,
            /// <summary>
            /// this code refers to a template created for sending data when a user (not CEO) asked for update a transaction
            /// from workflow module
            /// </summary>
            RequestTransactionUpdateNotification = 9,
            /// <summary>
            /// this code refers to a template created for sending data when a user (not CEO) asked for update a reply
            /// from Tadawol module
            /// </summary>
            RequestReplyUpdateNotification = 10,
            /// <summary>
            /// this code refers to a template created for sending data when CEO updated a transaction
            /// from workflow module
            /// </summary>
            TransactionUpdateNotification = 11,
            /// <summary>
            /// this code refers to a template created for sending data when CEO updated a reply
            /// from Tadawol module
            /// </summary>
            ReplyUpdateNotification = 12,
            /// <summary>
            /// this code refers to a template created for sending data when 
            /// an employee looking to know about status of a previous request 
            /// and sent notification to a user in employee's admin chain
            /// </summary>
            EnquiryAboutTransaction = 160,
            /// <summary>
            /// These codes are likewise looked up as template identifiers.
            /// </summary>
            ForgotPassword = 477,
            ResetpasswordRandom = 496,
            SendEmployeeSurvey = 505
        }

        /// <summary>Password Checking Enum</summary>
        public enum PasswordCheck
        {
            /// <summary>
            ///     <para>Characters</para>
            /// </summary>
            Characters = 1,
            /// <summary>
            ///     <para>Number</para>
            /// </summary>
            Number = 2,
            /// <summary>
            ///     <para>Symbols</para>
            /// </summary>
            Symbols = 3
        }

        /// <summary> Random Password Status</summary>
        public enum RandomPasswordStatus
        {
            /// <summary>
            ///     <para>Default</para>
            /// </summary>
            Default = 0,
            /// <summary>
            ///     <para>NeedToResetPassword</para>
            /// </summary>
            NeedToResetPassword = 1,
            /// <summary>
            ///     <para>PasswordResetByAdmin</para>
            /// </summary>
            PasswordResetByAdmin = 2,
            /// <summary>
            ///     <para>LoginAndChangedPassword</para>
            /// </summary>
            LoginAndChangedPassword = 3,
            /// <summary>
            ///     <para>FailSendEmailResetPassword</para>
            /// </summary>
            FailSendEmailResetPassword = 4
        }
        /// <summary>
        /// Profiles Balance Calculation Period enum
        /// </summary>
        public enum ProfileBalanceCalcPeriod
        {
            /// <summary>
            /// Values refer to stored lookup codes, not to month counts.
            /// </summary>
            CurrentMonthEnd = 54,
            YearEnd = 55,
            ContractEnd = 62,
            ClosingMonthEnd = 104
        }
        public enum QualificationsReadenum
        {
            /// <summary>
            /// These values are passed on as read option codes.
            /// </summary>
            EmployeeEducationData = 90,
            EmployeeEducationFullData = 91
        }
    }
}
