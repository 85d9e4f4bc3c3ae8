/*
 * Data holder pairing a notification type code and subject with a count.
 */
namespace Models.Authorization_Net
{
    public class NotificationCountModel
    {
        public int NotificationTypeCode { get; set; }
        public int NotificationsCount { get; set; }
        public string Subject { get; set; }
    }
}
