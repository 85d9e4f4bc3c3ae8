/*
 * Data holder tying an employee code and vacation type name to one date, kept as DateTime and as
 * Hijri text.
 */
using System;

namespace Models.Authorization_Net
{
    public class AbsentDaysCountDto
    {
        public int EmployeeCode { get; set; }
        public string DateHijri { get; set; }
        public DateTime Date { get; set; }
        public string VacationTypeName { get; set; }
    }
}
