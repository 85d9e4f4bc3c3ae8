/*
 * Database tests for employee profile reads: contracts, social and medical insurance, health
 * cards, medical care, promotions, qualifications, employee and division lookups, news and menus.
 * Each test seeds a fresh database and flattens results into strings, with fields split by a pipe
 * and rows by a semicolon, so one assertion checks every field and the row order; a null field
 * shows as nothing between two pipes. En and Ar build repositories for languages 2 and 1; En can
 * also pass a payroll connection string, which tests below read when ReadTimeAttandancePayRoll is
 * True.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Authorization_Net;
using Models.Authorization_Net;
using Xunit;

public class Jobs03To07Tests
{
    /// <summary>
    /// The payroll connection string defaults to empty, so a repository built without one has only
    /// the main database.
    /// </summary>
    static HomeRepository En(string cs, string payroll = "") => new HomeRepository(cs, 2, payroll);
    static HomeRepository Ar(string cs) => new HomeRepository(cs, 1);

    // Rows of a lookup table: its code column, Name and Arabic_Name.
    static void L(string cs, string table, string key, params (object Code, string Name, string Arabic)[] rows)
    {
        foreach (var r in rows)
            Db.Execute(cs, $"insert into {table} ({key}, Name, Arabic_Name) values (@Code, @Name, @Arabic)", new { r.Code, r.Name, r.Arabic });
    }

    /// <summary>
    /// Items are joined with a semicolon, leaving the pipe free to separate fields inside each
    /// item.
    /// </summary>
    static string Join<T>(IEnumerable<T> items, Func<T, string> f) => string.Join(";", items.Select(f));

    [Fact]
    public void ContractListsMainThenSubContractsByLanguage()
    {
        var cs = Db.Fresh();
        // SecurityUser 1 is linked to employee 7, the employee the contract reads ask for.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, EmployeeCode = 7 });
        // The main contract is read from these Employees columns, with TotalSalary as its amount.
        Db.Insert(cs, "Employees", new { EmployeeCode = 7, Name = "Sara", Arabic_Name = "سارة", ContractCode = 3, CurrencyCode = 2, SectionCode = "S1", PositionCode = "P1",
            CostCenter = "C1", TotalSalary = 9000.0, HiringDate = new DateTime(2020, 1, 5), HiringDateHijri = "1441/05/10", ContractDate = new DateTime(2020, 1, 6),
            ContractExpireDate = new DateTime(2025, 1, 5), ProbationDate = new DateTime(2020, 4, 5), ExperienceDateHijri = "1440/01/01" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 8, Name = "Omar", Arabic_Name = "عمر" });
        // ManagerCode 8 makes Omar the manager shown for the main contract.
        Db.Insert(cs, "EmployeesExtend", new { EmployeeExtendCode = 7, ManagerCode = 8 });
        // Only contract 3 carries a group, so the main contract shows group Staff while contract 4
        // gets its group from the subcontract row.
        Db.Insert(cs, "Contract", new { ContractCode = 3, Name = "Full", Arabic_Name = "دائم", ContractGroupCode = 1 });
        L(cs, "Contract", "ContractCode", (4, "Part", "جزئي"));
        L(cs, "SubContractGroups", "SubContractGroupCode", (1, "Staff", "موظفون"), (2, "Projects", "مشاريع"));
        L(cs, "Currencies", "CurrencyCode", (2, "Riyal", "ريال"));
        L(cs, "Sections", "SectionCode", ("S1", "Sales", "مبيعات"));
        L(cs, "Positions", "PositionCode", ("P1", "Clerk", "كاتب"));
        L(cs, "CostCenter", "CostCenter", ("C1", "Head", "المركز"));
        // Employee 7's subcontract has no position or cost center, so those fields are empty in
        // its row.
        Db.Insert(cs, "EmployeesSubContracts", new { EmployeeCode = 7, SubContractCode = 4, SubContractGroupCode = 2, SubContractDate = new DateTime(2023, 2, 1),
            SubContractExpireDate = new DateTime(2023, 12, 31), Amount = 1500.0, SectionCode = "S1", CurrencyCode = 2, ManagerCode = 8 });
        // Employee 8's subcontract must not appear in the results for employee 7.
        Db.Insert(cs, "EmployeesSubContracts", new { EmployeeCode = 8, SubContractCode = 4, Amount = 700.0 });

        string Rows(List<EmployeeContractModel> l) => Join(l, c => $"{c.EmployeeCode}|{c.EmployeeName}|{c.ContName}|{c.ContractGroupName}|{c.SectionName}|{c.PositionName}|" +
            $"{c.CurrencieName}|{c.MangerName}|{c.CostCenterName}|{c.Amount}|{c.ContractDate:yyyy-MM-dd}|{c.ContractExpireDate:yyyy-MM-dd}");
        // The main contract comes first, then the subcontract; the main row shows TotalSalary 9000
        // and ContractDate and ContractExpireDate, not the hiring date.
        Assert.Equal("7|Sara|Full|Staff|Sales|Clerk|Riyal|Omar|Head|9000|2020-01-06|2025-01-05;7|Sara|Part|Projects|Sales||Riyal|Omar||1500|2023-02-01|2023-12-31",
            Rows(En(cs).GetAllEmployeesSubContracts(7)));
        // Arabic mode swaps every name while codes, amounts and dates stay the same.
        Assert.Equal("7|سارة|دائم|موظفون|مبيعات|كاتب|ريال|عمر|المركز|9000|2020-01-06|2025-01-05;7|سارة|جزئي|مشاريع|مبيعات||ريال|عمر||1500|2023-02-01|2023-12-31",
            Rows(Ar(cs).GetAllEmployeesSubContracts(7)));

        // This read carries hiring, probation and expiry dates as nullable values, and the Hijri
        // hiring date as text.
        var c = Ar(cs).GetEmployeeContract(7);
        Assert.Equal((7, "دائم", "ريال", new DateTime(2020, 1, 5), "1441/05/10", new DateTime(2020, 4, 5), new DateTime(2025, 1, 5)),
            (c.EmployeeCode, c.ContName, c.CurrencieName, c.HiringDate.Value, c.HiringDateHijri, c.ProbationDate.Value, c.ContractExpireDate.Value));
        Assert.Equal("Full", En(cs).GetEmployeeContract(7).ContName);
        // This read returns both the English and the Arabic names whatever the repository
        // language.
        var p = En(cs).GetContractByEmpCode(7);
        Assert.Equal((7, "Full", "دائم", "Riyal", "ريال", new DateTime(2020, 1, 6), "1440/01/01"),
            (p.EmployeeCode.Value, p.ContractNameEn, p.ContractNameAr, p.CurrenciesNameEn, p.CurrenciesNameAr, p.ContractDate.Value, p.ExperienceDateHijri));
    }

    [Fact]
    public void InsuranceAndCardsWithRelatives()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, EmployeeCode = 7 });
        // The insurance number is stored on Employees and joined into the social insurance result.
        Db.Insert(cs, "Employees", new { EmployeeCode = 7, Name = "Sara", Arabic_Name = "سارة", InsuranceCode = 1, InsuranceNumber = 123456.0 });
        Db.Insert(cs, "SocialInsurance", new { EmployeeCode = 7, InsurerCode = 1, BasicEmployeeShare = 900.0, BasicCompanyShare = 1200.5,
            InsuranceDate = new DateTime(2020, 2, 1), InsuranceDateHijri = "1441/06/07", MaxBasic = 45000.0 });
        L(cs, "Insurer", "InsurerCode", (1, "GOSI", "التأمينات"));
        L(cs, "InsuranceTypes", "InsuranceCode", (1, "Saudi", "سعودي"));
        Db.Insert(cs, "HealthInsuranceCard", new { EmployeeCode = 7, HealthInsuranceTypeCode = 1, CardNumber = "M-7", IssuePlace = "Riyadh", IssueDateHijri = "1445/06/19", ExpireDate = new DateTime(2024, 12, 31) });
        L(cs, "HealthInsuranceTypes", "HealthInsuranceTypeCode", (1, "Gold", "ذهبي"));
        Db.Insert(cs, "Relatives", new { EmployeeCode = 7, RelativeTypeCode = 1, Name = "Mona", Arabic_Name = "منى", MedicalCardNumber = "M-7-1", MedicalIssuePlace = "Jeddah" });
        Db.Insert(cs, "Relatives", new { EmployeeCode = 7, RelativeTypeCode = 2, Name = "Adam", Arabic_Name = "آدم", MedicalCardNumber = "M-7-2", MedicalExpireDate = new DateTime(2025, 3, 1) });
        // A relative of employee 8, expected in neither employee's results.
        Db.Insert(cs, "Relatives", new { EmployeeCode = 8, RelativeTypeCode = 1, Name = "Huda", MedicalCardNumber = "M-8-1" });
        L(cs, "RelativeTypes", "RelativeTypeCode", (1, "Wife", "زوجة"), (2, "Son", "ابن"));
        Db.Insert(cs, "HealthCard", new { EmployeeCode = 7, CardNumber = "H-55", ExpireDate = new DateTime(2026, 5, 1), IssuePlace = "Dammam" });
        Db.Insert(cs, "EmployeeComprehensiveHealthInsurance", new { EmployeeCode = 7, ComprehensiveHealthInsuranceTypeCode = 1, ComprehensiveHealthInsuranceSalary = 8000.0,
            ComprehensiveHealthInsuranceEmployeeShare = 200.0, ComprehensiveHealthInsuranceIDNumber = "CHI-7" });
        L(cs, "ComprehensiveHealthInsuranceTypes", "ComprehensiveHealthInsuranceTypeCode", (1, "Family", "عائلي"));

        var s = Ar(cs).GetSocialInsurance(7);
        // Share values come back as text, 900 and 1200.5, while MaxBasic and InsuranceNumber come
        // back as doubles.
        Assert.Equal((7, "التأمينات", "سعودي", "900", "1200.5", new DateTime(2020, 2, 1), "1441/06/07", 45000.0, 123456.0),
            (s.EmployeeCode, s.InsurerName, s.InsuranceTypeName, s.BasicEmployeeShare, s.BasicCompanyShare, s.InsuranceDate, s.InsuranceDateHijri, s.MaxBasic, s.InsuranceNumber));
        Assert.Equal("GOSI", En(cs).GetSocialInsurance(7).InsurerName);

        // Relatives are sorted by card number because their order is not asserted; a missing issue
        // place or expiry date prints as empty.
        string Medical(MedicalInsuranceModel m) => $"{m.EmployeeCode}|{m.EmployeeName}|{m.CardNumber}|{m.IssuePlace}|{m.MedicalInsuranceType}|{m.IssueDateHijri}|{m.ExpireDate:yyyy-MM-dd}/" +
            Join(m.medicalInsuranceLsit.OrderBy(r => r.CardNumber), r => $"{r.EmployeeCode}|{r.RelativeName}|{r.RelativeTypeName}|{r.CardNumber}|{r.IssuePlace}|{r.ExpireDate:yyyy-MM-dd}");
        // Mona has no expiry date, so her row ends with a pipe; Adam has no issue place, so two
        // pipes meet.
        Assert.Equal("7|Sara|M-7|Riyadh|Gold|1445/06/19|2024-12-31/7|Mona|Wife|M-7-1|Jeddah|;7|Adam|Son|M-7-2||2025-03-01", Medical(En(cs).GetMedicalInsurance(7)));
        Assert.Equal("7|سارة|M-7|Riyadh|ذهبي|1445/06/19|2024-12-31/7|منى|زوجة|M-7-1|Jeddah|;7|آدم|ابن|M-7-2||2025-03-01", Medical(Ar(cs).GetMedicalInsurance(7)));
        // Employee 8 has a relative but no HealthInsuranceCard row, and the result is null.
        Assert.Null(En(cs).GetMedicalInsurance(8));

        var h = En(cs).GetEmployeeHealthCard(7);
        Assert.Equal((7, "H-55", new DateTime(2026, 5, 1), "Dammam"), (h.EmployeeCode, h.CardNumber, h.ExpireDate.Value, h.IssuePlace));
        var i = En(cs).GetComprehensiveHealthInsuranceData(7);
        // The type name comes back in both languages at once.
        Assert.Equal((7, 1, 8000.0, 200.0, "CHI-7", "Family", "عائلي"), (i.EmployeeCode, i.ComprehensiveHealthInsuranceTypeCode.Value, i.ComprehensiveHealthInsuranceSalary.Value,
            i.ComprehensiveHealthInsuranceEmployeeShare.Value, i.ComprehensiveHealthInsuranceIDNumber, i.InsuranceTypeName, i.InsuranceTypeArabic_Name));
    }

    [Fact]
    public void MedicalCareFiltersByTypeAndEmployeeWithRemainingBalance()
    {
        var cs = Db.Fresh();
        L(cs, "MedicalTypes", "MedicalTypeCode", (1, "Dental", "أسنان"), (2, "Optical", "بصريات"));
        // Invoices 1 and 2 belong to employee 7 and invoice 3 to employee 8; balance rows exist
        // only for type 1.
        Db.Insert(cs, "MedicalInvoices", new { Serial = 1.0, EmployeeCode = 7, MedicalTypeCode = 1, InvoiceNumber = "INV-1", Date = new DateTime(2024, 2, 3), Amount = 300.0, Comment = "Filling" });
        Db.Insert(cs, "MedicalInvoices", new { Serial = 2.0, EmployeeCode = 7, MedicalTypeCode = 2, Amount = 150.0 });
        Db.Insert(cs, "MedicalInvoices", new { Serial = 3.0, EmployeeCode = 8, MedicalTypeCode = 1, Amount = 80.0 });
        Db.Insert(cs, "MedicalCareBalances", new { EmployeeCode = 7, MedicalTypeCode = 1, CalculatedBalanceValue = 1000.5, ConsumptionValue = 250.25 });
        Db.Insert(cs, "MedicalCareBalances", new { EmployeeCode = 8, MedicalTypeCode = 1, CalculatedBalanceValue = 500.0, ConsumptionValue = 80.0 });

        string Care(List<MedicalCareModel> l) => Join(l.OrderBy(c => c.Serial), c => $"{c.Serial}|{c.EmployeeCode}|{c.MedicalTypeName}|{c.Amount}|{c.CalculatedBalanceValue}|{c.ConsumptionValue}|{c.Remaining}");
        // Filtering by employee alone returns both of employee 7's invoices; Optical has no
        // balance row, so balance, consumption and remaining are empty rather than the invoice
        // being dropped; remaining shows 750 for balance 1000.5 and consumption 250.25.
        Assert.Equal("1|7|Dental|300|1000.5|250.25|750;2|7|Optical|150|||", Care(En(cs).GetMedicalCareData(7, null)));
        // Filtering by type alone returns the Dental invoices of both employees, with remaining
        // 420 for balance 500 and consumption 80.
        Assert.Equal("1|7|أسنان|300|1000.5|250.25|750;3|8|أسنان|80|500|80|420", Care(Ar(cs).GetMedicalCareData(null, 1)));
        // With both filters only invoice 1 matches, so Single also checks that no other row comes
        // back.
        var one = En(cs).GetMedicalCareData(7, 1).Single();
        Assert.Equal((1.0, "INV-1", new DateTime(2024, 2, 3), "Filling"), (one.Serial, one.InvoiceNumber, one.Date.Value, one.Comment));
        // Each medical type carries its code, English name and Arabic name.
        Assert.Equal("1|Dental|أسنان;2|Optical|بصريات", Join(En(cs).GetMedicalTypes().OrderBy(t => t.Code), t => $"{t.Code}|{t.Name}|{t.LookupNameAr}"));
    }

    /// <summary>
    /// Both the main and the payroll databases need the same lookup rows for their names to
    /// resolve.
    /// </summary>
    static void SeedEducation(string cs)
    {
        L(cs, "Universities", "UniversityCode", (1, "Cairo", "القاهرة"), (2, "KSU", "الملك سعود"));
        L(cs, "Faculties", "FacultyCode", (1, "Law", "الحقوق"), (2, "Science", "العلوم"));
        L(cs, "Qualifications", "QualificationCode", (1, "BA", "بكالوريوس"), (2, "MA", "ماجستير"));
        L(cs, "Specializations", "SpecializationCode", (1, "Civil", "مدني"), (2, "Physics", "فيزياء"));
        L(cs, "Grades", "GradeCode", (1, "Good", "جيد"));
        L(cs, "FineSpecializations", "FineSpecializationCode", (1, "Optics", "بصريات"));
    }

    /// <summary>
    /// Flattens each qualification into English and Arabic names for university, faculty,
    /// qualification, specialization and grade, then grade year and fine specialization.
    /// </summary>
    static string Education(List<EmployeesQualificationsModel> l) => Join(l, q => $"{q.University_NameEN}|{q.University_NameAR}|{q.Faculty_NameEN}|{q.Faculty_NameAR}|" +
        $"{q.Qualification_NameEN}|{q.Qualification_NameAR}|{q.Specialization_NameEN}|{q.Specialization_NameAR}|{q.Grade_NameEN}|{q.Grade_NameAR}|{q.GradeYear}|{q.FineSpecialization_NameEN}|{q.FineSpecialization_NameAR}");

    /// <summary>
    /// Basic ends after the grade names because basic rows carry a grade; Full stops before the
    /// grade because full rows carry none.
    /// </summary>
    const string Basic = "Cairo|القاهرة|Law|الحقوق|BA|بكالوريوس|Civil|مدني|Good|جيد|", Full = "KSU|الملك سعود|Science|العلوم|MA|ماجستير|Physics|فيزياء|";

    // Codes 1 with grade 1 into EmployeeEducationData, codes 2 with fine specialization 1 into EmployeeEducationFullData.
    static void Education(string cs, bool full, int year) => Db.Execute(cs, full ? "insert into EmployeeEducationFullData (" + Cols + ", FineSpecializationCode) values (7, 2, 2, 2, 2, @year, 1)"
        : "insert into EmployeeEducationData (" + Cols + ", GradeCode) values (7, 1, 1, 1, 1, @year, 1)", new { year });

    /// <summary>
    /// The shared column list used by the Education seeding helper above.
    /// </summary>
    const string Cols = "EmployeeCode, UniversityCode, FacultyCode, QualificationCode, SpecializationCode, GradeYear";

    [Fact]
    public void PromotionsAndQualificationsWithNames()
    {
        var cs = Db.Fresh();
        // Every old and new value differs, so each name pair in the result shows which code it
        // came from.
        Db.Insert(cs, "Promotions", new { EmployeeCode = 7, PromotionDate = new DateTime(2023, 7, 1), OldLevel = 2, NewLevel = 3, OldSalary = 5000.0, NewSalary = 6500.0,
            OldSection = "S1", NewSection = "S2", OldPosition = "P1", NewPosition = "P2", OldLocation = 1, NewLocation = 2 });
        // Employee 8's promotion must not appear; Single below checks that only one row is
        // returned for employee 7.
        Db.Insert(cs, "Promotions", new { EmployeeCode = 8, OldSection = "S1", NewSection = "S1", OldPosition = "P1", NewPosition = "P1", OldLocation = 1, NewLocation = 1 });
        L(cs, "Sections", "SectionCode", ("S1", "Sales", "مبيعات"), ("S2", "Audit", "تدقيق"));
        L(cs, "Positions", "PositionCode", ("P1", "Clerk", "كاتب"), ("P2", "Auditor", "مدقق"));
        L(cs, "Location", "LocationCode", (1, "Riyadh", "الرياض"), (2, "Jeddah", "جدة"));
        var p = En(cs).GetEmployeesPromotion(7).Single();
        Assert.Equal("2023-07-01|2|3|5000|6500|Sales|مبيعات|Audit|تدقيق|Clerk|كاتب|Auditor|مدقق|Riyadh|الرياض|Jeddah|جدة",
            $"{p.PromotionDate:yyyy-MM-dd}|{p.OldLevel}|{p.NewLevel}|{p.OldSalary}|{p.NewSalary}|{p.OldSection_NameEN}|{p.OldSection_NameAR}|{p.NewSection_NameEN}|{p.NewSection_NameAR}|" +
            $"{p.OldPosition_NameEN}|{p.OldPosition_NameAR}|{p.NewPosition_NameEN}|{p.NewPosition_NameAR}|{p.OldLocation_NameEN}|{p.OldLocation_NameAR}|{p.NewLocation_NameEN}|{p.NewLocation_NameAR}");

        SeedEducation(cs);
        Education(cs, false, 2015);
        Education(cs, true, 2019);
        // The basic table gives year 2015 and no fine specialization.
        Assert.Equal(Basic + "2015||", Education(En(cs).GetEmployeesQualifications(7)));
        // The x variant reads the full table: no grade names, grade year 0 and empty fine
        // specialization names.
        Assert.Equal(Full + "||0||", Education(En(cs).GetEmployeesQualificationsx(7)));
    }

    [Fact]
    public void QualificationsReadFullDataOnlyWhen91AndPayroll()
    {
        // Main holds a basic row for 2015; payroll holds a basic row for 2016 and a full row for
        // 2019.
        string cs = Db.Fresh(), payroll = Db.Fresh();
        SeedEducation(cs);
        SeedEducation(payroll);
        Education(cs, false, 2015);
        Education(payroll, false, 2016);
        Education(payroll, true, 2019);
        Db.Config(cs, "ReadTimeAttandancePayRoll", "True");
        // The payroll flag alone switches to payroll's basic table, giving 2016.
        Assert.Equal(Basic + "2016||", Education(En(cs, payroll).GetEmployeesQualifications(7)));
        Db.Config(cs, "QualificationsRead", "91");
        // Adding QualificationsRead 91 switches to payroll's full table: year 2019 with fine
        // specialization Optics and no grade.
        Assert.Equal(Full + "||2019|Optics|بصريات", Education(En(cs, payroll).GetEmployeesQualifications(7)));
        Db.Config(cs, "ReadTimeAttandancePayRoll", "False");
        // With the payroll flag False the main basic row returns, even though QualificationsRead
        // is still 91.
        Assert.Equal(Basic + "2015||", Education(En(cs, payroll).GetEmployeesQualifications(7)));
    }

    [Fact]
    public void ActiveEmployeesAndDivisionsAsCodeDashName()
    {
        var cs = Db.Fresh();
        // Employee 2 is inactive and expected to be left out; employee 3 has no Arabic name.
        Db.Insert(cs, "Employees", new { EmployeeCode = 1, Name = "Ali", Arabic_Name = "علي", Active = 1 });
        Db.Insert(cs, "Employees", new { EmployeeCode = 2, Name = "Badr", Arabic_Name = "بدر", Active = 0 });
        Db.Insert(cs, "Employees", new { EmployeeCode = 3, Name = "Camil", Active = 1 });
        L(cs, "Divisions", "DivisionCode", ("D1", "Sales", "مبيعات"), ("D2", "Finance", "مالية"));

        // Each name is the code, a dash and the name, and inactive employee 2 is left out.
        Assert.Equal("1|1-Ali;3|3-Camil", Join(En(cs).GetEmployees().OrderBy(e => e.Code), e => $"{e.Code}|{e.Name}"));
        // A missing Arabic name leaves nothing after the dash, as in 3-.
        Assert.Equal("1|1-علي;3|3-", Join(Ar(cs).GetEmployees().OrderBy(e => e.Code), e => $"{e.Code}|{e.Name}"));
        // Divisions use the same code-dash-name form in each language.
        Assert.Equal("D1|D1-Sales;D2|D2-Finance", Join(En(cs).GetDivisions().OrderBy(d => d.DivisionCode), d => $"{d.DivisionCode}|{d.DivisionName}"));
        Assert.Equal("D1|D1-مبيعات;D2|D2-مالية", Join(Ar(cs).GetDivisions().OrderBy(d => d.DivisionCode), d => $"{d.DivisionCode}|{d.DivisionName}"));
    }

    [Fact]
    public void EmployeesByDivisionNarrowToTaskDatesAndEmployee()
    {
        var cs = Db.Fresh();
        // One task per employee: 1 and 4 on 10 March, 3 on 31 March, 2 on 1 April; employee 4 is
        // in D2.
        foreach (var (code, name, arabic, division, task) in new[] { (1, "Ali", "علي", "D1", new DateTime(2024, 3, 10)), (2, "Badr", "بدر", "D1", new DateTime(2024, 4, 1)),
            (3, "Camil", "كامل", "D1", new DateTime(2024, 3, 31)), (4, "Dana", "دانة", "D2", new DateTime(2024, 3, 10)) })
        {
            Db.Insert(cs, "Employees", new { EmployeeCode = code, Name = name, Arabic_Name = arabic, DivisionCode = division });
            Db.Insert(cs, "Tasks", new { EmployeeCode = code, Date = task });
        }
        // The end bound carries a time of 17:30, so the task at midnight on 31 March falls inside
        // the range.
        DateTime from = new DateTime(2024, 3, 1), to = new DateTime(2024, 3, 31, 17, 30, 0);
        string Names(List<LookupModel> l) => Join(l.OrderBy(e => e.Code), e => $"{e.Code}|{e.Name}");

        // Without dates every D1 employee returns, with the name followed directly by the code, as
        // in Ali1.
        Assert.Equal("1|Ali1;2|Badr2;3|Camil3", Names(En(cs).GetEmployeeByDivision(null, null, "D1", null)));
        // With both dates only employees with a task inside the range remain: 1 and 3, while 2's
        // task in April is out.
        Assert.Equal("1|علي1;3|كامل3", Names(Ar(cs).GetEmployeeByDivision(from, to, "D1", null)));
        // With only the start date set, all three D1 employees return, so dates narrow the list
        // only when both are given.
        Assert.Equal("1|Ali1;2|Badr2;3|Camil3", Names(En(cs).GetEmployeeByDivision(from, null, "D1", null)));
        // An employee code narrows the division list to that one employee.
        Assert.Equal("2|Badr2", Names(En(cs).GetEmployeeByDivision(null, null, "D1", 2)));
    }

    [Fact]
    public void ActiveNewsAndUserMenusByPrivileges()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "News", new { NewsCode = 1, Name = "Eid", Arabic_Name = "العيد", Description = "Closed", NewsDate = new DateTime(2024, 4, 8), IsActive = true });
        Db.Insert(cs, "News", new { NewsCode = 2, Name = "Old", IsActive = false });
        Db.Insert(cs, "News", new { NewsCode = 3, Name = "Portal", IsActive = true });
        // Inactive news 2 is left out; news 3 prints empty fields for its missing values.
        Assert.Equal("1|Eid|العيد|Closed|2024-04-08|True;3|Portal||||True",
            Join(En(cs).GetNews().OrderBy(n => n.NewsCode), n => $"{n.NewsCode}|{n.Name}|{n.Arabic_Name}|{n.Description}|{n.NewsDate:yyyy-MM-dd}|{n.IsActive}"));

        // User 5 is in group 10 and user 6 in group 11.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 5, SecurityGroupCode = 10 });
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 6, SecurityGroupCode = 11 });
        Db.Insert(cs, "SecurityGroupDetail", new { SecurityGroupID = 10, PrivilegeID = 100 });
        // Group 12 holds privilege 103, but no user belongs to that group.
        Db.Insert(cs, "SecurityGroupDetail", new { SecurityGroupID = 12, PrivilegeID = 103 });
        // User 5 holds privileges 101 and 102 directly.
        Db.Insert(cs, "SecurityUserDetail", new { SecurityUserID = 5, PrivilegeID = 101 });
        Db.Insert(cs, "SecurityUserDetail", new { SecurityUserID = 5, PrivilegeID = 102 });
        foreach (var (id, menu) in new[] { (100, 20), (101, 21), (102, 9), (103, 22) })
            Db.Insert(cs, "SecurityPrivilege", new { ID = id, SystemMenuCode = menu });
        Db.Insert(cs, "SystemMenu", new { SystemMenuCode = 9, Name = "Services" });
        foreach (var code in new[] { 20, 21, 22 })
            Db.Insert(cs, "SystemMenu", new { SystemMenuCode = code, ParentID = 9, Name = "M" + code });
        // User 5 gets menu 20 through group 10 and menu 21 through its own privilege; menu 9,
        // reached through privilege 102, is not listed, and menu 22 belongs only to group 12.
        Assert.Equal("20|M20;21|M21", Join(En(cs).GetUserSystemMenus(5).OrderBy(m => m.SystemMenuCode), m => $"{m.SystemMenuCode}|{m.Name}"));
        // Group 11 has no privileges and user 6 none of its own, so the list is empty.
        Assert.Empty(En(cs).GetUserSystemMenus(6));
    }

    [Fact]
    public void SystemMenuByParentOneToFour()
    {
        var cs = Db.Fresh();
        // Adds a menu row; visible and show default to true so each call states only what differs.
        void M(int code, int? parent, int seq, bool visible = true, bool show = true) =>
            Db.Insert(cs, "SystemMenu", new { SystemMenuCode = code, ParentID = parent, Name = "M" + code, Sequence = seq, IsVisible = visible, ShowInPrivilegePage = show });
        // 1: parents under 29 with children under 495-498; 2: under 108 and 500-503; 3: fixed parents with fixed children; 4: 9 with its own of 15, 16, 44, 386.
        M(496, 29, 1); M(495, 29, 2); M(497, 29, 3, visible: false);
        // Child 1503 is hidden from the privilege page and 1504 sits under invisible parent 497,
        // so neither is expected.
        M(1500, 495, 2); M(1501, 495, 1); M(1502, 496, 1); M(1503, 496, 2, show: false); M(1504, 497, 1);
        // 1601 sits under 502, which has no row, so only 500 and its child 1600 are expected.
        M(500, 108, 1); M(1600, 500, 1); M(1601, 502, 1);
        // 1700 is stored under 1001 yet is expected under 47; 1185 is invisible, so neither it nor
        // its child 1198 is expected.
        M(662, null, 1); M(701, 662, 1); M(700, 662, 2); M(47, null, 2); M(1700, 1001, 1); M(1185, null, 3, visible: false); M(1198, 1185, 1);
        M(345, null, 4); M(1203, 345, 1); M(544, null, 5); M(539, 544, 1); M(1094, null, 6); M(1138, 1094, 1); M(1174, 1094, 2);
        // 44 is stored under 4, not 9, and 386 is invisible, so neither is expected under 9.
        M(9, null, 1); M(15, 9, 2); M(16, 9, 1); M(44, 4, 1); M(386, 9, 3, visible: false);

        string Tree(int parentId) => Join(En(cs).GetSystemMenubyParent(parentId).SystemMenuParent, p => $"{p.SystemMenuCode}:{string.Join(",", p.SystemMenus.Select(c => c.SystemMenuCode))}");
        // Parents and children are ordered by Sequence: 496 before 495, and 1501 before 1500;
        // invisible 497 is dropped.
        Assert.Equal("496:1502;495:1501,1500", Tree(1));
        Assert.Equal("500:1600", Tree(2));
        // The fixed parents come in Sequence order 1, 2, 4, 5, 6, with their children in Sequence
        // order too.
        Assert.Equal("662:701,700;47:1700;345:1203;544:539;1094:1138,1174", Tree(3));
        // Under 9, child 16 with Sequence 1 comes before 15 with Sequence 2.
        Assert.Equal("9:16,15", Tree(4));
        var p = En(cs).GetSystemMenubyParent(4).SystemMenuParent.Single();
        // A top-level menu keeps a null ParentID, and Sequence comes back nullable.
        Assert.Equal((9, (int?)null, "M9", 1, true, true), (p.SystemMenuCode, p.ParentID, p.Name, p.Sequence.Value, p.IsVisible, p.ShowInPrivilegePage));
    }
}
