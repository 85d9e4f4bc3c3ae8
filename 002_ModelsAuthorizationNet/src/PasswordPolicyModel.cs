/*
 * Defines two shapes of password policy. PasswordPolicyModel carries the stored policy with its
 * descriptions and audit fields. PasswordPolicyDto carries the rule flags plus
 * ForgotPasswordUntilDate. Nothing here copies one into the other or checks a password against the
 * rules.
 */
using System;

namespace Models.Authorization_Net
{

    public class PasswordPolicyModel
    {
        /// <summary>
        /// PasswordPolicyCode is nullable, unlike the audit fields CreatedBy and CreationDate.
        /// </summary>
        public int? PasswordPolicyCode { get; set; }
        public string Description_Arabic { get; set; }
        public string Description_English { get; set; }
        public bool SecurityUserDescription { get; set; }
        public bool SecurityPasswordNumber { get; set; }
        public bool SecurityPasswordSymbols { get; set; }
        /// <summary>
        /// SecurityPasswordCount is a short, so it ranges from -32768 to 32767 and defaults to 0.
        /// </summary>
        public short SecurityPasswordCount { get; set; }
        /// <summary>
        /// The Check flags default to false on a new instance.
        /// </summary>
        public bool CheckIdNumberWhenChangeDefualtPassword { get; set; }
        public bool CheckBirthDateWhenChangeDefualtPassword { get; set; }
        public bool CheckYearOfBirthWhenChangeDefualtPassword { get; set; }
        public bool CheckHiringDateWhenChangeDefualtPassword { get; set; }
        public bool CheckPassportWhenChangeDefualtPassword { get; set; }
        public bool SecurityPasswordCharacters { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// ModifiedBy and ModificationDate are nullable, while CreatedBy and CreationDate are not,
        /// so a record that was never modified leaves them null.
        /// </summary>
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }

    }

    public class PasswordPolicyDto
    {
        public bool SecurityPasswordNumber { get; set; }
        public bool SecurityPasswordSymbols { get; set; }
        public short SecurityPasswordCount { get; set; }
        public bool CheckIdNumberWhenChangeDefualtPassword { get; set; }
        public bool CheckBirthDateWhenChangeDefualtPassword { get; set; }
        public bool CheckYearOfBirthWhenChangeDefualtPassword { get; set; }
        public bool CheckHiringDateWhenChangeDefualtPassword { get; set; }
        public bool CheckPassportWhenChangeDefualtPassword { get; set; }
        public bool SecurityPasswordCharacters { get; set; }
        /// <summary>
        /// This date exists only on the DTO and is null unless set.
        /// </summary>
        public DateTime? ForgotPasswordUntilDate { get; set; }

    }


}
