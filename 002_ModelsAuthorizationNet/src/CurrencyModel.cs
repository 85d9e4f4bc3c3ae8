/*
 * Data holder for a currency code with English and Arabic names.
 */
namespace Models.Authorization_Net
{
    public class CurrencyModel
    {
        public int CurrencyCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
