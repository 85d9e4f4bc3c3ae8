/*
 * Carries employee data as plain property bags: a full employee record, pay-slip and salary-detail
 * lines, promotion or permission rows, qualification and sub-contract rows, and a
 * general-information view. The only logic is GeneralnformationModel.Sex, which turns the integer
 * Gender into a label from CommonRes. Gregorian dates and their Hijri strings sit side by side as
 * separate properties. Nothing here converts one to the other, so nothing keeps them in step. Most
 * members are nullable, so null marks a value that was not supplied rather than zero or false.
 */
using System;
using System.Resources;
using Models.Authorization_Net.Resource;


namespace Models.Authorization_Net
{
    /// <summary>
    /// Flat record of one employee. EmployeeCode is the only member that is not nullable, so any
    /// other property can be null on an instance that was only partly filled.
    /// </summary>
    public class EmployeeModel
    {
        /// <summary>
        /// This is a non-nullable int, so a new instance reads 0 until it is set, and 0 cannot be
        /// told apart from an unset code.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// Three states are possible: true, false or null. Nothing in this class maps them to
        /// labels, unlike GeneralnformationModel, which derives Sex from an int.
        /// </summary>
        public bool? Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// The Hijri value is free text kept next to BirthDate. It is not parsed or checked here,
        /// so the two can disagree if only one is updated.
        /// </summary>
        public string BirthDateHijri { get; set; }
        public int? BirthCityCode { get; set; }
        public string BirthDestination { get; set; }
        /// <summary>
        /// English and Arabic forms of the birth destination are stored separately, and neither is
        /// derived from BirthCityCode.
        /// </summary>
        public string BirthDestinationArabic { get; set; }
        //organization
        public byte? LocationCode { get; set; }
        //levels
        public string DivisionCode { get; set; }
        /// <summary>
        /// The division, department, section and position codes are strings, while LocationCode and
        /// LevelCode are byte?. A string code keeps leading zeros and letters that a numeric type
        /// would drop or reject.
        /// </summary>
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public string PositionCode { get; set; }
        /// <summary>
        /// A byte? holds only 0 to 255. Assigning an int needs an explicit cast, and in an
        /// unchecked context that cast wraps, so 256 becomes 0.
        /// </summary>
        public byte? LevelCode { get; set; }
        //main info
        public double? LokerNumber { get; set; }
        /// <summary>
        /// This is the same byte range as LevelCode. IdNumber, the issuer and the police station
        /// are separate string fields beside it.
        /// </summary>
        public byte? IDTypeCode { get; set; }
        public string IdIssueFrom { get; set; }
        public string IdIssueFromArabic { get; set; }
        /// <summary>
        /// The ID number is kept as a string, so leading zeros and non-digit characters survive
        /// unchanged.
        /// </summary>
        public string IdNumber { get; set; }
        public string IDpolice_station { get; set; }
        public int? IdCityCode { get; set; }
        public DateTime? IdIssueDate { get; set; }
        /// <summary>
        /// Nothing here checks that IdExpireDate falls after IdIssueDate; either can be null
        /// independently of the other.
        /// </summary>
        public DateTime? IdExpireDate { get; set; }
        public string Blood { get; set; }
        /// <summary>
        /// Children_Number is a byte?, so counts above 255 do not fit. An unchecked cast from int
        /// wraps, so 300 becomes 44.
        /// </summary>
        public byte? Children_Number { get; set; }
        public byte? ContractCode { get; set; }
        /// <summary>
        /// HiringDate, ContractDate, ContractExpireDate and ProbationDate each have a separate
        /// Hijri string, set independently of the DateTime.
        /// </summary>
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDateHijri { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        /// <summary>
        /// ExperienceDate pairs with ExperienceDateHijri two lines below, like the other dated
        /// fields.
        /// </summary>
        public DateTime? ExperienceDate { get; set; }

        public string  ExperienceDateHijri { get; set; }



        //First Section

        public DateTime? NextWageReviewDate { get; set; }

        /// <summary>
        /// Despite its name, LastWage holds a date (DateTime?), not an amount. LastWageHijri is its
        /// Hijri string.
        /// </summary>
        public DateTime? LastWage { get; set; }

        public string LastWageHijri { get; set; }


        #region Second Col


        /// <summary>
        /// ChainDate and NextWageReviewDate have no Hijri partner, unlike most dates in this class.
        /// </summary>
        public DateTime? ChainDate { get; set; }
        public byte? InsuranceCode { get; set; }
        /// <summary>
        /// A double holds integers exactly only up to 2^53, which is 9,007,199,254,740,992. Longer
        /// numbers round, and leading zeros are not kept.
        /// </summary>
        public double? InsuranceNumber { get; set; }
        /// <summary>
        /// This Hijri string has no DateTime partner in this class; GeneralnformationModel carries
        /// the same field.
        /// </summary>
        public string InsureDateHijri { get; set; }
        public byte? ReligionCode { get; set; }
        public byte? NationalityCode { get; set; }
        /// <summary>
        /// TotalSalary is stored on its own. Nothing here sums BasicSalary, Cola or Otherallowance
        /// into it.
        /// </summary>
        public double? TotalSalary { get; set; }
        public byte? MaritalCode { get; set; }
        public byte? RestaurantCode { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public byte? CurrencyCode { get; set; }

        #endregion

        #region Third Col
        public double? TempValue { get; set; }
        /// <summary>
        /// C# is case-sensitive, so New is a legal property name and does not clash with the
        /// keyword new.
        /// </summary>
        public bool? New { get; set; }
        public byte? ResignationCode { get; set; }
        public DateTime? ResignationDate { get; set; }
        /// <summary>
        /// The Hijri string for ResignationDate, set independently of the DateTime above it.
        /// </summary>
        public string ResignationDateHijri { get; set; }
        public bool? Hirable { get; set; }
        /// <summary>
        /// Free text that sits beside ResignationCode and the Hirable flag; no rule here ties it to
        /// either.
        /// </summary>
        public string ResignationComment { get; set; }
        #endregion

        #region fourth Col
        /// <summary>
        /// BankCode is a byte? (0 to 255), and the account number is a string, so its formatting is
        /// kept.
        /// </summary>
        public byte? BankCode { get; set; }
        public string BankAccountNumber { get; set; }
        public string MedicalId { get; set; }
        #endregion


        #region inside first
        //first inside 
        public byte? Active { get; set; }
        public byte? GuestCode { get; set; }
        public int? CityCode { get; set; }
        public string EngFullAddress { get; set; }
        public string ArabicFullAddress { get; set; }
        /// <summary>
        /// The English, Arabic and old full addresses are three independent strings; none is
        /// derived from another or from CityCode.
        /// </summary>
        public string OldFullAddress { get; set; }

        public string Area { get; set; }
        public string  Police_Station { get; set; }

        /// <summary>
        /// EngArea and EngPolice_Station are the English counterparts of Area and Police_Station
        /// above them.
        /// </summary>
        public string  EngArea { get; set; }

        public string EngPolice_Station { get; set; }

        public double? Minimum12 { get; set; }
        public double? FixedServeCharge { get; set; }

        public string MotherName { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string EMail { get; set; }

        /// <summary>
        /// CurrPercent, DayRate and the salary figures below are double?, so they allow fractions
        /// and a null that means no value.
        /// </summary>
        public double? CurrPercent { get; set; }
        public bool? Hidden { get; set; }
        public bool? Transfer { get; set; }
        public byte? VacationCalcCode { get; set; }

        public double? DayRate { get; set; }

        //acc

        public string AccountCode { get; set; }
        /// <summary>
        /// The account code, cost center and account hours are strings, so codes keep their exact
        /// text.
        /// </summary>
        public string CostCenter { get; set; }

        public string AccountHours { get; set; }

        /// <summary>
        /// OldSalary is kept beside the salary fields below; nothing here computes it from them.
        /// </summary>
        public double? OldSalary { get; set; }

        public string RoomNumber { get; set; }

        public bool? RetestMedical { get; set; }
        #endregion

        #region inside Second

        public double? Liveinsurance { get; set; }

        public double? BasicSalary { get; set; }
        public double? AutoGrossUpTo { get; set; }
        public double? ServiceFixedFactor { get; set; }
        public double? Cola { get; set; }

        public double? Otherallowance { get; set; }

        /// <summary>
        /// StopPayment, StopSalary and StopPaymentThisMonthOnly are separate nullable flags, and
        /// nothing here keeps them consistent with one another.
        /// </summary>
        public bool? StopPayment { get; set; }
        public bool? NotApplicableToHolidayAllowance { get; set; }

        public bool? TaskForce { get; set; }

        public double? ExSalary { get; set; }

        public byte? Security { get; set; }
        public bool? ColleagueBox { get; set; }

        /// <summary>
        /// This reason text is independent of the StopSalary flag; either can be set without the
        /// other.
        /// </summary>
        public string StopSalaryReason { get; set; }

        public bool? NotApplicableToTransportationAllowance { get; set; }
        public bool? StopSalary { get; set; }

        #endregion

        #region inside thrid
        //third inside 
        public DateTime? ResignationPostingDate { get; set; }
        public string ResignationPostingDateHijri { get; set; }
        /// <summary>
        /// The tax and gross-up flags are each bool?, so every one has three states, with null
        /// distinct from false.
        /// </summary>
        public bool? NoTaxAbsolution { get; set; }

        public bool? NoTaxes { get; set; }

        public bool? OutofattendanceMachine { get; set; }

        public bool? NoGrossForTaxes { get; set; }

        public bool? StopServiceCharge { get; set; }

        public bool? NoGrossForinsurance { get; set; }

        public bool? TaxsForNotResident { get; set; }

        /// <summary>
        /// PensionCode is an int?, unlike the byte? codes elsewhere, so it is not limited to 0 to
        /// 255.
        /// </summary>
        public int? PensionCode { get; set; }

        public byte? GrossUpCode { get; set; }

        /// <summary>
        /// This is one of the three payment-stop flags noted above.
        /// </summary>
        public bool? StopPaymentThisMonthOnly { get; set; }

        public string SpecialID { get; set; }
        public int? TimeRuleCode { get; set; }

        /// <summary>
        /// EmployeeType is a byte? holding 0 to 255. GeneralnformationModel carries the same field.
        /// </summary>
        public byte? EmployeeType { get; set; }

        public double? WorkHoures { get; set; }
        /// <summary>
        /// WorkHoures and SickOld are double?, so fractional values are allowed.
        /// </summary>
        public double? SickOld { get; set; }
        public int? TaxTypeCode { get; set; }
        public int? HRStatusCode { get; set; }
        public int? PayStatusCode { get; set; }
        public bool? KeepHimActiveForOneMonth { get; set; }
        /// <summary>
        /// PostingRecordDate has no Hijri partner.
        /// </summary>
        public DateTime? PostingRecordDate { get; set; }
        public double? LastMyoffsetBoll { get; set; }
        public int? EmployeeGradeCode { get; set; }
        public int? ProjectCode { get; set; }
        #endregion


    }

    /// <summary>
    /// One pay-slip line. EmployeeCode and BandCode are non-nullable and default to 0, while the
    /// value, share, currency and flags are nullable.
    /// </summary>
    public class EmployeePaySlipModel
    {
        public int EmployeeCode { get; set; }
        /// <summary>
        /// LineValue and LE_Share are independent double? values; nothing here relates one to the
        /// other.
        /// </summary>
        public double? LineValue { get; set; }


        /// <summary>
        /// A non-nullable int, so a line built without setting it reads as band 0.
        /// </summary>
        public int BandCode { get; set; }


        public double? LE_Share { get; set; }



        public byte? CurrencyCode { get; set; }


        public bool? Effect { get; set; }

        public bool? Hide { get; set; }


        /// <summary>
        /// CollectIn and CollectInEx are int?, and both stay null unless supplied.
        /// </summary>
        public int? CollectIn { get; set; }



        public int? CollectInEx { get; set; }


    }

    /// <summary>
    /// One salary-detail line carrying amounts, name and currency labels, and amount text in Arabic
    /// and English.
    /// </summary>
    public class EmployeeSalaryDetailsModel
    {
        public int BandCode { get; set; }

        /// <summary>
        /// Amount is an int, so it holds whole numbers only. Assigning a double needs an explicit
        /// cast, which truncates toward zero, so 1234.75 becomes 1234. CurrencyAmount and the Acc
        /// pair behave the same way.
        /// </summary>
        public int Amount { get; set; }
        public int CurrencyAmount { get; set; }

        public int AmountAcc { get; set; }
        public int CurrencyAmountAcc { get; set; }
        /// <summary>
        /// Unlike the int amounts, TempChangeValue is a double? and keeps fractions.
        /// </summary>
        public double? TempChangeValue { get; set; }
        public int EmployeeCode { get; set; }
        public int CalculateNumber { get; set; }
        public int SerialAuto { get; set; }
        public string SpecialCostCenter { get; set; }

        /// <summary>
        /// ArabicAmount and EnglishAmount are plain strings, not produced from Amount here, so they
        /// can differ from it.
        /// </summary>
        public string ArabicAmount { get; set; }
        public string EnglishAmount { get; set; }

        public string BasisNameAr { get; set; }
        public string BasisNameEn { get; set; }
        public string CurrencyNameEn { get; set; }
        public string CurrencyNameAr { get; set; }

        /// <summary>
        /// This total is a string, not a number, so no arithmetic is done on it here.
        /// </summary>
        public string TotalSalaryAfterInsurance { get; set; }
    }

    /// <summary>
    /// Holds both a promotion row (GetEmployeesPromotion) and a time-permission row
    /// (GetEmployeesPermissions); each query fills only its own fields.
    /// </summary>
    public class EmployeesPromotionsModel
    {
        /// <summary>
        /// PermissionsDate is a non-nullable DateTime, so a promotion row that never sets it holds
        /// default(DateTime) rather than null.
        /// </summary>
        public System.DateTime PermissionsDate { get; set; }
        public string TimeFrom { get; set; }
        public string TimeTo { get; set; }
        public string Reason { get; set; }

        public string PermissionType_NameEN { get; set; }

        public string PermissionType_NameAR { get; set; }

        public string PermissionsKind_NameEN { get; set; }

        public string PermissionsKind_NameAR { get; set; }
        /// <summary>
        /// TotalMinutes is not computed from the TimeFrom and TimeTo strings; it is stored as
        /// supplied and may be null.
        /// </summary>
        public int? TotalMinutes { get; set; }

        /// <summary>
        /// PromotionDate is nullable, so a permission row leaves it null.
        /// </summary>
        public DateTime? PromotionDate { get; set; }
        /// <summary>
        /// Each Old and New pair (level, salary, and the English and Arabic section, position and
        /// location names) is stored independently, and no difference is derived here.
        /// </summary>
        public int? OldLevel { get; set; }
        public int? NewLevel { get; set; }
        public double? OldSalary { get; set; }
        public double? NewSalary { get; set; }
        public string OldSection_NameEN { get; set; }
        public string OldSection_NameAR { get; set; }
        public string NewSection_NameEN { get; set; }
        public string NewSection_NameAR { get; set; }
        public string OldPosition_NameEN { get; set; }
        public string OldPosition_NameAR { get; set; }
        public string NewPosition_NameEN { get; set; }
        public string NewPosition_NameAR { get; set; }
        public string OldLocation_NameEN { get; set; }
        public string OldLocation_NameAR { get; set; }
        public string NewLocation_NameEN { get; set; }
        public string NewLocation_NameAR { get; set; }

    }


    /// <summary>
    /// One qualification row with names in English and Arabic for each part.
    /// </summary>
    public class EmployeesQualificationsModel
    {

        public string University_NameEN { get; set; }

        public string University_NameAR { get; set; }

        public string Faculty_NameEN { get; set; }

        public string Faculty_NameAR { get; set; }

        public string Qualification_NameEN { get; set; }

        public string Qualification_NameAR { get; set; }

        public string Specialization_NameEN { get; set; }

        public string Specialization_NameAR { get; set; }

        public string Grade_NameEN { get; set; }

        public string Grade_NameAR { get; set; }

        /// <summary>
        /// GradeYear is a non-nullable int, so a missing year reads as 0.
        /// </summary>
        public int GradeYear { get; set; }

        public string FineSpecialization_NameEN { get; set; }

        public string FineSpecialization_NameAR { get; set; }

    }
    /// <summary>
    /// One sub-contract row. Its contract dates are non-nullable, while the employee code, contract
    /// code and amount are nullable.
    /// </summary>
    public class EmployeesSubContractModel
    {
        /// <summary>
        /// EmpCode is an int? here, whereas the other models use a non-nullable int EmployeeCode.
        /// </summary>
        public int? EmpCode { get; set; }
        /// <summary>
        /// ContractDate and ContractExpireDate default to default(DateTime) when not set, rather
        /// than null.
        /// </summary>
        public DateTime ContractDate { get; set; }
        public DateTime ContractExpireDate { get; set; }
        public string CostCenterNameAR { get; set; }
        public string CostCenterNameEN { get; set; }

        public string ConGr_NameEN { get; set; }

        public string ConGr_NameAR { get; set; }

        public string Contract_NameEN { get; set; }

        public string Contract_NameAR { get; set; }

        public string Section_NameEN { get; set; }

        public string Section_NameAR { get; set; }

        public string Position_NameEN { get; set; }

        public string Position_NameAR { get; set; }

        public string Currencie_NameEN { get; set; }

        public string Currencie_NameAR { get; set; }

        public string Mangar_NameEN { get; set; }

        public string Mangar_NameAR { get; set; }

        /// <summary>
        /// ContractCode is an int? here, but a byte? in EmployeeModel. Copying from this class into
        /// EmployeeModel needs an explicit cast, and in an unchecked context that cast wraps values
        /// above 255.
        /// </summary>
        public int? ContractCode { get; set; }
        public double? Amount { get; set; }

        public string Employee_NameEN { get; set; }

        public string Employee_NameAR { get; set; }


    }

    /// <summary>
    /// A general-information view that carries resolved names (location, section, nationality,
    /// manager and others) next to some raw codes and dates.
    /// </summary>
    public class GeneralnformationModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Read-only and computed on each read. A Gender of 0 gives CommonRes.Female, and any other
        /// value, such as 1, 2 or -1, gives CommonRes.Male.
        /// </summary>
        public string Sex { get { return (Gender != 0) ? CommonRes.Male : CommonRes.Female; } }
        /// <summary>
        /// Gender defaults to 0, so a new instance reports Sex as CommonRes.Female until Gender is
        /// set.
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        /// BirthDate is non-nullable here, unlike EmployeeModel.BirthDate, so a missing value reads
        /// as default(DateTime).
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string BirthDateHijri { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string EMail { get; set; }
        /// <summary>
        /// A second e-mail field beside EMail; nothing here chooses between the two.
        /// </summary>
        public string EMail2 { get; set; }

        public string EducationDescription { get; set; }
        public string FullAddress { get; set; }
        public string LocationName { get; set; }
        public string SectionsName { get; set; }
        public string DepartmentName { get; set; }
        public string DivisionName { get; set; }
        public string OrganizationName4 { get; set; }
        public string OrganizationName5 { get; set; }
        public string NationalityName { get; set; }
        public string MaritalStatusName { get; set; }
        public string LevelsName { get; set; }
        public string PositionsName { get; set; }
        public string GeneralTypesName { get; set; }
        public string ExtensionNumber { get; set; }
        public string UserImage { get; set; }
        public string ManagerName { get; set; }
        public string EmployeeGuide { get; set; }
        /// <summary>
        /// The dates from here down are nullable, unlike BirthDate above.
        /// </summary>
        public DateTime? ExperienceDate { get; set; }
        public int? BirthCityCode { get; set; }
        public string BirthDestination { get; set; }
        public string BirthDestinationName { get; set; }
        public string PositionCode { get; set; }
        public double? LokerNumber { get; set; }
        public byte? IDTypeCode { get; set; }
        public string IdIssueFrom { get; set; }
        public string IdIssueFromName { get; set; }
        public string IdNumber { get; set; }
        public string IDpolice_station { get; set; }
        public int? IdCityCode { get; set; }
        public DateTime? IdIssueDate { get; set; }
        public DateTime? IdExpireDate { get; set; }
        public string SpecialID { get; set; }
        public byte? Children_Number { get; set; }
        public DateTime? HiringDate { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public double? InsuranceNumber { get; set; }
        public byte? ReligionCode { get; set; }
        public byte? ResignationCode { get; set; }
        public DateTime? ResignationDate { get; set; }
        public byte? Active { get; set; }
        public int? CityCode { get; set; }
        public string OldFullAddress { get; set; }
        public string Police_Station { get; set; }
        public string EngArea { get; set; }
        public string EngPolice_Station { get; set; }
        public string MotherName { get; set; }
        public double? CurrPercent { get; set; }
        public bool? Hidden { get; set; }
        public bool? Transfer { get; set; }
        public byte? VacationCalcCode { get; set; }
        public double? DayRate { get; set; }
        public double? WorkHoures { get; set; }
        public string RoomNumber { get; set; }
        public double? BasicSalary { get; set; }
        public string StopSalaryReason { get; set; }
        public bool? NotApplicableToTransportationAllowance { get; set; }
        public bool? StopSalary { get; set; }
        public DateTime? ResignationPostingDate { get; set; }
        public byte? EmployeeType { get; set; }
        public string ContractDateHijri { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        public string ExperienceDateHijri { get; set; }
        public string LastWageHijri { get; set; }
        public string InsureDateHijri { get; set; }
        public string ResignationDateHijri { get; set; }
        public string ResignationPostingDateHijri { get; set; }
        /// <summary>
        /// This flag is a bool? here but a non-nullable bool on SecurityUserModel.
        /// </summary>
        public bool? RecieveEmailNotifications { get; set; }
        public string UserName { get; set; }



    }
}
