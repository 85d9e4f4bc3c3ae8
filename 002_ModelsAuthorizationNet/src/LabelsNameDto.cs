/*
 * Declares a class with no members; its instances carry no data.
 */
namespace Models.Authorization_Net
{
    public class LabelsNameDto
    {
    }
}
