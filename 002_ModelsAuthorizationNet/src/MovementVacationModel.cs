/*
 * Holds a vacation movement row: employee, vacation code, date range, stored day count, type name
 * and colour values. ToDate may be null, while FromDate may not.
 */
using System;


namespace Models.Authorization_Net
{
    public class MovementVacationModel

    {
        public double Serial { get; set; }
        public int EmployeeCode { get; set; }
        public byte? VacationCode { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string FromDateHijri { get; set; }
        public string ToDateHijri { get; set; }
        public string Comment { get; set; }
        public double? DaysCount { get; set; }
        public string VacationTypeName { get; set; }
               
        public string MyColor { get; set; }
        /// <summary>
        /// C# is case-sensitive, so MYColor (a double) and MyColor (a string) are distinct
        /// properties.
        /// </summary>
        public double MYColor { get; set; }
    }
}
