/*
 * Data holder for one logged notification: employee code and name, an optional sender, the
 * creation date, the message text, and a template type code with its name.
 */
using System;

namespace Models.Authorization_Net
{
    public class NotificationServiceLogModel
    {
        public int NotificationServiceLogCode { get; set; }
        public int EmployeeCode { get; set; }
        public int? SendBy { get; set; }
        public DateTime? CreationDate { get; set; }
        public string Message { get; set; }
        public int NotificationTemplateTypeCode { get; set; }
        public string NotificationTemplateTypeName { get; set; }
        public string EmployeeName { get; set; }
    }
}
