using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class SystemMenuParentDto
    {
        public SystemMenuParentDto()
        {
            SystemMenus = new List<SystemMenuDto>();
        }

        public int SystemMenuCode { get; set; }
        public int? ParentID { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? Sequence { get; set; }
        public bool IsVisible { get; set; }
        public bool ShowInPrivilegePage { get; set; }
        public List<SystemMenuDto> SystemMenus { get; set; }
    }
}
