/*
 * Holds a security user account: login name, password string, active and admin flags, language and
 * skin settings, group and employee links, and first-login and random-password state.
 */
namespace Models.Authorization_Net
{
    public class SecurityUserModel
    {
        public int SecurityUserCode { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsActive { get; set; }
        public bool IsAdmin { get; set; }

        public string Lang { get; set; }
        public string MobileLang { get; set; }

        public string Skin { get; set; }

        public string Name { get; set; }

        public string Arabic_Name { get; set; }

        public int SecurityGroupCode { get; set; }

        public bool IsEditable { get; set; }

        public string Email { get; set; }
        public bool RecieveEmailNotifications { get; set; }

        public string UserImage { get; set; }

        /// <summary>
        /// EmployeeCode is nullable, so an account can exist without a linked employee code.
        /// </summary>
        public int? EmployeeCode { get; set; }

        public int? UserTypeCode { get; set; }

        public int? DefaultMenuCode { get; set; }

        public int? MaxStorageSize { get; set; }
        /// <summary>
        /// SecurityLevel is an int here but a byte? on LoggedUser, so values above 255 do not fit
        /// there without wrapping.
        /// </summary>
        public int SecurityLevel { get; set; }
        public string SignaturePhoto { get; set; }
        public bool IsFirstLogin { get; set; }
        public bool AttendanceByProject { get; set; }
        public bool AttendByMobile { get; set; }
        public string MobileSkin { get; set; }
        /// <summary>
        /// RandomPasswordStatus is an int? that stays null unless supplied.
        /// </summary>
        public int? RandomPasswordStatus { get; set; }

    }
}
