/*
 * Data holder for three minute totals, over, worked and short, all as doubles.
 */
namespace Models.Authorization_Net
{
    public class EmployeeOverTimeAttandaceDto
    {
        public double OverMinutes { get; set; }
        public double WorkMinutes { get; set; }
        public double ShortMinutes { get; set; }
    }
}
