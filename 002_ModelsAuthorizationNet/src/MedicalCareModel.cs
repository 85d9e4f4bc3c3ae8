/*
 * Data holder for one medical expense row: a serial kept as a double, employee code, invoice
 * number, date, amount, comment and type name, plus balance and consumption figures and a
 * whole-number Remaining.
 */
using System;

namespace Models.Authorization_Net
{
    public class MedicalCareModel
    {
        public double Serial { get; set; }
        public int EmployeeCode { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? Date { get; set; }
        public double? Amount { get; set; }
        public string Comment { get; set; }
        public string MedicalTypeName { get; set; }
        public double? CalculatedBalanceValue { get; set; }
        public double? ConsumptionValue { get; set; }
        public int? Remaining { get; set; }
    }
}
