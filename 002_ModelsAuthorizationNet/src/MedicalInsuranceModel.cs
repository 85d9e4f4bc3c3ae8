/*
 * Holds one medical-insurance card record, with card number, issue and expiry dates beside Hijri
 * strings, insurance type names and relative fields.
 */
using System;
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class MedicalInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string IssuePlace { get; set; }
        public string CardNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public string IssueDateHijri { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string ExpireDateHijri { get; set; }
        public string HealthInsuranceTypeName { get; set; }
        public string MedicalInsuranceType { get; set; }
        public string RelativeTypeName { get; set; }
        public string RelativeName { get; set; }
        
       
       

        /// <summary>
        /// A list of the same type, so one instance can carry further records. It is null until
        /// assigned and is not filled here.
        /// </summary>
        public List<MedicalInsuranceModel> medicalInsuranceLsit { get; set; }


    }
}
