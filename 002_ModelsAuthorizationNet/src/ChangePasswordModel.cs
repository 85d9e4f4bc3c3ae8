/*
 * Data holder for personal details (birth and hiring dates, ID and passport numbers, birth year);
 * every field may be left null.
 */
using System;

namespace Models.Authorization_Net
{
    public class ChangePasswordModel
    {
        public DateTime? BirthDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string IdNumber { get; set; }
        public int? YearOfBirth { get; set; }
        public string PassportNum { get; set; }
    }
}
