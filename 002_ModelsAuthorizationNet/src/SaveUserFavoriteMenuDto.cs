/*
 * Data holder placing one menu item among a user's favorites at an order number, with a mobile
 * flag.
 */
namespace Models.Authorization_Net
{
    public class SaveUserFavoriteMenuDto
    {
        public int SecurityUserFavoriteMenuCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int SystemMenuCode { get; set; }
        public int OrderNo { get; set; }
        public bool IsMobile { get; set; }
    }
}
