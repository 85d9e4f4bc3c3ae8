/*
 * Extends a menu entry with a list of child entries, which the constructor sets to an empty list
 * so it is never null at creation.
 */
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class SystemMenuParentDto : SystemMenuDto
    {
        public SystemMenuParentDto()
        {
            SystemMenus = new List<SystemMenuDto>();
        }

        public List<SystemMenuDto> SystemMenus { get; set; }
    }
}
