/*
 * Data holder wrapping a list of SystemMenuParentDto; the list starts null.
 */
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class SystemMenuModel
    {
        public List<SystemMenuParentDto> SystemMenuParent { get; set; }
    }
}
