/*
 * Holds a location entry used in LoggedUser.UserLocations, with names in two languages and an
 * IsMainLocation flag.
 */
namespace Models.Authorization_Net
{
    public class SecurityUserLocationModel
    {
        public byte LocationCode { get; set; }
        public string LocationName { get; set; }
        public string LocationNameAr { get; set; }
        public bool IsMainLocation { get; set; }

    }
}
