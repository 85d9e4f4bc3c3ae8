/*
 * Holds social insurance details for an employee code as plain settable properties with no logic.
 * The two share values are strings, while InsuranceNumber and MaxBasic are doubles, so arithmetic
 * on the shares needs parsing first.
 */
using System;
using System.Web;
using System.ComponentModel.DataAnnotations;


namespace Models.Authorization_Net
{
    public class SocialInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public string InsuranceTypeName { get; set; }
        public string InsurerName { get; set; }
        public string BasicEmployeeShare { get; set; }
        public string BasicCompanyShare { get; set; }
        public DateTime InsuranceDate { get; set; }
        public string InsuranceDateHijri { get; set; }
        public double InsuranceNumber { get; set; }
        public double MaxBasic { get; set; }
    }
}
