/*
 * Data holder for a list of NotificationCountModel plus a total count that is not computed from
 * that list.
 */
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class GeneralNotificationModel
    {
        public List<NotificationCountModel> Items { get; set; }
        public int TotalCount { get; set; }
    }
}
