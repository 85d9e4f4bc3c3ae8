/*
 * Database tests for reading settings by key and by category, the Azure flag, sending reads to a
 * payroll database, the general-information view of an employee and the employee guide. Each test
 * gets its own database from Db.Fresh, seeds rows through Db.Insert and Db.Config, then builds a
 * HomeRepository on that connection string. As the asserts show, the second constructor argument
 * selects the language of returned names, 1 giving Arabic and 2 English; a third argument carries
 * the payroll connection string.
 */
using System;
using System.Linq;
using BLL.Authorization_Net;
using BLL.Helper;
using Xunit;

public class Jobs01To02Tests
{
    [Fact]
    public void SettingsAreReadByKeyAndByCategory()
    {
        var cs = Db.Fresh();
        // Only this row fills Name and Arabic_Name; the other settings leave them null.
        Db.Insert(cs, "ConfigParameter", new { ConfigKey = "MailHost", Name = "Mail host", Arabic_Name = "خادم البريد", ConfigValue = "mail.local", ConfigCategoryCode = 3 });
        Db.Insert(cs, "ConfigParameter", new { ConfigKey = "MailPort", ConfigValue = "2525", ConfigCategoryCode = 3 });
        // Kept in category 4 so that the category 3 lookup returns exactly MailHost and MailPort.
        Db.Insert(cs, "ConfigParameter", new { ConfigKey = "MailIsEnableSSL", ConfigValue = "True", ConfigCategoryCode = 4 });
        Db.Config(cs, "FromAddress", "hr@example.com");

        var common = new CommenRepository(cs);
        Assert.Equal("mail.local", common.GetConfigParameter("MailHost"));
        // An unknown key yields null.
        Assert.Null(common.GetConfigParameter("NoSuchKey"));

        var category = new HomeRepository(cs, 1).GetConfigParameterByCategory(3);
        // Keys are sorted before comparing because the lookup's row order is not asserted.
        Assert.Equal(new[] { "MailHost", "MailPort" }, category.Select(c => c.ConfigKey).OrderBy(k => k).ToArray());
        Assert.Equal("خادم البريد", category.Single(c => c.ConfigKey == "MailHost").Arabic_Name);

        // Four setting rows exist across categories 3, 4 and the uncategorised FromAddress, and
        // all of them are returned.
        Assert.Equal(4, ExtentionMethods.GetConfigParameters(cs).Count);
        var mail = ExtentionMethods.GetEmailSettings(cs);
        // The port text 2525 comes back as an int and True as a bool; no user-name setting exists,
        // so UserName is null.
        Assert.Equal(("mail.local", 2525, true, "hr@example.com", null), (mail.HostName, mail.PortNumber, mail.EnableSsl, mail.FromAddress, mail.UserName));
    }

    [Fact]
    public void IsAzureFollowsItsSettingAndIsFalseWithout()
    {
        var cs = Db.Fresh();
        // With no WFWorkedAzure row the flag reads false.
        Assert.False(new HomeRepository(cs, 1).IsAzure());
        Db.Config(cs, "WFWorkedAzure", "True");
        Assert.True(new HomeRepository(cs, 1).IsAzure());
    }

    [Fact]
    public void PayrollSettingSendsReadsToThePayrollDatabase()
    {
        var main = Db.Fresh();
        var payroll = Db.Fresh();
        // The two databases close different periods, 2 in main and 5 in payroll, so the result
        // shows which one was read.
        Db.Insert(main, "Closing", new { PYear = 2024, Period = 2 });
        Db.Insert(payroll, "Closing", new { PYear = 2024, Period = 5 });
        Db.Config(main, "ReadTimeAttandancePayRoll", "True");
        // With the flag True the payroll database is read, and the result is the closed period
        // plus one: 5 gives 6.
        Assert.Equal(6, new HomeRepository(main, 1, payroll).GetClosingMonth(2024));

        // Config replaces the setting in place, so the same main database now gives 2 plus one,
        // which is 3.
        Db.Config(main, "ReadTimeAttandancePayRoll", "False");
        Assert.Equal(3, new HomeRepository(main, 1, payroll).GetClosingMonth(2024));
    }

    [Fact]
    public void GeneralInformationJoinsTheOrganisationByLanguage()
    {
        var cs = Db.Fresh();
        // The organisation chain runs Sections to Departments to Divisions to Org4 to Org5 through
        // the code and FatherCode columns; Location is linked to the employee directly.
        Db.Insert(cs, "Location", new { LocationCode = 1, Name = "Head Office", Arabic_Name = "المقر" });
        Db.Insert(cs, "Org5", new { Org5Code = "O5", Name = "Group", Arabic_Name = "المجموعة" });
        Db.Insert(cs, "Org4", new { Org4Code = "O4", Name = "Sector", Arabic_Name = "القطاع", FatherCode = "O5" });
        Db.Insert(cs, "Divisions", new { DivisionCode = "D1", Name = "Operations", Arabic_Name = "العمليات", FatherCode = "O4" });
        Db.Insert(cs, "Departments", new { DepartmentCode = "P1", Name = "Payroll", Arabic_Name = "الرواتب", DivisionCode = "D1" });
        Db.Insert(cs, "Sections", new { SectionCode = "S1", Name = "Salaries", Arabic_Name = "الأجور", DepartmentCode = "P1" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 1, Name = "Sara Ali", Arabic_Name = "سارة علي", Sex = false, LocationCode = 1, SectionCode = "S1" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 2, Name = "Omar Said", Arabic_Name = "عمر سعيد", Sex = true, BirthDate = new DateTime(1990, 4, 2) });
        Db.Insert(cs, "EmployeesExtend", new { EmployeeExtendCode = 2, ManagerCode = 1, EMail2 = "omar@home.example" });
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 2, UserName = "omar", EmployeeCode = 2, UserImage = "omar.png" });
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, UserName = "sara", EmployeeCode = 1 });

        // Language 1 returns the Arabic name at every level of the chain.
        var arabic = new HomeRepository(cs, 1).GetGeneralnformation(1);
        Assert.Equal(("سارة علي", "المقر", "الأجور", "الرواتب", "العمليات", "القطاع", "المجموعة"),
            (arabic.EmployeeName, arabic.LocationName, arabic.SectionsName, arabic.DepartmentName, arabic.DivisionName, arabic.OrganizationName4, arabic.OrganizationName5));
        // Sex false maps to the asserted Arabic word.
        Assert.Equal("أنثى", arabic.Sex);

        // Employee 2 has no location or section; the manager name comes from
        // EmployeesExtend.ManagerCode 1 resolved to employee 1, and e-mail, image and user name
        // come from EmployeesExtend and SecurityUser.
        var english = new HomeRepository(cs, 2).GetGeneralnformation(2);
        // The sex text stays Arabic even in English mode.
        Assert.Equal(("Omar Said", "Sara Ali", "omar@home.example", "omar.png", "omar", new DateTime(1990, 4, 2), "ذكر"),
            (english.EmployeeName, english.ManagerName, english.EMail2, english.UserImage, english.UserName, english.BirthDate, english.Sex));
        // With no location the name is null instead of the whole row being lost.
        Assert.Null(english.LocationName);
    }

    [Fact]
    public void ProfileAndGuideOfEmployeesWithAndWithoutData()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "Employees", new { EmployeeCode = 3, Name = "No Account", EmployeeGuide = "G-3" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 4, Name = "No Guide" });
        var repository = new HomeRepository(cs, 2);
        // Employee 3 has no SecurityUser row, and the general information comes back null.
        Assert.Null(repository.GetGeneralnformation(3));
        Assert.Equal("G-3", repository.GetEmployeeGuideByEmployeeCode(3));
        // Without a guide value the employee code is returned as text.
        Assert.Equal("4", repository.GetEmployeeGuideByEmployeeCode(4));
    }
}
