/*
 * Data holder for one favorite menu entry of a user, with its order number and the menu's English
 * and Arabic names.
 */
namespace Models.Authorization_Net
{
    public class UserFavoriteMenuDto
    {
        public int SecurityUserFavoriteMenuCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int SystemMenuCode { get; set; }
        public int OrderNo { get; set; }
        public string SystemMenuName { get; set; }
        public string SystemMenuNameAr { get; set; }
    }
}
