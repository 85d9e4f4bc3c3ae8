/*
 * Data holder for a year and a period number, the period held as a byte (0 to 255).
 */
namespace Models.Authorization_Net
{
    public class ClosingModel
    {
        public int PYear { get; set; }
        public byte period { get; set; }
    }
}
