/*
 * Data holder for one employee's contract view: code and name, and four dates (hiring, contract,
 * contract expiry, probation), each given both as a nullable DateTime and as Hijri text. It also
 * carries an amount with its currency name and the names of the contract, cost center, section,
 * position, manager and contract group. Nothing here keeps each DateTime and its Hijri string in
 * step.
 */
using System;

namespace Models.Authorization_Net
{
    public class EmployeeContractModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDateHijri { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        public double? Amount { get; set; }
        public string CurrencieName { get; set; }
        public string ContName { get; set; }
        public string CostCenterName { get; set; }
        public string SectionName { get; set; }
        public string PositionName { get; set; }
        public string MangerName { get; set; }
        public string ContractGroupName { get; set; }
    }
}
