/*
 * Salary band views. SalaryItemDetailModel holds a band's value and local value, an int effect, a
 * hide flag and a currency name. SalaryItemModel pairs an item's current and new value with a
 * status colour and an effect amount.
 */
namespace Models.Authorization_Net
{
    public class SalaryItemDetailModel
    {
        public int BandCode { get; set; }
        public string BandNameAr { get; set; }
        public string BandNameEn { get; set; }
        public double BandValue { get; set; }
        public double BandLocalValue { get; set; }
        /// <summary>
        /// SystemEffect is an int here, whereas the pay-slip line uses a bool? Effect.
        /// </summary>
        public int SystemEffect { get; set; }
        public bool IsHide { get; set; }
        public string CurrencyName { get; set; }
    }

    public class SalaryItemModel
    {
        public string ItemName { get; set; }
        public double? ItemValue { get; set; }
        public int BandCode { get; set; }
        /// <summary>
        /// NewItemValue and ItemValue are both nullable, and no difference between them is computed
        /// here.
        /// </summary>
        public double? NewItemValue { get; set; }
        public string StatusColor { get; set; }
        public double? EffectAmountValue { get; set; }      
    }
}
