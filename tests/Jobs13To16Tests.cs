/*
 * Tests HomeRepository's user settings, notifications, password change and forgot-password steps,
 * grouped as jobs 13 to 16. Each test starts from a fresh database and seeds rows through the Db
 * helper. Where the call only returns data, the test checks the result directly; where it writes,
 * the test reads the tables back through Dapper with the Read helper. Password tests compare
 * stored values with EncryptionManager.Encrypt output. Forgot-password tests build UTC timestamps
 * around the current time to check codes created now and six minutes ago, and a change window
 * about ten minutes long.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BLL.Authorization_Net;
using Dapper;
using DALTATO.Encryption;
using Models.Authorization_Net;
using Xunit;

public class Jobs13To16Tests
{
    /// <summary>
    /// Opens its own connection per call and maps each row to T. ToList builds the list before the
    /// using block disposes the connection.
    /// </summary>
    private static List<T> Read<T>(string cs, string sql)
    {
        using (var connection = new SqlConnection(cs))
            return connection.Query<T>(sql).ToList();
    }

    /// <summary>
    /// Joins codes with commas; an empty sequence gives an empty string, which the no-match assert
    /// relies on.
    /// </summary>
    private static string Codes(IEnumerable<int> codes) => string.Join(",", codes);

    // Job 13: user settings
    [Fact]
    public void ChangeLanguageAndUpdateMobileSkinStoreTheValueQuoteIncluded()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, MobileLang = "ar", MobileSkin = "blue" });
        // A second user with the same values shows that the update touches only the user named.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 2, MobileLang = "ar", MobileSkin = "blue" });
        var repository = new HomeRepository(cs, 2, "");

        // Both values carry an apostrophe to check they are stored literally.
        repository.ChangeLanguage(1, "en'GB");
        Assert.Equal(1, repository.UpdateMobileSkin(1, "it's dark"));

        // User 2 still holding ar|blue proves only user 1 was written.
        Assert.Equal(new[] { "en'GB|it's dark", "ar|blue" }, Read<string>(cs, "select MobileLang + '|' + MobileSkin from SecurityUser order by SecurityUserCode"));
    }

    // Job 14: notifications
    [Fact]
    public void GetActiveNotificationsCountsUnopenedPerTypeLeavingOutWorkflowTemplates()
    {
        var cs = Db.Fresh();
        // Template type names supply the per-type subject of each count.
        Db.Insert(cs, "EmailTemplateType", new { EmailTemplateTypeCode = 3, Name = "Leave", Arabic_Name = "إجازة" });
        Db.Insert(cs, "EmailTemplateType", new { EmailTemplateTypeCode = 7, Name = "Loan", Arabic_Name = "سلفة" });
        // (notification, type, user, opened): types 1 and 160 are workflow templates, left out.
        foreach (var (code, type, user, opened) in new[] { (1, 3, 10, false), (2, 3, 10, false), (3, 7, 10, false), (4, 1, 10, false), (5, 160, 10, false), (6, 3, 10, true), (7, 7, 11, false) })
        {
            Db.Insert(cs, "Notification", new { NotificationCode = code, NotificationTypeCode = type });
            Db.Insert(cs, "NotificationUser", new { NotificationCode = code, UserCode = user, IsOpened = opened });
        }

        // User 10 has unopened notifications 1 and 2 of type 3 (6 is opened) and 3 of type 7 (7
        // belongs to user 11). Types 1 and 160 are left out, so the total is 3.
        var result = new HomeRepository(cs, 2, "").GetActiveNotifications(10);

        Assert.Equal(new[] { "3:2:Leave", "7:1:Loan" }, result.Items.Select(i => $"{i.NotificationTypeCode}:{i.NotificationsCount}:{i.Subject}"));
        Assert.Equal(3, result.TotalCount);
    }

    [Fact]
    public void GetNotificationFiltersAndMarksOnlyTheListedOnesOpened()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 10, Name = "Ali Hassan", Arabic_Name = "علي حسن" });
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 11, Name = "Omar" });
        // NotificationUserCode follows the notification code (identity 1..4).
        foreach (var (code, type, day, user, read) in new[] { (1, 3, 1, 10, true), (2, 7, 10, 10, false), (3, 3, 20, 10, false), (4, 3, 15, 11, false) })
        {
            Db.Insert(cs, "Notification", new { NotificationCode = code, NotificationTypeCode = type, Subject = "S" + code, Body = "B" + code, CreationDate = new DateTime(2024, 3, day) });
            Db.Insert(cs, "NotificationUser", new { NotificationCode = code, UserCode = user, IsOpened = false, IsReaded = read });
        }
        var repository = new HomeRepository(cs, 2, "");
        string Get(NotificationSearch search) => Codes(repository.GetNotification(search).Select(n => n.NotificationUserCode));
        string Opened() => Codes(Read<int>(cs, "select NotificationUserCode from NotificationUser where IsOpened = 1 order by NotificationUserCode"));

        // Type 3 for user 10 returns notifications 3 (day 20) then 1 (day 1), newest first; 4
        // belongs to user 11.
        Assert.Equal("3,1", Get(new NotificationSearch { UserCode = 10, NotificationTypeCode = 3 }));
        // Every returned row is marked opened as a side effect of the read.
        Assert.Equal("1,3", Opened());
        Assert.Equal("", Get(new NotificationSearch { UserCode = 10, NotificationTypeCode = 99 }));
        // A filter that matches nothing opens nothing.
        Assert.Equal("1,3", Opened());
        // Both date bounds are inclusive, so day 10 and day 20 are kept and day 1 is not.
        Assert.Equal("3,2", Get(new NotificationSearch { UserCode = 10, FromCreationDate = new DateTime(2024, 3, 10), ToCreationDate = new DateTime(2024, 3, 20) }));
        // ReadingStatus 1 keeps read rows and 0 keeps unread ones, judged by IsReaded.
        Assert.Equal("1", Get(new NotificationSearch { UserCode = 10, ReadingStatus = 1 }));
        Assert.Equal("3,2", Get(new NotificationSearch { UserCode = 10, ReadingStatus = 0 }));

        var all = repository.GetNotification(new NotificationSearch { UserCode = 10 });
        Assert.Equal("3,2,1", Codes(all.Select(n => n.NotificationCode)));
        var last = all[2];
        // UserReading mirrors IsReaded, and UserFullName is user 10's English name for language 2.
        Assert.Equal((3, "S1", "B1", new DateTime(2024, 3, 1), true, "Ali Hassan"), (last.NotificationTypeCode, last.Subject, last.Body, last.CreationDate.Value, last.UserReading, last.UserFullName));
        // User 11's row 4 is never returned, so it stays unopened.
        Assert.Equal("1,2,3", Opened());
    }

    [Fact]
    public void MarkNotificationAsReadByOneCodeAndByType()
    {
        var cs = Db.Fresh();
        foreach (var (code, type, user) in new[] { (1, 3, 10), (2, 3, 10), (3, 7, 10), (4, 3, 11) })
        {
            Db.Insert(cs, "Notification", new { NotificationCode = code, NotificationTypeCode = type });
            Db.Insert(cs, "NotificationUser", new { NotificationCode = code, UserCode = user, IsReaded = false });
        }
        var repository = new HomeRepository(cs, 2, "");
        string Read() => Codes(Read<int>(cs, "select NotificationUserCode from NotificationUser where IsReaded = 1 order by NotificationUserCode"));

        // A single code marks only that row, 3.
        repository.MarkNotificationAsRead(10, 3, null);
        Assert.Equal("3", Read());
        // A type marks user 10's type-3 rows 1 and 2; user 11's type-3 row 4 stays unread.
        repository.MarkNotificationAsRead(10, null, 3);
        Assert.Equal("1,2,3", Read());
    }

    [Fact]
    public void GetNotificationServiceLogAppliesEachFilter()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "NotificationTemplateType", new { NotificationTemplateTypeCode = 1, Name = "Payslip", Arabic_Name = "مسير" });
        Db.Insert(cs, "NotificationTemplateType", new { NotificationTemplateTypeCode = 2, Name = "Birthday", Arabic_Name = "ميلاد" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 5, Name = "Sara", Arabic_Name = "سارة" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 6, Name = "Omar", Arabic_Name = "عمر" });
        // Employee 5 has three logs of mixed type, sender and month; employee 6's log 4 tests the
        // employee filter.
        foreach (var (code, employee, type, sendBy, month) in new[] { (1, 5, 1, 100, 1), (2, 5, 2, 200, 2), (3, 5, 1, 200, 3), (4, 6, 1, 100, 2) })
            Db.Insert(cs, "NotificationServiceLog", new { NotificationServiceLogCode = code, EmployeeCode = employee, NotificationTemplateTypeCode = type, SendBy = sendBy, CreationDate = new DateTime(2024, month, 10), Message = "M" + code });
        // Language 1 makes the joined names come back in Arabic.
        var repository = new HomeRepository(cs, 1, "");
        // Codes are sorted first because these asserts do not depend on the result's order.
        string Get(EmployeeNotificationSearch search) => Codes(repository.GetNotificationServiceLog(search).Select(l => l.NotificationServiceLogCode).OrderBy(c => c));

        var logs = repository.GetNotificationServiceLog(new EmployeeNotificationSearch { EmployeeId = 5 }).OrderBy(l => l.NotificationServiceLogCode).ToList();
        Assert.Equal("1,2,3", Codes(logs.Select(l => l.NotificationServiceLogCode)));
        // Template type and employee names are joined in Arabic for language 1.
        Assert.Equal((5, 100, new DateTime(2024, 1, 10), "M1", 1, "مسير", "سارة"), (logs[0].EmployeeCode, logs[0].SendBy.Value, logs[0].CreationDate.Value, logs[0].Message, logs[0].NotificationTemplateTypeCode, logs[0].NotificationTemplateTypeName, logs[0].EmployeeName));
        Assert.Equal("1,3", Get(new EmployeeNotificationSearch { EmployeeId = 5, NotificationTemplateTypeCode = 1 }));
        Assert.Equal("2,3", Get(new EmployeeNotificationSearch { EmployeeId = 5, SendByCode = 200 }));
        // Both date bounds are inclusive: log 2, dated exactly 10 February, appears under either
        // bound.
        Assert.Equal("2,3", Get(new EmployeeNotificationSearch { EmployeeId = 5, FromCreationDate = new DateTime(2024, 2, 10) }));
        Assert.Equal("1,2", Get(new EmployeeNotificationSearch { EmployeeId = 5, ToCreationDate = new DateTime(2024, 2, 10) }));
    }

    // Job 15: change password
    private static string PasswordUser(int groupCode, int randomPasswordStatus = 0)
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityGroup", new { SecurityGroupCode = groupCode, PasswordPolicyCode = 1 });
        // Policy 1 needs at least 8 characters with a digit, a letter and a symbol.
        Db.Insert(cs, "PasswordPolicies", new { PasswordPolicyCode = 1, SecurityPasswordCount = 8, SecurityPasswordNumber = true, SecurityPasswordCharacters = true, SecurityPasswordSymbols = true });
        // Passwords are stored encrypted, so later checks compare against Encrypt output.
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, UserName = "ali", Password = EncryptionManager.Encrypt("old#pass1"), SecurityGroupCode = groupCode, RandomPasswordStatus = randomPasswordStatus });
        return cs;
    }

    [Fact]
    public void ChangePasswordStoresTheEncryptedPasswordAndEndsTheRandomPasswordStep()
    {
        // Ali starts at random-password status 2, and omar at 1.
        var cs = PasswordUser(4, 2);
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 2, UserName = "omar", Password = EncryptionManager.Encrypt("old#pass1"), SecurityGroupCode = 4, RandomPasswordStatus = 1 });
        Db.Config(cs, "WorkedByRandomPassword", "True");
        var repository = new HomeRepository(cs, 2, "");

        // A success returns 1 and reports the policy's minimum length, 8, through count.
        Assert.Equal(1, repository.ChangePassword(repository.GetUserByUserName("ali"), "new#pass1", out int count));
        Assert.Equal(8, count);
        Assert.Equal(1, repository.ChangePassword(repository.GetUserByUserName("omar"), "new#pass2", out count));

        // With WorkedByRandomPassword on, ali's status 2 moves to 3 and omar's 1 stays 1; both new
        // passwords are stored encrypted.
        var expected = new[] { EncryptionManager.Encrypt("new#pass1") + "|3", EncryptionManager.Encrypt("new#pass2") + "|1" };
        Assert.Equal(expected, Read<string>(cs, "select Password + '|' + convert(nvarchar(10), RandomPasswordStatus) from SecurityUser order by SecurityUserCode"));
    }

    [Fact]
    public void ChangePasswordRefusesEachBrokenRule()
    {
        var cs = PasswordUser(4);
        var repository = new HomeRepository(cs, 2, "");
        var user = repository.GetUserByUserName("ali");

        // Each password breaks one rule: -2 reuses the old one, -3 has no digit, -4 no letter, -5
        // no symbol. -6 is "n#1", which has all three kinds but only 3 of the 8 characters.
        Assert.Equal(-2, repository.ChangePassword(user, "old#pass1", out _));
        Assert.Equal(-3, repository.ChangePassword(user, "new#passX", out _));
        Assert.Equal(-4, repository.ChangePassword(user, "1234#5678", out _));
        Assert.Equal(-5, repository.ChangePassword(user, "newpass12", out _));
        Assert.Equal(-6, repository.ChangePassword(user, "n#1", out _));
        // No refused call changed the stored password.
        Assert.Equal(EncryptionManager.Encrypt("old#pass1"), Read<string>(cs, "select Password from SecurityUser").Single());
        // A forgotten password may be set again to the same one.
        Assert.Equal(1, repository.ChangePassword(user, "old#pass1", out _, forgetPassword: true));
    }

    [Fact]
    public void PasswordPolicyComesFromTheGroupsRowElseFromConfigParameter()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityGroup", new { SecurityGroupCode = 1, PasswordPolicyCode = 7 });
        Db.Insert(cs, "SecurityGroup", new { SecurityGroupCode = 2 });
        // Policy 7 sets no birth-date check, while config turns it on for groups without a policy.
        Db.Insert(cs, "PasswordPolicies", new { PasswordPolicyCode = 7, SecurityPasswordCount = 10, SecurityPasswordNumber = true, SecurityPasswordCharacters = false, SecurityPasswordSymbols = false, CheckPassportWhenChangeDefualtPassword = true });
        Db.Config(cs, "SecurityPasswordCount", "6");
        Db.Config(cs, "SecurityPasswordSymbols", "True");
        Db.Config(cs, "SecurityPasswordNumber", "False");
        Db.Config(cs, "CheckBirthDateWhenChangeDefualtPassword", "True");
        var repository = new HomeRepository(cs, 2, "");
        string Show(PasswordPolicyDto p) => $"{p.SecurityPasswordCount} {p.SecurityPasswordNumber} {p.SecurityPasswordCharacters} {p.SecurityPasswordSymbols} {p.CheckBirthDateWhenChangeDefualtPassword} {p.CheckPassportWhenChangeDefualtPassword}";

        // Group 1 takes every value from policy 7, including a false birth-date check, so config
        // does not fill gaps in a policy row.
        Assert.Equal("10 True False False False True", Show(repository.GetUserPasswordPolicyToChangePassword(1)));
        // Group 2 has no policy, so config supplies count 6, number False and symbols True.
        // Characters and the passport check are not configured and read False.
        Assert.Equal("6 False False True True False", Show(repository.GetUserPasswordPolicyToChangePassword(2)));
    }

    [Fact]
    public void CheckValidUpdatePasswordReportsTheFirstFactThatDiffers()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityGroup", new { SecurityGroupCode = 1, PasswordPolicyCode = 1 });
        // The policy turns on all five identity checks.
        Db.Insert(cs, "PasswordPolicies", new { PasswordPolicyCode = 1, CheckIdNumberWhenChangeDefualtPassword = true, CheckBirthDateWhenChangeDefualtPassword = true, CheckYearOfBirthWhenChangeDefualtPassword = true, CheckHiringDateWhenChangeDefualtPassword = true, CheckPassportWhenChangeDefualtPassword = true });
        var birth = new DateTime(1990, 4, 12);
        var hiring = new DateTime(2015, 9, 1);
        // Employee 5 is nationality 1; employee 6 is nationality 2 and also has a residence
        // number.
        Db.Insert(cs, "Employees", new { EmployeeCode = 5, BirthDate = birth, HiringDate = hiring, NationalityCode = 1, IdNumber = "1012" });
        Db.Insert(cs, "EmployeesExtend", new { EmployeeExtendCode = 5, PassportNumber = "P5" });
        Db.Insert(cs, "Employees", new { EmployeeCode = 6, BirthDate = birth, HiringDate = hiring, NationalityCode = 2, IdNumber = "2026" });
        Db.Insert(cs, "EmployeesExtend", new { EmployeeExtendCode = 6, ResidenceNumber = "R6", PassportNumber = "P6" });
        var repository = new HomeRepository(cs, 2, "");
        // The helper always passes group 1, so the policy above applies.
        int Check(int employee, DateTime birthDate, DateTime hiringDate, string id, int year, string passport) => repository.CheckValidUpdatePassword(
            new ChangePasswordModel { BirthDate = birthDate, HiringDate = hiringDate, IdNumber = id, YearOfBirth = year, PassportNum = passport },
            new SecurityUserModel { SecurityGroupCode = 1, EmployeeCode = employee });

        Assert.Equal(1, Check(5, birth, hiring, "1012", 1990, "P5"));
        // Each failing call changes one fact from the all-matching case: -1 an unknown employee,
        // then -2 birth date, -3 hiring date, -4 id, -5 birth year, -6 passport.
        Assert.Equal(-1, Check(9, birth, hiring, "1012", 1990, "P5"));
        Assert.Equal(-2, Check(5, birth.AddDays(1), hiring, "1012", 1990, "P5"));
        Assert.Equal(-3, Check(5, birth, hiring.AddDays(1), "1012", 1990, "P5"));
        Assert.Equal(-4, Check(5, birth, hiring, "1013", 1990, "P5"));
        Assert.Equal(-5, Check(5, birth, hiring, "1012", 1991, "P5"));
        Assert.Equal(-6, Check(5, birth, hiring, "1012", 1990, "P6"));
        // Other nationalities give their residence number, not the stored id number.
        Assert.Equal(1, Check(6, birth, hiring, "R6", 1990, "P6"));
        // Employee 6's stored IdNumber is refused as a wrong id.
        Assert.Equal(-4, Check(6, birth, hiring, "2026", 1990, "P6"));
    }

    // Job 16: forgot password
    [Fact]
    public void ForgotPasswordCodeHoldsFiveMinutesUntilConfirmedThenOpensTheChangeWindow()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, UserName = "ali" });
        var repository = new HomeRepository(cs, 2, "");

        var user = repository.GetUserByUserName("ali");
        Assert.Equal(1, user.SecurityUserCode);
        Assert.Null(repository.GetUserByUserName("nobody"));
        // A verification code is a six-digit number.
        Assert.InRange(repository.GetVercationCode(), 100000, 999999);

        // One code is created now and one six minutes ago, both for user 1.
        Assert.Equal(1, repository.AddsecurityUserForgotPassword(new SecurityUserForgotPasswordDto { SecurityUserCode = 1, VercationCode = 123456, CreationDate = DateTime.UtcNow }));
        repository.AddsecurityUserForgotPassword(new SecurityUserForgotPasswordDto { SecurityUserCode = 1, VercationCode = 654321, CreationDate = DateTime.UtcNow.AddMinutes(-6) });
        // Only the recent code is accepted.
        Assert.True(repository.CheckVercationCode(123456, 1));
        Assert.False(repository.CheckVercationCode(654321, 1));
        // A pending code is bound to the user it was sent to.
        Assert.False(repository.CheckVercationCode(123456, 2));

        var confirmed = DateTime.UtcNow;
        // Confirms the code for the user with that user name.
        repository.UpdateSecurityUserForgotPassword(123456, "ali");
        // A confirmed code is no longer accepted as pending.
        Assert.False(repository.CheckVercationCode(123456, 1));
        Assert.True(repository.CheckChangeValidUntilDate(1, out DateTime? until));
        // The change window ends about ten minutes after confirmation; the bounds allow one second
        // either side of the moments the call could have run.
        Assert.InRange(until.Value, confirmed.AddMinutes(10).AddSeconds(-1), DateTime.UtcNow.AddMinutes(10).AddSeconds(1));
    }

    [Fact]
    public void ChangeWindowStaysClosedForAWrongCodeAndAfterItEnds()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SecurityUser", new { SecurityUserCode = 1, UserName = "ali" });
        // Confirmed fifteen minutes ago: the window ended five minutes ago.
        var ended = new DateTime(DateTime.UtcNow.AddMinutes(-5).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);
        Db.Insert(cs, "SecurityUserForgotPassword", new { SecurityUserCode = 1, VercationCode = 123456, CreationDate = DateTime.UtcNow, IsValidVercation = false });
        Db.Insert(cs, "SecurityUserForgotPassword", new { SecurityUserCode = 2, VercationCode = 222222, CreationDate = DateTime.UtcNow, IsValidVercation = true, ChangeValidUntilDate = ended });
        var repository = new HomeRepository(cs, 2, "");

        // A code nobody holds confirms nothing.
        repository.UpdateSecurityUserForgotPassword(999999, "ali");
        Assert.False(repository.CheckChangeValidUntilDate(1, out DateTime? until));
        // Without a confirmed row, until stays null.
        Assert.Null(until);
        // User 1's own code is still pending and valid.
        Assert.True(repository.CheckVercationCode(123456, 1));
        Assert.False(repository.CheckChangeValidUntilDate(2, out until));
        // An ended window is refused but its end time is still returned.
        Assert.Equal(ended, until);
    }

    [Fact]
    public void GetEmailTemplateTakesTheLevelThenTheGeneralTypeThenTheDefault()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "EmailTemplate", new { EmailTemplateId = 1, EmailTemplateTypeCode = 477, GeneralTypeCode = 2, IsDefault = false, Subject = "General", Body = "g" });
        Db.Insert(cs, "EmailTemplate", new { EmailTemplateId = 2, EmailTemplateTypeCode = 477, IsDefault = true, Subject = "Default", Body = "d" });
        Db.Insert(cs, "EmailTemplate", new { EmailTemplateId = 3, EmailTemplateTypeCode = 477, IsDefault = false, Subject = "Level", Body = "l", MessageTemplate = "m", SubjectAppendCode = true });
        Db.Insert(cs, "EmailTemplate", new { EmailTemplateId = 4, EmailTemplateTypeCode = 496, IsDefault = false, Subject = "Random" });
        // Level 3 of type 477 maps to template 3.
        Db.Insert(cs, "EmailTemplateLevels", new { EmailTemplateId = 3, EmailTemplateTypeCode = 477, LevelCode = 3 });
        var repository = new HomeRepository(cs, 2, "");

        // A mapped level wins over both the general-type and the default template.
        var level = repository.GetEmailTemplate(477, 3);
        Assert.Equal(("Level", "l", "m", true, 477), (level.Subject, level.Body, level.MessageTemplate, level.SubjectAppendCode, level.EmailTemplateTypeCode));
        // Level 9 has no mapping, so general type 2 picks template 1.
        Assert.Equal("General", repository.GetEmailTemplate(477, 9, 2).Subject);
        // Neither a level nor general type 9 matches, so type 477's default template 2 is used.
        Assert.Equal("Default", repository.GetEmailTemplate(477, null, 9).Subject);
        // Type 496 has only a non-default template, and with no level or general type given, the
        // result is null.
        Assert.Null(repository.GetEmailTemplate(496));
    }
}
