/*
 * Pairs a byte vacation code, limited to 0–255, with two names.
 */
namespace Models.Authorization_Net
{
    public partial class VacationTypeModel
    {
      
        public byte VacationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }

    }
}
