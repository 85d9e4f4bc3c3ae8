/*
 * Data holder for one notification as seen by one user: type, subject, body, creation date, a read
 * flag, and the per-user code and the user's full name.
 */
using System;

namespace Models.Authorization_Net
{
    public class NotificationModel
    {
        public int NotificationCode { get; set; }
        public int NotificationTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime? CreationDate { get; set; }
        public bool UserReading { get; set; }
        public int NotificationUserCode { get; set; }
        public string UserFullName { get; set; }
    }
}
