/*
 * Data holder with a single nullable double, PAnnual.
 */
namespace Models.Authorization_Net
{
    public class EmployeeVacationBalanceAnnualModel
    {
        public double? PAnnual { get; set; }
    }
}
