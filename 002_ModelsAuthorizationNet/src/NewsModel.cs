/*
 * Data holder for a news item: code, and name and description in both English and Arabic, plus a
 * nullable date and an active flag.
 */
using System;

namespace Models.Authorization_Net
{
    public class NewsModel
    {
        public int NewsCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Description { get; set; }
        public string Arabic_Description { get; set; }
        public DateTime? NewsDate { get; set; }
        public bool IsActive { get; set; }
    }
}
