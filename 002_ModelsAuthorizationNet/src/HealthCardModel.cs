/*
 * Data holder for one employee's card: number, issue place, and nullable issue and expiry dates.
 */
using System;

namespace Models.Authorization_Net
{
    public class HealthCardModel
    {
        public int EmployeeCode { get; set; }
        public string CardNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string IssuePlace { get; set; }
    }
}
