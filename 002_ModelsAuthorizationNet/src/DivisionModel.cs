/*
 * Data holder for a division code and name, both strings.
 */
namespace Models.Authorization_Net
{
    public class DivisionModel
    {
        public string DivisionCode { get; set; }
        public string DivisionName { get; set; }
    }
}
