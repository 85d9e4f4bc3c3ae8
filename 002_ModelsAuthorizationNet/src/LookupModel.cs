/*
 * Data holder for a code with an English and an Arabic name.
 */
namespace Models.Authorization_Net
{
    public class LookupModel
    {
        public int Code { get; set; }
        public string Name { get; set; }
        public string LookupNameAr { get; set; }
    }
}
