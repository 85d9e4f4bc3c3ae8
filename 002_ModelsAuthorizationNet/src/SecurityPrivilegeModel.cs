/*
 * Holds a privilege entry with Arabic and English descriptions; SystemMenuCode and PrivilegeType
 * are nullable, while ID is not.
 */
namespace Models.Authorization_Net
{
    public class SecurityPrivilegeModel
    {
        public int ID { get; set; }
        public string DescriptionAR { get; set; }
        public string DescriptionEN { get; set; }
        public int? SystemMenuCode { get; set; }
        public byte? PrivilegeType { get; set; }



    }
}
