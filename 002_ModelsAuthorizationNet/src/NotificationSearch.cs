/*
 * Search filter for one user's notifications; the type, the creation-date range and the read
 * status may each be left null.
 */
using System;

namespace Models.Authorization_Net
{
    public class NotificationSearch
    {
        public int UserCode { get; set; }
        public int? NotificationTypeCode { get; set; }
        public DateTime? FromCreationDate { get; set; }
        public DateTime? ToCreationDate { get; set; }
        // 1 read only, 0 unread only, null all.
        public int? ReadingStatus { get; set; }
    }
}
