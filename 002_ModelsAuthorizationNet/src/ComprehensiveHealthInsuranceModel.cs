/*
 * Data holder for one employee's insurance record: a type code with its English and Arabic names,
 * a salary, four share amounts (company, employee, wife, dependents), and an issue date, ID number
 * and issue place. Every field except EmployeeCode may be null, and nothing here links the shares
 * to the salary.
 */
using System;

namespace Models.Authorization_Net
{
    public class ComprehensiveHealthInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public int? ComprehensiveHealthInsuranceTypeCode { get; set; }
        public double? ComprehensiveHealthInsuranceSalary { get; set; }
        public double? ComprehensiveHealthInsuranceCompanyShare { get; set; }
        public double? ComprehensiveHealthInsuranceEmployeeShare { get; set; }
        public double? ComprehensiveHealthInsuranceWifeShare { get; set; }
        public double? ComprehensiveHealthInsuranceDependentsShare { get; set; }
        public DateTime? ComprehensiveHealthInsuranceIssueDate { get; set; }
        public string ComprehensiveHealthInsuranceIDNumber { get; set; }
        public string ComprehensiveHealthInsuranceIssuePlace { get; set; }
        public string InsuranceTypeName { get; set; }
        public string InsuranceTypeArabic_Name { get; set; }
    }
}
