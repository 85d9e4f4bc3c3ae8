/*
 * Nests one enum of four vacation types numbered 1 to 4; the value 0 has no name.
 */
namespace Models.Authorization_Net
{
    public class Enums
    {
        public enum VacationTypesEnum
        {
            Annual_Leave = 1,
            Day_off = 2,
            Official_Holidays = 3,
            Other = 4
        }
    }
}
