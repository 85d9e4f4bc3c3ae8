/*
 * Holds the signed-in user's session state: identity, language and display settings, token and
 * expiry, and lists of employees, sections, departments, divisions, locations, privileges and
 * request types. The constructor creates every list except LabelsName as empty. Code can therefore
 * add to or enumerate those lists without a null check. LabelsName stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;


namespace Models.Authorization_Net
{
    public class LoggedUser
    {

        public string UserName { get; set; }
        public int UserCode { get; set; }
        public string Lang { get; set; }
        public string MobileLang { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string UserImage { get; set; }
        /// <summary>
        /// EmployeeCode is nullable, unlike UserCode, so a user without a linked employee code
        /// keeps null.
        /// </summary>
        public int? EmployeeCode { get; set; }
        public string SectionCode { get; set; }
        public string DepartmentCode { get; set; }
        /// <summary>
        /// LocationCode is a non-nullable byte, so it reads 0 until set; each entry in
        /// UserLocations carries its own byte code.
        /// </summary>
        public byte LocationCode { get; set; }
        public bool IsShowHijriDate { get; set; }
        public bool AttendanceByProject { get; set; }
        public bool WorkByOfflineFingerPrint { get; set; }
        public bool AttendByMobile { get; set; }
        public List<int> UserEmployees { get; set; }
        public List<string> UserSections { get; set; }
        public List<string> UserDepartments { get; set; }
        public List<string> UserDivisions { get; set; }
        public List<int> UserEmployeesFullOption { get; set; }
        public List<RequestTypeDto> RequestTypes { get; set; }
        public List<int> UserPrivileges { get; set; }
        public List<SecurityUserLocationModel> UserLocations { get; set; }

        public string Token { get; set; }
        /// <summary>
        /// ExpiresOn is nullable, so null means no expiry has been recorded alongside Token.
        /// </summary>
        public DateTime? ExpiresOn { get; set; }
        public string CountryCode { get; set; }
        public bool HasWhatsAppService { get; set; }
        public bool HideGeneralInformationData { get; set; }
        public bool IsGeneralPassword { get; set; }
        public bool IsSendMail { get; set; }
        /// <summary>
        /// SecurityLevel is a byte? here but an int on SecurityUserModel. Copying it across needs
        /// an explicit cast, which wraps values above 255 in an unchecked context.
        /// </summary>
        public byte? SecurityLevel { get; set; }
        public string MobileSkin { get; set; }
        public List<LabelsNameDto> LabelsName { get; set; }

        public int MonthOfEndYear { get; set; }
        public bool HideTotalAttendanceDetail { get; set; }
        public bool RoundSalaryDetailsToInteger { get; set; }

        /// <summary>
        /// The lists have public setters, so a caller can still replace any of them with null after
        /// construction.
        /// </summary>
        public LoggedUser()
        {
            UserEmployeesFullOption = new List<int>();
            UserEmployees = new List<int>();
            RequestTypes = new List<RequestTypeDto>();
            UserSections = new List<string>();
            UserDepartments = new List<string>();
            UserDivisions = new List<string>();
            UserLocations = new List<SecurityUserLocationModel>();
            UserPrivileges = new List<int>();
        }
    }

    /// <summary>
    /// Two login-state flags, both false on a new instance.
    /// </summary>
    public class ValidateLogin
    {
        public bool ChangeDefaultPassword { get; set; }
        public bool IsFirstLogin { get; set; }
    }





}
