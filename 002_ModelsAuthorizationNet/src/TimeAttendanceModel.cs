/*
 * Holds attendance figures for an employee code and a date as settable properties. WorkingHour is
 * the only computed member, and it reformats WorkMinutes as an hours and minutes string on every
 * read. Unlike EmployeeAttendanceDto, TotalMinutes here is a stored value, so it holds whatever
 * was assigned rather than a sum.
 */
using System;
using System.Web;

namespace Models.Authorization_Net
{
    public class TimeAttendanceModel
    {

        public DateTime Date { get; set; }

        public string AcTimeIn { get; set; }
        public string AcTimeOut { get; set; }
        public string TimeIn2 { get; set; }
        public string TimeOut2 { get; set; }


        public Nullable<int> ComeLateMinutes { get; set; }
        public Nullable<int> OutEarlyMinutes { get; set; }
        public Nullable<int> LeaveEarlyMinutes { get; set; }

        public string Arabic_Name { get; set; }
        public string Name { get; set; }
        public string DateHijri { get; set; }
        /// <summary>
        /// Counts of 6000 minutes or more give three-digit hours such as "100:00", because the "00"
        /// format only pads to two digits.
        /// </summary>
        public string WorkingHour
        {
            get
            {
                // Hours are the whole hours in WorkMinutes and minutes are the remainder, so 135
                // gives "02:15". WorkMinutes is first rounded to whole minutes, so 179.7 gives
                // "03:00".
                var minutes = Math.Round(WorkMinutes, MidpointRounding.AwayFromZero);
                return string.Format("{0}:{1}", 
                    ((int)(minutes - (minutes % 60)) / 60).ToString("00"), (minutes - ((int)(minutes - (minutes % 60)) / 60) * 60).ToString("00"));
            }
        }
        /// <summary>
        /// WorkingHour reads this on each get, so changing it changes the formatted string straight
        /// away.
        /// </summary>
        public double WorkMinutes { get; set; }

        public Nullable<int> TotalMinutes { get; set; }
        public int EmployeeCode { get; set; }
        public Nullable<double> ShortMinutes { get; set; }


        public double OverMinutes { get; set; }
        public int VacationCode { get; set; }
        /// <summary>
        /// Year and Month are set on their own, and nothing here keeps them in line with Date.
        /// </summary>
        public int Year { get; set; }
        public int Month { get; set; }
        public int TimePermissionCode { get; set; }
        public int PenaltyCode { get; set; }

        public string VacationNameAR{ get; set; }
        public string VacationNameEN { get; set; }
        public double MYColor { get; set; }
    }
}
