/*
 * Holds the profile of one security user: account identity and contact details, organization
 * names, hiring, contract and insurance dates with Hijri strings, and extended card fields. Two
 * read-only values are computed on each read. TotalBasicShare adds the two basic shares. Age is
 * measured from BirthDate against the local clock, so its value changes over time without any
 * setter being called.
 */
using System;

namespace Models.Authorization_Net
{
    public class MyProfileModel
    {
        public int SecurityUserCode { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string UserImage { get; set; }
        public string Email { get; set; }
        public string EMail2 { get; set; }
        /// <summary>
        /// EmpCode and EmployeeCode further down are separate int? properties, and nothing here
        /// keeps them equal.
        /// </summary>
        public int? EmpCode { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public DateTime? BirthDate { get; set; }
        public string BirthDateHijri { get; set; }
        public string Org5Name { get; set; }
        public string Org4Name { get; set; }
        public string DivisionName { get; set; }
        public string DepartmentName { get; set; }
        public string SectionName { get; set; }
        public string LevelName { get; set; }
        public string GeneralTypeName { get; set; }
        public string Location { get; set; }
        public string Position { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDateHijri { get; set; }
        /// <summary>
        /// A double holds integers exactly only up to 2^53, and leading zeros are not kept.
        /// </summary>
        public double? InsuranceNumber { get; set; }
        public double? MaxBasic { get; set; }
        public double? BasicEmployeeShare { get; set; }
        public double? BasicCompanyShare { get; set; }
        /// <summary>
        /// This uses lifted nullable addition. For example, 100 and 50 give 150, but if either
        /// share is null the result is null, not the other share.
        /// </summary>
        public double? TotalBasicShare { get { return (BasicCompanyShare + BasicEmployeeShare); } }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        public string InsuranceType { get; set; }
        public DateTime? InsuranceDate { get; set; }
        public string InsuranceDateHijri { get; set; }
        public string Insurer { get; set; }
        public string Education { get; set; }
        public string Nationality { get; set; }
        /// <summary>
        /// Gender is already a string label here, unlike the int Gender in GeneralnformationModel.
        /// </summary>
        public string Gender { get; set; }
        public string MaritalStatus { get; set; }
        public string Contract { get; set; }
        public string Currency { get; set; }
        public string MedicalInsuranceType { get; set; }
        /// <summary>
        /// The EmpExtend fields store their dates both as DateTime? and as separate Hijri strings,
        /// set independently.
        /// </summary>
        public DateTime? EmpExtendIssueDate { get; set; }
        public DateTime? EmpExtendExpireDate { get; set; }
        public string EmpExtendIssueDateHijri { get; set; }
        public string EmpExtendExpireDateHijri { get; set; }
        public string EmpExtendCardNumber { get; set; }
        public string EmpExtendIssuePlace { get; set; }
        public string EmpExtendExtensionNumber { get; set; }
        public string RelativeType { get; set; }
        /// <summary>
        /// Full years: someone born in December 1990 is 33 in 2024 until their birthday. A null
        /// BirthDate gives 0. Uses local time.
        /// </summary>
        public int Age { get { return DateTime.Now.Year - (BirthDate?.Year ?? DateTime.Now.Year) - (BirthDate?.AddYears(DateTime.Now.Year - BirthDate.Value.Year) > DateTime.Now ? 1 : 0); } }
        /// <summary>
        /// A plain flag carried with the profile; nothing in this class reads it.
        /// </summary>
        public bool ShowSubContract { get; set; }
        public int? EmployeeCode { get; set; }
        public string ContractNameEn { get; set; }
        public string ContractNameAr { get; set; }
        public string CurrenciesNameEn { get; set; }
        public string CurrenciesNameAr { get; set; }
        public string ExperienceDateHijri { get; set; }
    }
}
