/*
 * Holds three integer codes, its own SystemMenuModuleCode plus a SystemMenuCode and an
 * AppModuleCode, with no behaviour.
 */
using System.Web;

namespace Models.Authorization_Net
{
    public class SystemMenuModuleModel
    {
        public int SystemMenuModuleCode { get; set; }
        public int SystemMenuCode { get; set; }
        public int AppModuleCode { get; set; }
    }
}
