-- HR self-service business layer: database schema (SQL Server, T-SQL).
-- Batches are separated by lines holding only GO, as sqlcmd splits them.
-- Holds only the tables and columns that the SQL in 001_BLL/src reads or writes,
-- grouped by the first job (PLAN.md) that reads each table.
-- Every column except a key allows NULL, so a test can insert only the columns it needs.

-- Job 1: settings

CREATE TABLE [dbo].[ConfigParameter] (
    [ConfigKey] nvarchar(200) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [ConfigValue] nvarchar(500) NULL,
    [ConfigCategoryCode] int NULL
)
GO

-- Job 2: employee profile

CREATE TABLE [dbo].[SecurityUser] (
    [SecurityUserCode] int NOT NULL PRIMARY KEY,
    [UserName] nvarchar(200) NULL,
    [Password] nvarchar(500) NULL,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [SecurityGroupCode] int NULL,
    [EmployeeCode] int NULL,
    [UserImage] nvarchar(max) NULL,
    [RecieveEmailNotifications] bit NULL,
    [MobileLang] nvarchar(50) NULL,
    [MobileSkin] nvarchar(50) NULL,
    [RandomPasswordStatus] int NULL
)
GO

CREATE TABLE [dbo].[Employees] (
    [EmployeeCode] int NOT NULL PRIMARY KEY,
    [EmployeeGuide] nvarchar(200) NULL,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [Sex] bit NULL,
    [BirthDate] datetime NULL,
    [BirthDateHijri] nvarchar(50) NULL,
    [BirthCityCode] int NULL,
    [BirthDestination] nvarchar(200) NULL,
    [BirthDestinationArabic] nvarchar(200) NULL,
    [LocationCode] int NULL,
    [DivisionCode] nvarchar(50) NULL,
    [SectionCode] nvarchar(50) NULL,
    [PositionCode] nvarchar(50) NULL,
    [LevelCode] int NULL,
    [LokerNumber] float NULL,
    [IDTypeCode] int NULL,
    [IdIssueFrom] nvarchar(200) NULL,
    [IdIssueFromArabic] nvarchar(200) NULL,
    [IdNumber] nvarchar(200) NULL,
    [IDpolice_station] nvarchar(200) NULL,
    [IdCityCode] int NULL,
    [IdIssueDate] datetime NULL,
    [IdExpireDate] datetime NULL,
    [SpecialID] nvarchar(200) NULL,
    [Children_Number] int NULL,
    [ContractCode] int NULL,
    [HiringDate] datetime NULL,
    [HiringDateHijri] nvarchar(50) NULL,
    [ContractDate] datetime NULL,
    [ContractDateHijri] nvarchar(50) NULL,
    [ContractExpireDate] datetime NULL,
    [ContractExpireDateHijri] nvarchar(50) NULL,
    [ProbationDate] datetime NULL,
    [ProbationDateHijri] nvarchar(50) NULL,
    [ExperienceDate] datetime NULL,
    [ExperienceDateHijri] nvarchar(50) NULL,
    [LastWageHijri] nvarchar(50) NULL,
    [InsuranceCode] int NULL,
    [InsuranceNumber] float NULL,
    [InsureDateHijri] nvarchar(50) NULL,
    [ReligionCode] int NULL,
    [NationalityCode] int NULL,
    [TotalSalary] float NULL,
    [MaritalCode] int NULL,
    [GeneralTypeCode] int NULL,
    [CurrencyCode] int NULL,
    [ResignationCode] int NULL,
    [ResignationDate] datetime NULL,
    [ResignationDateHijri] nvarchar(50) NULL,
    [Active] int NULL,
    [CityCode] int NULL,
    [EngFullAddress] nvarchar(500) NULL,
    [ArabicFullAddress] nvarchar(500) NULL,
    [OldFullAddress] nvarchar(500) NULL,
    [Police_Station] nvarchar(200) NULL,
    [EngArea] nvarchar(200) NULL,
    [EngPolice_Station] nvarchar(200) NULL,
    [MotherName] nvarchar(200) NULL,
    [Telephone] nvarchar(200) NULL,
    [Mobile] nvarchar(200) NULL,
    [EMail] nvarchar(200) NULL,
    [CurrPercent] float NULL,
    [Hidden] bit NULL,
    [Transfer] bit NULL,
    [VacationCalcCode] int NULL,
    [DayRate] float NULL,
    [CostCenter] nvarchar(50) NULL,
    [RoomNumber] nvarchar(200) NULL,
    [BasicSalary] float NULL,
    [StopSalaryReason] nvarchar(500) NULL,
    [NotApplicableToTransportationAllowance] bit NULL,
    [StopSalary] bit NULL,
    [ResignationPostingDate] datetime NULL,
    [ResignationPostingDateHijri] nvarchar(50) NULL,
    [EmployeeType] int NULL,
    [WorkHoures] float NULL
)
GO

CREATE TABLE [dbo].[EmployeesExtend] (
    [EmployeeExtendCode] int NOT NULL PRIMARY KEY,
    [EMail2] nvarchar(200) NULL,
    [ManagerCode] int NULL,
    [ResidenceNumber] nvarchar(200) NULL,
    [PassportNumber] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Location] (
    [LocationCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[SocialInsurance] (
    [EmployeeCode] int NULL,
    [InsurerCode] int NULL,
    [BasicEmployeeShare] float NULL,
    [BasicCompanyShare] float NULL,
    [InsuranceDate] datetime NULL,
    [InsuranceDateHijri] nvarchar(50) NULL,
    [MaxBasic] float NULL
)
GO

CREATE TABLE [dbo].[Insurer] (
    [InsurerCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[InsuranceTypes] (
    [InsuranceCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Sections] (
    [SectionCode] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [DepartmentCode] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[Departments] (
    [DepartmentCode] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [DivisionCode] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[Divisions] (
    [DivisionCode] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [FatherCode] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[Org4] (
    [Org4Code] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [FatherCode] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[Org5] (
    [Org5Code] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Nationality] (
    [NationalityCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[MaritalStatus] (
    [MaritalCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[EmployeeEducationData] (
    [EmployeeCode] int NULL,
    [EducationDescription] nvarchar(500) NULL,
    [UniversityCode] int NULL,
    [FacultyCode] int NULL,
    [QualificationCode] int NULL,
    [SpecializationCode] int NULL,
    [GradeCode] int NULL,
    [GradeYear] int NULL
)
GO

CREATE TABLE [dbo].[Contract] (
    [ContractCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [ContractGroupCode] int NULL
)
GO

CREATE TABLE [dbo].[Currencies] (
    [CurrencyCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Levels] (
    [LevelCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[GeneralTypes] (
    [GeneralTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Positions] (
    [PositionCode] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

-- Job 3: contract

CREATE TABLE [dbo].[EmployeesSubContracts] (
    [EmployeeCode] int NULL,
    [SubContractCode] int NULL,
    [SubContractGroupCode] int NULL,
    [SubContractDate] datetime NULL,
    [SubContractExpireDate] datetime NULL,
    [Amount] float NULL,
    [SectionCode] nvarchar(50) NULL,
    [SubContractPositionCode] nvarchar(50) NULL,
    [CurrencyCode] int NULL,
    [ManagerCode] int NULL,
    [CostCenter] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[SubContractGroups] (
    [SubContractGroupCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[CostCenter] (
    [CostCenter] nvarchar(50) NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

-- Job 4: insurance and medical

CREATE TABLE [dbo].[HealthInsuranceCard] (
    [EmployeeCode] int NULL,
    [HealthInsuranceTypeCode] int NULL,
    [CardNumber] nvarchar(200) NULL,
    [IssuePlace] nvarchar(200) NULL,
    [IssueDate] datetime NULL,
    [IssueDateHijri] nvarchar(50) NULL,
    [ExpireDate] datetime NULL,
    [ExpireDateHijri] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[HealthInsuranceTypes] (
    [HealthInsuranceTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Relatives] (
    [EmployeeCode] int NULL,
    [RelativeTypeCode] int NULL,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [MedicalCardNumber] nvarchar(200) NULL,
    [MedicalIssuePlace] nvarchar(200) NULL,
    [MedicalIssueDate] datetime NULL,
    [MedicalIssueDateHijri] nvarchar(50) NULL,
    [MedicalExpireDate] datetime NULL,
    [MedicalExpireDateHijri] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[RelativeTypes] (
    [RelativeTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[HealthCard] (
    [EmployeeCode] int NULL,
    [CardNumber] nvarchar(200) NULL,
    [IssueDate] datetime NULL,
    [ExpireDate] datetime NULL,
    [IssuePlace] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[EmployeeComprehensiveHealthInsurance] (
    [EmployeeCode] int NULL,
    [ComprehensiveHealthInsuranceTypeCode] int NULL,
    [ComprehensiveHealthInsuranceSalary] float NULL,
    [ComprehensiveHealthInsuranceCompanyShare] float NULL,
    [ComprehensiveHealthInsuranceEmployeeShare] float NULL,
    [ComprehensiveHealthInsuranceWifeShare] float NULL,
    [ComprehensiveHealthInsuranceDependentsShare] float NULL,
    [ComprehensiveHealthInsuranceIssueDate] datetime NULL,
    [ComprehensiveHealthInsuranceIDNumber] nvarchar(200) NULL,
    [ComprehensiveHealthInsuranceIssuePlace] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[ComprehensiveHealthInsuranceTypes] (
    [ComprehensiveHealthInsuranceTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[MedicalInvoices] (
    [Serial] float NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [MedicalTypeCode] int NULL,
    [InvoiceNumber] nvarchar(200) NULL,
    [Date] datetime NULL,
    [Amount] float NULL,
    [Comment] nvarchar(500) NULL
)
GO

CREATE TABLE [dbo].[MedicalTypes] (
    [MedicalTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[MedicalCareBalances] (
    [EmployeeCode] int NULL,
    [MedicalTypeCode] int NULL,
    [CalculatedBalanceValue] float NULL,
    [ConsumptionValue] float NULL
)
GO

-- Job 5: promotions and qualifications

CREATE TABLE [dbo].[Promotions] (
    [EmployeeCode] int NULL,
    [PromotionDate] datetime NULL,
    [OldLevel] int NULL,
    [NewLevel] int NULL,
    [OldSalary] float NULL,
    [NewSalary] float NULL,
    [OldSection] nvarchar(50) NULL,
    [NewSection] nvarchar(50) NULL,
    [OldPosition] nvarchar(50) NULL,
    [NewPosition] nvarchar(50) NULL,
    [OldLocation] int NULL,
    [NewLocation] int NULL
)
GO

CREATE TABLE [dbo].[EmployeeEducationFullData] (
    [EmployeeCode] int NULL,
    [UniversityCode] int NULL,
    [FacultyCode] int NULL,
    [QualificationCode] int NULL,
    [SpecializationCode] int NULL,
    [FineSpecializationCode] int NULL,
    [GradeCode] int NULL,
    [GradeYear] int NULL
)
GO

CREATE TABLE [dbo].[Universities] (
    [UniversityCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Faculties] (
    [FacultyCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Qualifications] (
    [QualificationCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Specializations] (
    [SpecializationCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[FineSpecializations] (
    [FineSpecializationCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[Grades] (
    [GradeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

-- Job 6: lookups

CREATE TABLE [dbo].[Tasks] (
    [EmployeeCode] int NULL,
    [Date] datetime NULL
)
GO

-- Job 7: menus and news

CREATE TABLE [dbo].[SystemMenu] (
    [SystemMenuCode] int NOT NULL PRIMARY KEY,
    [ParentID] int NULL,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [Sequence] int NULL,
    [IsVisible] bit NULL,
    [ShowInPrivilegePage] bit NULL
)
GO

CREATE TABLE [dbo].[SecurityGroupDetail] (
    [SecurityGroupID] int NULL,
    [PrivilegeID] int NULL
)
GO

CREATE TABLE [dbo].[SecurityUserDetail] (
    [SecurityUserID] int NULL,
    [PrivilegeID] int NULL
)
GO

CREATE TABLE [dbo].[SecurityPrivilege] (
    [ID] int NOT NULL PRIMARY KEY,
    [SystemMenuCode] int NULL
)
GO

CREATE TABLE [dbo].[News] (
    [NewsCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [Description] nvarchar(max) NULL,
    [Arabic_Description] nvarchar(max) NULL,
    [NewsDate] datetime NULL,
    [IsActive] bit NULL
)
GO

-- Job 8: salary

CREATE TABLE [dbo].[Salary_Details] (
    [SerialAuto] int NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [BandCode] int NULL,
    [CurrencyCode] int NULL,
    [Amount] float NULL,
    [CurrencyAmount] float NULL,
    [AmountAcc] float NULL,
    [CurrencyAmountAcc] float NULL,
    [TempChangeValue] float NULL,
    [ArabicAmount] nvarchar(500) NULL,
    [EnglishAmount] nvarchar(500) NULL,
    [CalculateNumber] int NULL,
    [SpecialCostCenter] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[Basis] (
    [BandCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [SystemEffect] int NULL,
    [OutofTotal] bit NULL
)
GO

CREATE TABLE [dbo].[PaySlipNotifications] (
    [PaySlipNotificationCode] int NOT NULL PRIMARY KEY,
    [PYear] int NULL,
    [Period] int NULL
)
GO

CREATE TABLE [dbo].[Closing] (
    [PYear] int NULL,
    [Period] int NULL,
    [CloseDate] datetime NULL
)
GO

CREATE TABLE [dbo].[MultiClose] (
    [PYear] int NULL,
    [Period] int NULL
)
GO

-- Job 9: attendance (TimeAttend{yyyyMM} tables: see the comment at the end)

CREATE TABLE [dbo].[SecurityUserEmployee] (
    [SecurityUserCode] int NULL,
    [EmployeeCode] int NULL
)
GO

CREATE TABLE [dbo].[VacationType] (
    [VacationCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [MYColor] float NULL,
    [DisplayInMovementVacations] bit NULL,
    [VacationCollectCode] int NULL
)
GO

CREATE TABLE [dbo].[TimePermissions] (
    [MySerial] int NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [TimePermissionCode] int NULL,
    [ComeLateOrOutEarly] int NULL,
    [PermissionsDate] datetime NULL,
    [TimeFrom] nvarchar(50) NULL,
    [TimeTo] nvarchar(50) NULL,
    [TotalMinutes] int NULL,
    [PYear] int NULL,
    [Approved1] bit NULL,
    [Approved2] bit NULL,
    [Closed] bit NULL
)
GO

CREATE TABLE [dbo].[TimePermissionsTypes] (
    [TimePermissionCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[HolidaysMap] (
    [DayDate] datetime NULL,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[TimeCheckInOutPureData] (
    [EmployeeCode] int NULL,
    [MyDate] datetime NULL,
    [MyTime] nvarchar(50) NULL,
    [InOut] nvarchar(50) NULL,
    [MyDateHijri] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[ShiftsTypes] (
    [ShiftCode] int NOT NULL PRIMARY KEY
)
GO

-- Job 10: time permissions

CREATE TABLE [dbo].[TimePermissionsKinds] (
    [ComeLateOrOutEarly] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

-- Job 11: vacation balances

CREATE TABLE [dbo].[ConfigLookup] (
    [ConfigLookupCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[VacationDue] (
    [PYear] int NULL,
    [EmployeeCode] int NULL,
    [Open_Balanc] float NULL,
    [PYB2] float NULL,
    [PYB3] float NULL,
    [PYB4] float NULL,
    [Total_Annual] float NULL,
    [Total_Dayoff] float NULL,
    [Total_Holiday] float NULL,
    [Total_Fourth] float NULL,
    [Total_ConsumeAnnual] float NULL,
    [Total_ConsumeDayoff] float NULL,
    [Total_ConsumeHoliday] float NULL,
    [Total_ConsumeFourth] float NULL,
    [Total_DiscountAnnual] float NULL,
    [Total_DiscountDayoff] float NULL,
    [Total_DiscountHoliday] float NULL,
    [Total_DiscountFourth] float NULL,
    [AnnualBalance01] float NULL,
    [AnnualBalance02] float NULL,
    [AnnualBalance03] float NULL,
    [AnnualBalance04] float NULL,
    [AnnualBalance05] float NULL,
    [AnnualBalance06] float NULL,
    [AnnualBalance07] float NULL,
    [AnnualBalance08] float NULL,
    [AnnualBalance09] float NULL,
    [AnnualBalance10] float NULL,
    [AnnualBalance11] float NULL,
    [AnnualBalance12] float NULL,
    [DayoffBalance01] float NULL,
    [DayoffBalance02] float NULL,
    [DayoffBalance03] float NULL,
    [DayoffBalance04] float NULL,
    [DayoffBalance05] float NULL,
    [DayoffBalance06] float NULL,
    [DayoffBalance07] float NULL,
    [DayoffBalance08] float NULL,
    [DayoffBalance09] float NULL,
    [DayoffBalance10] float NULL,
    [DayoffBalance11] float NULL,
    [DayoffBalance12] float NULL,
    [HolidayBalance01] float NULL,
    [HolidayBalance02] float NULL,
    [HolidayBalance03] float NULL,
    [HolidayBalance04] float NULL,
    [HolidayBalance05] float NULL,
    [HolidayBalance06] float NULL,
    [HolidayBalance07] float NULL,
    [HolidayBalance08] float NULL,
    [HolidayBalance09] float NULL,
    [HolidayBalance10] float NULL,
    [HolidayBalance11] float NULL,
    [HolidayBalance12] float NULL,
    [FourthBalance01] float NULL,
    [FourthBalance02] float NULL,
    [FourthBalance03] float NULL,
    [FourthBalance04] float NULL,
    [FourthBalance05] float NULL,
    [FourthBalance06] float NULL,
    [FourthBalance07] float NULL,
    [FourthBalance08] float NULL,
    [FourthBalance09] float NULL,
    [FourthBalance10] float NULL,
    [FourthBalance11] float NULL,
    [FourthBalance12] float NULL
)
GO

CREATE TABLE [dbo].[VacationsBalances] (
    [SerialAuto] int NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [PYear] int NULL,
    [Period] int NULL,
    [PAnnual] float NULL,
    [PDayOff] float NULL,
    [PHolidays] float NULL,
    [DueAnnual] float NULL,
    [DueDayOff] float NULL,
    [DueHolidays] float NULL,
    [DueOther] float NULL,
    [CAnnual] float NULL,
    [CDayOff] float NULL,
    [CHolidays] float NULL,
    [COther] float NULL,
    [DisAnnual] float NULL,
    [DisDayOff] float NULL,
    [DisHolidays] float NULL,
    [DisOther] float NULL,
    [TAnnual] float NULL,
    [TDayOff] float NULL,
    [THolidays] float NULL,
    [TOtherClosingMonth] float NULL,
    [TOtherEndYear] float NULL,
    [TOtherEndContract] float NULL
)
GO

-- Job 12: vacation movements

CREATE TABLE [dbo].[LeaveTransaction] (
    [Serial] float NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [VacationCode] int NULL,
    [FromDate] datetime NULL,
    [ToDate] datetime NULL,
    [FromDateHijri] nvarchar(50) NULL,
    [ToDateHijri] nvarchar(50) NULL,
    [Comment] nvarchar(500) NULL,
    [DaysCount] float NULL
)
GO

-- Job 13: user settings (SecurityUser.MobileLang and MobileSkin, above)

-- Job 14: notifications

CREATE TABLE [dbo].[Notification] (
    [NotificationCode] int NOT NULL PRIMARY KEY,
    [NotificationTypeCode] int NULL,
    [Subject] nvarchar(500) NULL,
    [Body] nvarchar(max) NULL,
    [CreationDate] datetime NULL
)
GO

CREATE TABLE [dbo].[NotificationUser] (
    [NotificationUserCode] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NotificationCode] int NULL,
    [UserCode] int NULL,
    [IsOpened] bit NULL,
    [IsReaded] bit NULL
)
GO

CREATE TABLE [dbo].[EmailTemplateType] (
    [EmailTemplateTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

CREATE TABLE [dbo].[NotificationServiceLog] (
    [NotificationServiceLogCode] int NOT NULL PRIMARY KEY,
    [EmployeeCode] int NULL,
    [SendBy] int NULL,
    [CreationDate] datetime NULL,
    [Message] nvarchar(max) NULL,
    [NotificationTemplateTypeCode] int NULL
)
GO

CREATE TABLE [dbo].[NotificationTemplateType] (
    [NotificationTemplateTypeCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL
)
GO

-- Job 15: change password

CREATE TABLE [dbo].[SecurityGroup] (
    [SecurityGroupCode] int NOT NULL PRIMARY KEY,
    [PasswordPolicyCode] int NULL
)
GO

CREATE TABLE [dbo].[PasswordPolicies] (
    [PasswordPolicyCode] int NOT NULL PRIMARY KEY,
    [SecurityPasswordCount] int NULL,
    [SecurityPasswordNumber] bit NULL,
    [SecurityPasswordCharacters] bit NULL,
    [SecurityPasswordSymbols] bit NULL,
    [CheckIdNumberWhenChangeDefualtPassword] bit NULL,
    [CheckBirthDateWhenChangeDefualtPassword] bit NULL,
    [CheckYearOfBirthWhenChangeDefualtPassword] bit NULL,
    [CheckHiringDateWhenChangeDefualtPassword] bit NULL,
    [CheckPassportWhenChangeDefualtPassword] bit NULL
)
GO

-- Job 16: forgot password

CREATE TABLE [dbo].[SecurityUserForgotPassword] (
    [ForgotPasswordId] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SecurityUserCode] int NULL,
    [VercationCode] int NULL,
    [CreationDate] datetime NULL,
    [IsValidVercation] bit NULL,
    [ChangeValidUntilDate] datetime NULL
)
GO

CREATE TABLE [dbo].[EmailTemplate] (
    [EmailTemplateId] int NOT NULL PRIMARY KEY,
    [EmailTemplateTypeCode] int NULL,
    [GeneralTypeCode] int NULL,
    [IsDefault] bit NULL,
    [Subject] nvarchar(500) NULL,
    [Body] nvarchar(max) NULL,
    [MessageTemplate] nvarchar(max) NULL,
    [SubjectAppendCode] bit NULL
)
GO

CREATE TABLE [dbo].[EmailTemplateLevels] (
    [EmailTemplateId] int NULL,
    [EmailTemplateTypeCode] int NULL,
    [LevelCode] int NULL
)
GO

-- Job 17: e-mail

CREATE TABLE [dbo].[EmailNotificationLog] (
    [EmailNotificationLogCode] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TransactionCode] bigint NULL,
    [ToUsers] nvarchar(max) NULL,
    [CCUsers] nvarchar(max) NULL,
    [Status] bit NULL,
    [ErrorMessage] nvarchar(max) NULL,
    [AppModuleCode] int NULL,
    [RequestTypeId] int NULL,
    [CreationDate] datetime NULL,
    [CreatedBy] int NULL
)
GO

-- Job 18: favourites and dashboard

CREATE TABLE [dbo].[SecurityUserFavoriteMenu] (
    [SecurityUserFavoriteMenuCode] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SecurityUserCode] int NULL,
    [SystemMenuCode] int NULL,
    [OrderNo] int NULL,
    [IsMobile] bit NULL
)
GO

CREATE TABLE [dbo].[MobileDashboardOrder] (
    [MobileDashboardOrderCode] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SecurityUserCode] int NULL,
    [DashboardID] int NULL,
    [OrderNo] int NULL
)
GO

-- Job 19: authorities

CREATE TABLE [dbo].[SecurityUserAuthority] (
    [SecurityUserCode] int NULL,
    [AuthorityCode] int NULL,
    [IsDefault] bit NULL,
    [IsDeleted] bit NULL,
    [StartDate] datetime NULL,
    [EndDate] datetime NULL
)
GO

CREATE TABLE [dbo].[AC_Authority] (
    [AuthorityCode] int NOT NULL PRIMARY KEY,
    [Name] nvarchar(200) NULL,
    [Arabic_Name] nvarchar(200) NULL,
    [AuthoritySerial] nvarchar(50) NULL,
    [ExternalAuthoritySerial] nvarchar(50) NULL,
    [AuthorityKind] int NULL,
    [LocationCode] int NULL
)
GO

CREATE TABLE [dbo].[AC_AuthorityDelegation] (
    [AuthorityCode] int NULL,
    [DelegatorAuthorityCode] int NULL,
    [RowStatusCode] int NULL,
    [FromDate] datetime NULL,
    [ToDate] datetime NULL
)
GO

CREATE PROCEDURE [dbo].[Emp_GetEmployeeBalanceCheck] @EmpCode int, @PYear int AS SELECT * FROM VacationDue WHERE EmployeeCode = @EmpCode AND PYear = @PYear
GO

CREATE FUNCTION [dbo].[f_split] (@list nvarchar(max), @separator nvarchar(10)) RETURNS TABLE AS RETURN (SELECT value AS val FROM STRING_SPLIT(@list, @separator))
GO

-- Above: the procedure (job 11, GetEmployeeBalanceCheck) and the function (jobs 12 and 14,
-- GetMovementVacations and the notification queries) that the code calls.
--
-- Monthly payroll tables: created by the payroll system per month (and by the tests for
-- theirs), so they are not created here. Columns that the queries read from them:
-- Results{yyyyMM}: EmployeeCode int, BandCode int, LineValue float, LE_Share float, CurrencyCode int,
--     Hide bit, CollectIn int, CollectInEx int, CalculateNumber int
-- TimeAttend{yyyyMM}: EmployeeCode int, Date datetime, DateHijri nvarchar(50), WorkMinutes float,
--     AcTimeIn nvarchar(50), AcTimeOut nvarchar(50), TimeIn2 nvarchar(50), TimeOut2 nvarchar(50),
--     ComeLateMinutes int, LeaveEarlyMinutes int, ShortMinutes float, OverMinutes float,
--     VacationCode int, DVacationCode int, TimePermissionsMySerialIn int, TimePermissionsMySerialOut int,
--     ShiftCode int
