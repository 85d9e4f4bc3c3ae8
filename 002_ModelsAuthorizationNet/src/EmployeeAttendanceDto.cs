/*
 * Holds attendance values for an employee code and a date as settable properties, plus two
 * read-only properties computed from them. WorkingHour turns WorkMinutes into an hours and minutes
 * string, and TotalMinutes adds the two permission minute totals. Nothing is checked or computed
 * when a value is assigned. Both derived values are worked out again on every read, from whatever
 * the other properties hold at that moment.
 */
using System;

namespace Models.Authorization_Net
{
    public class EmployeeAttendanceDto
    {
        public int EmployeeCode { get; set; }
        public DateTime Date { get; set; }





        public double WorkMinutes { get; set; }
        /// <summary>
        /// This value is never stored. The "00" format only pads to at least two digits, so 6000
        /// minutes give "100:00" and the hours part can grow past two characters.
        /// </summary>
        public string WorkingHour
        {
            get
            {
                // Same hours and minutes split as TimeAttendanceModel: 135 gives "02:15", and
                // 179.7 gives "03:00".
                var minutes = Math.Round(WorkMinutes, MidpointRounding.AwayFromZero);
                return string.Format("{0}:{1}", 
                    ((int)(minutes - (minutes % 60)) / 60).ToString("00"), (minutes - ((int)(minutes - (minutes % 60)) / 60) * 60).ToString("00"));
            }
        }
       public string AcTimeIn { get; set; }
        public string AcTimeOut { get; set; }
        public Nullable<int> ComeLateMinutes { get; set; }
        public Nullable<int> LeaveEarlyMinutes { get; set; }
        public Nullable<double> ShortMinutes { get; set; }
        public string TimeIn2 { get; set; }
        public string TimeOut2 { get; set; }
        public int VacationCode { get; set; }
        public string VacationTypeName { get; set; }
        public string DateHijri { get; set; }
        public string PermLateComeNameAr { get; set; }
        public string PermLateComeNameEn { get; set; }
        public Nullable<int> PermLateComeTotalMinutes { get; set; }
        public string PermEarlyLeaveNameAr { get; set; }
        public string PermEarlyLeaveNameEn { get; set; }
        public Nullable<int> PermEarlyLeaveTotalMinutes { get; set; }
        
        public double OverMinutes { get; set; }

        public double MYColor { get; set; }

        public Nullable<int> EarlyLeaveTimePermissionCode { get; set; }
        public Nullable<int> LateComeTimePermissionCode { get; set; }
        public Nullable<int> DVacationCode { get; set; }
        public string EmployeeName { get; set; }


        /// <summary>
        /// This is derived on read, unlike the stored TotalMinutes in TimeAttendanceModel, so it
        /// cannot be assigned.
        /// </summary>
        public Nullable<int> TotalMinutes
        {
            get
            {
                // Both totals must be present. For example, 30 late-come minutes with no
                // early-leave total gives null, not 30.
                if (this.PermLateComeTotalMinutes != null && this.PermEarlyLeaveTotalMinutes != null)
                    return (this.PermLateComeTotalMinutes) + (this.PermEarlyLeaveTotalMinutes);
                else
                    return null;
            }
        }
       
    }
}
