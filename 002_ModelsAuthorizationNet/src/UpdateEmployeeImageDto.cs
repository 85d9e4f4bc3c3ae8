/*
 * Carries an employee code and a FileBase64 string, and nothing here decodes or checks that
 * string.
 */
namespace Models.Authorization_Net
{
    public class UpdateEmployeeImageDto
    {
        public int EmployeeCode { get; set; }
        public string FileBase64 { get; set; }
    }
}
