/*
 * Search filter with an employee id that always has a value, plus template type, sender and a
 * creation-date range that may each be left null.
 */
using System;

namespace Models.Authorization_Net
{
    public class EmployeeNotificationSearch
    {
        public int EmployeeId { get; set; }
        public int? NotificationTemplateTypeCode { get; set; }
        public int? SendByCode { get; set; }
        public DateTime? FromCreationDate { get; set; }
        public DateTime? ToCreationDate { get; set; }
    }
}
