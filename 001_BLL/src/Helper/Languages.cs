/*
 * Language codes; queries treat code 1 as selecting Arabic names.
 */
namespace BLL.Helper
{
    public enum Languages
    {
        Arabic =1,
        English =2
    }
}
