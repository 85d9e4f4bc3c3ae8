/*
 * Data holder for one password-reset request: user code and name, a numeric code, its creation
 * time, a validity flag and an optional change deadline.
 */
using System;

namespace Models.Authorization_Net
{
    public class SecurityUserForgotPasswordDto
    {
        public int ForgotPasswordId { get; set; }
        public int SecurityUserCode { get; set; }
        public string UserName { get; set; }
        public int VercationCode { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsValidVercation { get; set; }
        public DateTime? ChangeValidUntilDate { get; set; }
    }
}
