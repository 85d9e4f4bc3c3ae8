/*
 * Holds one time record for an employee: a code and name, a date, a time kept as a string, an
 * InOut string and a second DateTime, MDT. Nothing ties MyDate, MyTime and MDT together.
 */
using System;
using System.Web;

namespace Models.Authorization_Net
{
    public class TimeCheckInOutPureDataModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public DateTime MyDate { get; set; }
        public string MyTime { get; set; }
        public string InOut { get; set; }
        public string MyDateHijri { get; set; }
        public DateTime MDT { get; set; }
    }
}
