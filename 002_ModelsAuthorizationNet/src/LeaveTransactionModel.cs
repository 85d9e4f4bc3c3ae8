using System;


namespace Models.Authorization_Net
{
    /// <summary>
    /// Leave entry that also carries the scheduler fields Title, Start, End and the recurrence
    /// data, so one object serves both the leave record and a calendar event.
    /// </summary>
    public class LeaveTransactionModel
    {
        /// <summary>
        /// Serial is a double, so comparing serials for equality relies on exact floating values.
        /// </summary>
        public double Serial { get; set; }
        public int EmployeeCode { get; set; }
        public byte? VacationCode { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string FromDateHijri { get; set; }
        public string ToDateHijri { get; set; }
        public string Comment { get; set; }
        public double? DaysCount { get; set; }
        public string AddBy { get; set; }
        public DateTime? AddDate { get; set; }
        public string LastChangeBy { get; set; }
        public DateTime? ChangeDate { get; set; }
        public double? VacationRequestSerial { get; set; }
        public byte? MainType { get; set; }
        public bool? Return { get; set; }
        public bool? RequiredReturnNotification { get; set; }
        public bool? FCClosed { get; set; }
        public int? VacationStatusCode { get; set; }




        public string VacationName { get; set; }
        public string VacationNameAR { get; set; }
        public string VacationNameEN { get; set; }
        /// <summary>
        /// The main heading of the appointment.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The detailed description of the event.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime Start { get; set; }

       
        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime End { get; set; }
        /// <summary>
        /// Kept apart from Start; setting one does not update the other.
        /// </summary>
        public DateTime StartWithTime { get; set; }
        public bool IsAllDay { get; set; }
        /// <summary>
        /// Get or sets the start timezone.
        /// </summary>
        public string StartTimezone { get; set; }

        /// <summary>
        /// Gets or sets the end timezone.
        /// </summary>
        public string EndTimezone { get; set; }

        /// <summary>
        /// Get the recurrence pattern of event.
        /// </summary>
        public string RecurrenceRule { get; set; }

        /// <summary>
        /// Gets or sets the recurrence IDs of an event which is used to define the relation between events in a recurrence series.
        /// </summary>
        public string RecurrenceException { get; set; }

        /// <summary>
        /// MyColor and MYColor differ only in case, which C# allows but case-insensitive
        /// serializers or binders can treat as the same name.
        /// </summary>
        public string MyColor { get; set; }

        public double MYColor { get; set; }
        public double VacColor { get; set; }




    }
}
