namespace Models.Authorization_Net
{
    /// <summary>
    /// Determines the source of vacation balance data
    /// </summary>
    public enum VacationBalanceSource
    {
        /// <summary>
        /// The values are set explicitly, so reordering or adding members does not shift existing
        /// numbers.
        /// </summary>
        VacationDue = 77,
        VacationsBalances = 78
    }
}
