/*
 * Data holder pairing an integer id with a date kept as text.
 */
namespace Models.Authorization_Net
{
    public class DateListModel
    {
        public int Id { get; set; }
        // yyyy/MM/dd
        public string StringDate { get; set; }
    }
}
