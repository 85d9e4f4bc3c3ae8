// Example caller: builds a database from Schema.sql, adds one employee with a user account and
// a few settings, then reads them back through the business layer.
using System;
using System.IO;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using BLL.Authorization_Net;
using Dapper;

// The connection string is the first command-line argument; run without one, args[0] throws
// IndexOutOfRangeException.
var connectionString = args[0];
using (var connection = new SqlConnection(connectionString))
{
    var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql"));
    // GO is a batch separator of SQL tools, not a T-SQL statement, so the script is cut at lines
    // holding only GO (in any case, surrounding spaces allowed) and each non-blank piece is sent
    // as its own batch.
    foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        if (batch.Trim().Length > 0) connection.Execute(batch);
    // Dapper runs this insert once per element of the array, giving two ConfigParameter rows.
    connection.Execute("insert into ConfigParameter (ConfigKey, ConfigValue) values (@Key, @Value)",
        new[] { new { Key = "MailSenderName", Value = "HR Portal" }, new { Key = "ReadTimeAttandancePayRoll", Value = "False" } });
    connection.Execute("insert into Location (LocationCode, Name, Arabic_Name) values (1, @Name, @Arabic)", new { Name = "Head Office", Arabic = "المقر الرئيسي" });
    // Code 7 ties this row to the SecurityUser row below and to GetGeneralnformation(7);
    // LocationCode 1 is the location inserted just above.
    connection.Execute("insert into Employees (EmployeeCode, Name, Arabic_Name, Sex, BirthDate, Mobile, LocationCode) values (7, @Name, @Arabic, 1, @BirthDate, @Mobile, 1)",
        new { Name = "Omar Said", Arabic = "عمر سعيد", BirthDate = new DateTime(1990, 4, 2), Mobile = "0500000007" });
    connection.Execute("insert into SecurityUser (SecurityUserCode, UserName, EmployeeCode) values (1, @UserName, 7)", new { UserName = "omar" });
}

// The setup connection is closed by this point; each repository is handed only the connection
// string, and the MailSenderName row inserted above is the value read here.
Console.WriteLine("MailSenderName: " + new CommenRepository(connectionString).GetConfigParameter("MailSenderName"));
var profile = new HomeRepository(connectionString, 2).GetGeneralnformation(7);
Console.WriteLine($"Employee {profile.EmployeeCode}: {profile.EmployeeName}, {profile.LocationName}, born {profile.BirthDate:yyyy-MM-dd}, mobile {profile.Mobile}, sex {profile.Sex}");
