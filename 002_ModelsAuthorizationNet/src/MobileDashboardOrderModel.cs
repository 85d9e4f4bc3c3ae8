/*
 * Data holder placing one dashboard id at an order number for one user.
 */
namespace Models.Authorization_Net
{
    public class MobileDashboardOrderModel
    {
        public int MobileDashboardOrderCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int DashboardID { get; set; }
        public int OrderNo { get; set; }
    }
}
