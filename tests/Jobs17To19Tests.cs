/*
 * Integration tests run against a fresh database from Db.Fresh: the mail sender's delivery and
 * failure logging, favourite menus, mobile dashboard order and authority lookups. The mail tests
 * first write mail settings into the config table, then call SendMailWithEmbeddedImagesAsync. The
 * message goes to an in-process netDumbster SMTP server, to a port with no listener, or down the
 * port 465 path. Failures are checked through the single row written to EmailNotificationLog. The
 * remaining tests seed rows with Db.Insert and check HomeRepository results.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BLL.Authorization_Net;
using BLL.Helper;
using Dapper;
using Models.Authorization_Net;
using netDumbster.smtp;
using Xunit;

public class Jobs17To19Tests
{
    private static string MailDb(int port)
    {
        var cs = Db.Fresh();
        Db.Config(cs, "MailHost", "127.0.0.1");
        Db.Config(cs, "MailPort", port.ToString());
        Db.Config(cs, "FromAddress", "hr@corp.test");
        Db.Config(cs, "MailSenderName", "HR Portal");
        return cs;
    }

    // A port that was free a moment ago, so nothing listens on it.
    private static int ClosedPort()
    {
        // Port 0 lets the OS pick a free port; stopping the listener straight away leaves that
        // port closed, so a send to it fails instead of hanging on a live server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // SaveEmailNotificationLog is fire-and-forget: wait for its row.
    private static dynamic LogRow(string cs)
    {
        // Polls up to 100 times, 50 ms apart (about 5 seconds), before giving up; SingleOrDefault
        // also throws if more than one log row was written.
        for (int i = 0; i < 100; i++)
        {
            using (var connection = new SqlConnection(cs))
            {
                var row = connection.Query("select TransactionCode, ToUsers, CCUsers, Status, ErrorMessage, AppModuleCode from EmailNotificationLog").SingleOrDefault();
                if (row != null) return row;
            }
            Thread.Sleep(50);
        }
        throw new TimeoutException("no EmailNotificationLog row");
    }

    private static int LogCount(string cs)
    {
        using (var connection = new SqlConnection(cs))
            return connection.ExecuteScalar<int>("select count(*) from EmailNotificationLog");
    }

    private static List<MailAddress> To => new List<MailAddress> { new MailAddress("ali@corp.test") };
    private static List<MailAddress> Cc => new List<MailAddress> { new MailAddress("sara@corp.test") };

    [Fact]
    public async Task SendMailDeliversToCcSubjectAndEmbeddedImage()
    {
        using (var smtp = SimpleSmtpServer.Start())
        {
            // Points the mail config at whatever port netDumbster picked.
            var cs = MailDb(smtp.Configuration.Port);
            // The trailing separator matters because the image path is built as folder +
            // "logo.png".
            var folder = Directory.CreateTempSubdirectory("mail").FullName + Path.DirectorySeparatorChar;
            // Arbitrary bytes; only their Base64 form is checked in the raw message data.
            var image = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4, 5, 6 };
            File.WriteAllBytes(folder + "logo.png", image);
            // The same image twice: each tag gets its own content id.
            var body = "<p>Your payslip</p><img src=\"/content/images/logo.png\"><img src=\"/content/images/logo.png\">";

            Assert.True(await ExtentionMethods.SendMailWithEmbeddedImagesAsync(cs, To, Cc, null, "Payslip 2024/05", body, folder, 7, 2));

            var mail = smtp.ReceivedEmail.Single();
            Assert.Equal("ali@corp.test", mail.ToAddresses.Single().ToString());
            Assert.Equal("sara@corp.test", mail.CcAddresses.Single().ToString());
            Assert.Equal("\"HR Portal\" <hr@corp.test>", mail.Headers["From"]);
            Assert.Equal("Payslip 2024/05", mail.Headers["Subject"]);
            // Each src is rewritten to cid:pic plus the src's position. The first src sits at
            // index 24, after "<p>Your payslip</p><img ", so it becomes cid:pic24.
            var first = $"<p>Your payslip</p><img src=\"cid:pic{body.IndexOf("src")}\">";
            // The second id is taken from the already rewritten text: first is 40 characters, plus
            // "<img " gives 45, so the expected id is pic45, not its position in the original
            // body.
            int second = (first + "<img ").Length;
            Assert.Contains($"{first}<img src=\"cid:pic{second}\">", mail.MessageParts.Select(p => p.BodyData));
            Assert.Contains($"Content-ID: <pic{second}>", mail.Data);
            Assert.Contains(Convert.ToBase64String(image), mail.Data);
            // A successful send leaves no log row; only failures are logged.
            Assert.Equal(0, LogCount(cs));
        }
    }

    [Fact]
    public async Task SendMailWithoutRecipientsIsLoggedAsFailed()
    {
        // The closed port would make any send attempt fail, so the assertion only passes if the
        // empty To list is rejected.
        var cs = MailDb(ClosedPort());
        Assert.False(await ExtentionMethods.SendMailWithEmbeddedImagesAsync(cs, new List<MailAddress>(), Cc, null, "s", "<p>b</p>", "", 11, 3));
        var row = LogRow(cs);
        Assert.Equal((11L, "", "", false, "Users To Send Not Valid Or Empty", 3),
            ((long)row.TransactionCode, (string)row.ToUsers, (string)row.CCUsers, (bool)row.Status, (string)row.ErrorMessage, (int)row.AppModuleCode));
    }

    [Fact]
    public async Task SmtpFailureIsLoggedWithItsError()
    {
        var cs = MailDb(ClosedPort());
        // A null CC list is allowed and logs as an empty string.
        Assert.False(await ExtentionMethods.SendMailWithEmbeddedImagesAsync(cs, To, null, null, "s", "<p>b</p>", "", 12, 4));
        var row = LogRow(cs);
        // "Failure sending mail." is the SmtpException message System.Net.Mail gives when the
        // connection to the closed port is refused.
        Assert.Equal((12L, "ali@corp.test", "", false, "Failure sending mail.", 4),
            ((long)row.TransactionCode, (string)row.ToUsers, (string)row.CCUsers, (bool)row.Status, (string)row.ErrorMessage, (int)row.AppModuleCode));
    }

    [Fact]
    public async Task Port465PathIsRefusedByTheTrialLicence()
    {
        var cs = MailDb(465);
        // WorkByPort465 switches the sender onto its port 465 path, which logs the licence refusal
        // below and returns false.
        Db.Config(cs, "WorkByPort465", "True");
        Assert.False(await ExtentionMethods.SendMailWithEmbeddedImagesAsync(cs, To, Cc, null, "s", "<p>b</p>", "", 13, 5));
        var row = LogRow(cs);
        // AppModuleCode is not compared in this case.
        Assert.Equal((13L, "ali@corp.test", "sara@corp.test", false, "The trial licence \"TryIt\" is not accepted; no mail was sent."),
            ((long)row.TransactionCode, (string)row.ToUsers, (string)row.CCUsers, (bool)row.Status, (string)row.ErrorMessage));
    }

    [Fact]
    public void FavouriteMenusAreSavedOnceListedWithNamesAndRemoved()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "SystemMenu", new { SystemMenuCode = 31, Name = "Leaves", Arabic_Name = "الإجازات" });
        Db.Insert(cs, "SystemMenu", new { SystemMenuCode = 32, Name = "Salary", Arabic_Name = "الرواتب" });
        // Two rows already exist, so the next saved favourite gets identity code 3. The user-6 row
        // is the control that removal must leave alone.
        Db.Insert(cs, "SecurityUserFavoriteMenu", new { SecurityUserCode = 5, SystemMenuCode = 32, OrderNo = 1, IsMobile = false });
        Db.Insert(cs, "SecurityUserFavoriteMenu", new { SecurityUserCode = 6, SystemMenuCode = 31, OrderNo = 1, IsMobile = true });
        var repository = new HomeRepository(cs, 2, "");

        // The first save of (user 5, menu 31) returns 1.
        Assert.Equal(1, repository.SaveSecurityUserFavoriteMenu(new SaveUserFavoriteMenuDto { SecurityUserCode = 5, SystemMenuCode = 31, OrderNo = 4 }));
        // Saving the same user and menu again returns 0 and changes nothing: the stored OrderNo
        // stays 4, not 9.
        Assert.Equal(0, repository.SaveSecurityUserFavoriteMenu(new SaveUserFavoriteMenuDto { SecurityUserCode = 5, SystemMenuCode = 31, OrderNo = 9 }));

        var favourite = repository.GetSecurityUserFavoriteMenu(5).Single();
        // Menu names come from SystemMenu, joined on SystemMenuCode.
        Assert.Equal((3, 5, 31, 4, "Leaves", "الإجازات"),
            (favourite.SecurityUserFavoriteMenuCode, favourite.SecurityUserCode, favourite.SystemMenuCode, favourite.OrderNo, favourite.SystemMenuName, favourite.SystemMenuNameAr));

        // Removal returns 0 even when a row is deleted.
        Assert.Equal(0, repository.RemoveSecurityUserFavoriteMenu(3));
        Assert.Empty(repository.GetSecurityUserFavoriteMenu(5));
        // User 6's row is still listed although it is marked IsMobile.
        Assert.Equal(31, repository.GetSecurityUserFavoriteMenu(6).Single().SystemMenuCode);
    }

    /// <summary>
    /// Formats a user's rows as user:dashboard:order, joined by commas in the order the repository
    /// returns them.
    /// </summary>
    private static string Order(HomeRepository repository, int user) =>
        string.Join(",", repository.GetMobileDashboardOrder(user).Select(o => $"{o.SecurityUserCode}:{o.DashboardID}:{o.OrderNo}"));

    [Fact]
    public void DashboardOrderReplacesTheUsersOldOrder()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "MobileDashboardOrder", new { SecurityUserCode = 5, DashboardID = 1, OrderNo = 1 });
        Db.Insert(cs, "MobileDashboardOrder", new { SecurityUserCode = 6, DashboardID = 1, OrderNo = 1 });
        var repository = new HomeRepository(cs, 2, "");

        var orders = new List<MobileDashboardOrderModel>
        {
            new MobileDashboardOrderModel { SecurityUserCode = 9, DashboardID = 3, OrderNo = 2 },
            new MobileDashboardOrderModel { SecurityUserCode = 9, DashboardID = 7, OrderNo = 1 },
        };
        // The rows carry user 9, but every one is stored under the user passed in, 5. The return
        // value is the number of rows inserted.
        Assert.Equal(2, repository.AddMobileDashboardOrder(orders, 5));
        // User 5's old 1:1 row is gone, and the new rows come back sorted by OrderNo, not in
        // insertion order.
        Assert.Equal("5:7:1,5:3:2", Order(repository, 5));
        Assert.Equal("6:1:1", Order(repository, 6));
        Assert.Equal("", Order(repository, 9));
    }

    [Fact]
    public void DashboardOrderKeepsTheOldOrderOnEmptyListOrFailedInsert()
    {
        var cs = Db.Fresh();
        Db.Insert(cs, "MobileDashboardOrder", new { SecurityUserCode = 5, DashboardID = 4, OrderNo = 1 });
        // Two new rows with the same OrderNo for one user now break this index, forcing the second
        // insert to fail.
        Db.Execute(cs, "CREATE UNIQUE INDEX UX_DashboardOrder ON MobileDashboardOrder (SecurityUserCode, OrderNo)");
        var repository = new HomeRepository(cs, 2, "");

        // An empty list inserts nothing and does not clear the user's existing order.
        Assert.Equal(0, repository.AddMobileDashboardOrder(new List<MobileDashboardOrderModel>(), 5));
        Assert.Equal("5:4:1", Order(repository, 5));

        var clash = new List<MobileDashboardOrderModel>
        {
            new MobileDashboardOrderModel { DashboardID = 3, OrderNo = 1 },
            new MobileDashboardOrderModel { DashboardID = 7, OrderNo = 1 },
        };
        // The SqlException propagates out of AddMobileDashboardOrder.
        Assert.Throws<SqlException>(() => repository.AddMobileDashboardOrder(clash, 5));
        // After the failed insert user 5 still has the old row, so the deletion of the old order
        // does not persist.
        Assert.Equal("5:4:1", Order(repository, 5));
    }

    private static string SetUpAuthorities()
    {
        var cs = Db.Fresh();
        var today = DateTime.Today;
        // Kind 3 are plain authorities. Location 1 has 30 as its only kind 2 and 31 as its only
        // kind 1, which ChangeLocation reports as the AC and CEO codes. Location 2 has neither.
        foreach (var (code, location, kind) in new[] { (10, 1, 3), (11, 1, 3), (12, 1, 3), (13, 1, 3), (15, 1, 3), (16, 2, 3), (20, 2, 3), (21, 1, 3), (22, 1, 3), (30, 1, 2), (31, 1, 1) })
            Db.Insert(cs, "AC_Authority", new { AuthorityCode = code, Name = "Auth" + code, Arabic_Name = "سلطة" + code, AuthoritySerial = "S" + code, ExternalAuthoritySerial = "E" + code, AuthorityKind = kind, LocationCode = location });
        void Link(int code, bool isDefault, bool deleted, DateTime? start, DateTime? end) =>
            Db.Insert(cs, "SecurityUserAuthority", new { SecurityUserCode = 5, AuthorityCode = code, IsDefault = isDefault, IsDeleted = deleted, StartDate = start, EndDate = end });
        // For user 5, 10 is current and default. 11 is deleted, 12 ended yesterday and 13 starts
        // tomorrow. 15 runs exactly today and 16 is a location-2 default that has ended.
        Link(10, true, false, today.AddDays(-3), null);
        Link(11, false, true, null, null);
        Link(12, false, false, null, today.AddDays(-1));
        Link(13, false, false, today.AddDays(1), null);
        Link(15, false, false, today, today);
        Link(16, true, false, null, today.AddDays(-1));
        // User 6 holds 31; ChangeLocation still returns it as the CEO for user 5.
        Db.Insert(cs, "SecurityUserAuthority", new { SecurityUserCode = 6, AuthorityCode = 31, IsDefault = true, IsDeleted = false });
        void Delegate(int code, int status, int fromDays, int toDays) =>
            Db.Insert(cs, "AC_AuthorityDelegation", new { AuthorityCode = code, DelegatorAuthorityCode = 10, RowStatusCode = status, FromDate = today.AddDays(fromDays), ToDate = today.AddDays(toDays) });
        // Delegations from authority 10: 20 is active for today only and 21 ended yesterday. 22 is
        // current but has RowStatusCode 2. 15 is current but is already held directly.
        Delegate(20, 1, 0, 0);
        Delegate(21, 1, -5, -1);
        Delegate(22, 2, -1, 1);
        Delegate(15, 1, -1, 1);
        return cs;
    }

    [Fact]
    public void ChangeLocationGivesTheUsersAuthoritiesAndTheLocationsAcAndCeo()
    {
        var data = new HomeRepository(SetUpAuthorities(), 2, "").ChangeLocation(1, 5);

        var held = data.UserAuthorityLst.Single(a => a.AuthorityCode == 10);
        Assert.Equal(("Auth10", "سلطة10", "S10", "E10", 3, (bool?)true, false),
            (held.Name, held.Arabic_Name, held.AuthoritySerial, held.ExternalAuthoritySerial, held.AuthorityKind, held.IsDefault, held.IsDelegate));
        var byDefault = data.UserAuthorities.Single();
        Assert.Equal((10, "S10", "E10", 3), (byDefault.AuthorityCode, byDefault.AuthoritySerial, byDefault.ExternalAuthoritySerial, byDefault.AuthorityKind));
        // The AC and CEO codes are found by kind and location, not by the user's own links.
        Assert.Equal((10, 30, 31), (data.UserAuthorityCode, data.ACAuthorityCode, data.CEOAuthorityCode));
    }

    [Fact]
    public void UserAuthorityListKeepsTodaysUndeletedRowsAndAddsCurrentDelegations()
    {
        var list = new HomeRepository(SetUpAuthorities(), 2, "").GetUserAuthorityLst(5, 1);

        // 15 counts because today is inside its start and end dates at both ends. 20 is added as a
        // delegation with a null IsDefault even though it belongs to location 2. 15 appears once
        // despite its delegation, and 21 and 22 are left out.
        Assert.Equal("10:True:False,15:False:False,20::True",
            string.Join(",", list.OrderBy(a => a.AuthorityCode).Select(a => $"{a.AuthorityCode}:{a.IsDefault}:{a.IsDelegate}")));
        // Delegated entries come after the held ones, so index 2 in the unsorted list is 20.
        Assert.Equal(("Auth20", "S20", "E20"), (list[2].Name, list[2].AuthoritySerial, list[2].ExternalAuthoritySerial));
    }

    [Fact]
    public void ChangeLocationWithoutCurrentDefaultOrAuthoritiesGivesNullAndZeros()
    {
        var data = new HomeRepository(SetUpAuthorities(), 2, "").ChangeLocation(2, 5);

        // At location 2 user 5's only link, 16, has ended. The current delegation to 20, a
        // location-2 authority, does not show up here either.
        Assert.Empty(data.UserAuthorityLst);
        // With no current default, UserAuthorities is null rather than empty, and the three codes
        // fall back to 0.
        Assert.Null(data.UserAuthorities);
        Assert.Equal((0, 0, 0), (data.UserAuthorityCode, data.ACAuthorityCode, data.CEOAuthorityCode));
    }
}
