/*
 * Carries a request type's numeric identifier, two names and an IsMobile flag.
 */
namespace Models.Authorization_Net
{
    public partial class RequestTypeDto
    {
        public int RequestTypeId { get; set; }
        public string RequestTypeName { get; set; }
        public string RequestTypeNameEn { get; set; }
        public  bool IsMobile { get; set; }

    }
}
