/*
 * Sends HTML mail with embedded inline images, records failed or skipped sends in the
 * EmailNotificationLog table, and renders Razor templates. SendMailWithEmbeddedImagesAsync is the
 * entry point: it loads SMTP settings from the ConfigParameter table. SendMailWithEmbeddedImages
 * then uses System.Net.Mail, or the EASendMail library for port 465 when the WorkByPort465 setting
 * is on. The first path rewrites each <img src="..."> to a cid: link; the second cuts it to a bare
 * file name, which EASendMail resolves against imagePhysicalPath. Errors from either path come
 * back as a message that the entry point logs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using Models.Authorization_Net;
using RazorEngine;
using DALTATO.Dapper;

namespace BLL.Helper
{
    /// <summary>
    /// Extension methods.
    /// </summary>
    public class ExtentionMethods
    {
        public static string RazorParse(string body, object model)
        {
            // The prepended @model line types the template with the model's runtime type; a null
            // model throws NullReferenceException here.
            return Razor.Parse("@model " + model.GetType().FullName + Environment.NewLine + body, model);
        }

        public static async Task<bool> SendMailWithEmbeddedImagesAsync(string connectionString, List<MailAddress> to, List<MailAddress> cc, List<Attachment> attachments,
           string subject, string mailBody, string imagePhysicalPath, long transactionCode, int appModuleCode, List<MailAddress> bcc = null)
        {
            // No user is passed in, so every log row written by this method gets CreatedBy 0.
            int sendActionBy = 0;
            EmailSettingsDto emailSettings = GetEmailSettings(connectionString);
            //Read if work by 465 port or not from db
            var canWorkByPort465 = DapperDataLayer.Query<Boolean>(connectionString, " select   ConfigValue  from [ConfigParameter]  where [ConfigKey] =N'WorkByPort465' " , null).FirstOrDefault();
            bool result = true;
            // A missing WorkByPort465 row yields false from FirstOrDefault, so the System.Net.Mail
            // path is used.
            if (to != null && to.Any())
            {
                result = ExtentionMethods.SendMailWithEmbeddedImages(emailSettings, to, cc, bcc, attachments, subject, mailBody, imagePhysicalPath, canWorkByPort465, out string emailErrorMessage);
                // Only failures are logged: a successful send leaves the message empty and writes
                // no row.
                if (!string.IsNullOrEmpty(emailErrorMessage))
                {
                    SaveEmailNotificationLog(EmailNotificationLog(transactionCode, sendActionBy, appModuleCode, to, cc, emailErrorMessage, result), connectionString);
                }
            }
            else
            {
                // With null or no recipients nothing is sent; a failed entry with empty address
                // lists is logged and false is returned.
                result = false;
                SaveEmailNotificationLog(EmailNotificationLog(transactionCode, sendActionBy, appModuleCode, new List<MailAddress>(), new List<MailAddress>(), "Users To Send Not Valid Or Empty", false), connectionString);
            }
            return result;
        }

        public static List<ConfigParameterModel> GetConfigParameters(string connectionString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                string sql = "SELECT ConfigKey, ConfigValue FROM ConfigParameter";
                // Every parameter row is read; GetEmailSettings filters this list in memory.
                var response = connection.Query<ConfigParameterModel>(sql).ToList();
                return response;
            }
        }

        public static EmailSettingsDto GetEmailSettings(string connectionString)
        {
            List<ConfigParameterModel> configParameters = GetConfigParameters(connectionString);

            // Each value comes from the first row with that key; with no ORDER BY, which of
            // several duplicate keys wins is not fixed. A missing MailPort becomes 0 and a missing
            // MailIsEnableSSL becomes false, because Convert maps null to those; non-numeric or
            // non-boolean text throws FormatException.
            EmailSettingsDto emailSettings = new EmailSettingsDto()
            {
                HostName = configParameters.Where(x => x.ConfigKey == "MailHost").Select(x => x.ConfigValue).FirstOrDefault(),
                FromAddress = configParameters.Where(x => x.ConfigKey == "FromAddress").Select(x => x.ConfigValue).FirstOrDefault(),
                UserName = configParameters.Where(x => x.ConfigKey == "MailUserName").Select(x => x.ConfigValue).FirstOrDefault(),
                Password = configParameters.Where(x => x.ConfigKey == "MailPassword").Select(x => x.ConfigValue).FirstOrDefault(),
                PortNumber = Convert.ToInt32(configParameters.Where(x => x.ConfigKey == "MailPort").Select(x => x.ConfigValue).FirstOrDefault()),
                DisplayName = configParameters.Where(x => x.ConfigKey == "MailSenderName").Select(x => x.ConfigValue).FirstOrDefault(),
                EnableSsl = Convert.ToBoolean(configParameters.Where(x => x.ConfigKey == "MailIsEnableSSL").Select(x => x.ConfigValue).FirstOrDefault())
            };

            return emailSettings;
        }

        private static EmailNotificationLogDto EmailNotificationLog(long transactionCode, int actionBy, int appModuleCode, List<MailAddress> toUsers, List<MailAddress> ccUsers, string errorMessage, bool sendSuccess)
        {
            // toUsers must not be null, since Select would throw on it; a null ccUsers is logged
            // as an empty string, and RequestTypeId is always 0.
            return new EmailNotificationLogDto()
            {
                TransactionCode = transactionCode,
                RequestTypeId = 0,
                ToUsers = string.Join(",", toUsers.Select(x => x.Address).ToList()),
                CCUsers = ccUsers != null ? string.Join(",", ccUsers.Select(x => x.Address).ToList()) : string.Empty,
                Status = sendSuccess,
                ErrorMessage = errorMessage,
                AppModuleCode = appModuleCode,
                CreatedBy = actionBy
            };
        }
        /// <summary>Save Email notification into database [Audit] Table</summary>
        public static async void SaveEmailNotificationLog(EmailNotificationLogDto model, string connectionString)
        {
            // Both try blocks discard every exception, so a logging failure never reaches the
            // caller or changes a send result.
            try
            {
                // The bool status is stored as 1 or 0, null texts become empty strings, and
                // CreationDate comes from the database server clock via GETDATE().
                var stat = model.Status == true ? 1 : 0;
                StringBuilder sqlQuery = new StringBuilder();
                sqlQuery.AppendLine("insert into EmailNotificationLog");
                sqlQuery.AppendLine("([TransactionCode],[ToUsers] ,[CCUsers] ,[Status] ,[ErrorMessage],[AppModuleCode],[RequestTypeId] ,[CreationDate],[CreatedBy])  values");
                sqlQuery.AppendLine("(@TransactionCode,@ToUsers ,@CCUsers ,@Status,@ErrorMessage,@AppModuleCode,@RequestTypeId ,GETDATE(),@CreatedBy)");
                try
                {
                    using (IDbConnection connection = new SqlConnection(connectionString))
                        connection.Execute(sqlQuery.ToString(), new
                        {
                            model.TransactionCode,
                            ToUsers = model.ToUsers ?? string.Empty,
                            CCUsers = model.CCUsers ?? string.Empty,
                            Status = stat,
                            ErrorMessage = model.ErrorMessage ?? string.Empty,
                            model.AppModuleCode,
                            model.RequestTypeId,
                            model.CreatedBy
                        });
                }
                catch (Exception)
                {
                    // Nothing
                }
            }
            catch (Exception)
            {
                // Nothing
            }
        }

        public static bool SendMailWithEmbeddedImages(EmailSettingsDto emailSettings, List<MailAddress> to, List<MailAddress> cc, List<MailAddress> bcc, List<Attachment> attachments,
            string subject, string mailBody, string imagePhysicalPath, bool canWorkByPort465, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // Port 465 alone is not enough: the database flag must also be on, otherwise port
                // 465 also goes through SmtpClient.
                if (emailSettings.PortNumber == 465 & canWorkByPort465)
                {
                    return ExtentionMethods.SenEmailByPort465(emailSettings, to, cc, bcc, attachments, subject, mailBody, imagePhysicalPath);
                }
                // This setting is process-wide, so it affects every later
                // ServicePointManager-based connection in the application, not just this client.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault; //protocols allowed by the operating system

                using (SmtpClient smtpClient = new SmtpClient(emailSettings.HostName, emailSettings.PortNumber))
                {
                    using MailMessage mail = new MailMessage();
                    // The using declaration above disposes the message when the block ends, which
                    // also disposes the caller's Attachment objects and the linked image
                    // resources, so those attachments cannot be reused after this call.
                    mail.From = new MailAddress(emailSettings.FromAddress, emailSettings.DisplayName);
                    if (to != null)
                    {
                        foreach (var email in to)
                        {
                            mail.To.Add(email);
                        }
                    }
                    if (cc != null)
                    {
                        foreach (var email in cc)
                        {
                            mail.CC.Add(email);
                        }
                    }
                    if (bcc != null)
                    {
                        foreach (var email in bcc)
                        {
                            mail.Bcc.Add(email);
                        }
                    }
                    if (attachments != null)
                    {
                        foreach (var attachment in attachments)
                        {
                            mail.Attachments.Add(attachment);
                        }
                    }

                    // The HTML travels only in this alternate view, whose images are cid: links to
                    // linked resources.
                    AlternateView avHtml = ExtentionMethods.ConvertEmailBodyToAlternateView(mailBody, imagePhysicalPath);
                    mail.AlternateViews.Add(avHtml);
                    mail.Subject = subject;
                    mail.IsBodyHtml = true;

                    // For the SendGrid host a fixed API-key credential is always used, and the
                    // configured user name and password are ignored.
                    if (emailSettings.HostName == "smtp.sendgrid.net")
                    {
                        smtpClient.UseDefaultCredentials = false;
                        smtpClient.Credentials = new NetworkCredential("apikey", "<SENDGRID_API_KEY>");
                    }
                    else
                    {
                        // Credentials are set only when both values are present; otherwise the
                        // client keeps its default credential settings.
                        if ((!string.IsNullOrEmpty(emailSettings.UserName) && (!string.IsNullOrEmpty(emailSettings.Password))))
                        {
                            smtpClient.UseDefaultCredentials = false;
                            smtpClient.Credentials = new NetworkCredential(emailSettings.UserName, emailSettings.Password);
                        }
                    }

                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                    smtpClient.EnableSsl = emailSettings.EnableSsl;
                    // int.MaxValue milliseconds is about 24.8 days, so the blocking Send
                    // effectively waits without a timeout.
                    smtpClient.Timeout = int.MaxValue;
                    smtpClient.Send(mail);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown in the port 465 path, returns false with the
                // exception text for the caller to log.
                errorMessage = ex.Message.ToString();
                return false;
            }

        }

        private static bool SenEmailByPort465(EmailSettingsDto emailSettings, List<MailAddress> to, List<MailAddress> cc, List<MailAddress> bcc, List<Attachment> attachments,
            string subject, string mailBody, string imagePhysicalPath)
        {
            EASendMail.SmtpMail oMail = new EASendMail.SmtpMail("TryIt");
            // Only the address is set; the configured display name is not used on this path.
            oMail.From = emailSettings.FromAddress;
            if (to != null)
            {
                foreach (var email in to)
                {
                    // EASendMail takes plain address strings here, so MailAddress display names
                    // are dropped for To, Cc and Bcc.
                    oMail.To.Add(email.Address);
                }
            }
            if (cc != null)
            {
                foreach (var email in cc)
                {
                    oMail.Cc.Add(email.Address);
                }
            }
            if (bcc != null)
            {
                foreach (var email in bcc)
                {
                    oMail.Bcc.Add(email.Address);
                }
            }
            if (attachments != null)
            {
                foreach (var attachment in attachments)
                {
                    // Each attachment's stream is read fully into memory and then disposed by
                    // UseBinaryReader, so the Attachment cannot be sent again afterwards.
                    oMail.AddAttachment(attachment.Name, UseBinaryReader(attachment.ContentStream));
                }
            }

            // Image paths are cut to bare file names so that ImportHtml, given imagePhysicalPath
            // as the base folder, finds and embeds the local pictures along with the CSS.
            string fixedBody = ExtentionMethods.FixEmailBodyImagePath(mailBody);
            oMail.ImportHtml(fixedBody, imagePhysicalPath, EASendMail.ImportHtmlBodyOptions.ImportLocalPictures | EASendMail.ImportHtmlBodyOptions.ImportCss);
            oMail.Subject = subject;

            EASendMail.SmtpServer oServer = new EASendMail.SmtpServer(emailSettings.HostName);
            oServer.User = emailSettings.UserName;
            oServer.Password = emailSettings.Password;
            oServer.Port = emailSettings.PortNumber;
            oServer.ConnectType = EASendMail.SmtpConnectType.ConnectSSLAuto;

            EASendMail.SmtpClient oSmtp = new EASendMail.SmtpClient();
            oSmtp.SendMail(oServer, oMail);

            // Returns true whenever SendMail does not throw; exceptions go to the catch in
            // SendMailWithEmbeddedImages.
            return true;
        }

        public static byte[] UseBinaryReader(Stream stream)
        {
            byte[] allbytes;
            using (var br = new BinaryReader(stream))
            {
                // Reads Length bytes from the current position, so the stream must support Length,
                // and a stream not at its start yields fewer bytes; disposing the reader also
                // disposes the stream.
                allbytes = br.ReadBytes((int)stream.Length);
            }
            return allbytes;
        }

        private static string FixEmailBodyImagePath(string body)
        {
            int searchIndex = 0;
            while (true)
            {
                searchIndex = body.IndexOf("<img", searchIndex, StringComparison.OrdinalIgnoreCase);
                if (searchIndex == -1)
                    break;

                int srcIndex = body.IndexOf("src", searchIndex, StringComparison.OrdinalIgnoreCase);
                if (srcIndex > -1)
                {
                    // Assumes the exact form src=" with no spaces: skipping the five characters s,
                    // r, c, = and the quote lands on the first character of the path, which ends
                    // at the next double quote.
                    int quotesIndex = srcIndex + 5;
                    int endQuotesIndex = body.IndexOf("\"", quotesIndex, StringComparison.OrdinalIgnoreCase);
                    if (endQuotesIndex > -1)
                    {
                        string uriPath = body.Substring(quotesIndex, endQuotesIndex - quotesIndex);
                        // Replace changes every occurrence of the path in the body, not only this
                        // tag, e.g. "images/logo/a.png" becomes "a.png".
                        body = body.Replace(uriPath, uriPath.Split('/')[uriPath.Split('/').Length - 1]);
                    }
                }
                // Restarting one past this tag's start moves on to the next <img and keeps the
                // loop advancing.
                searchIndex = searchIndex + 1;
            }
            return body;
        }

        private static AlternateView ConvertEmailBodyToAlternateView(string body, string physicalPath)
        {
            int searchIndex = 0;
            List<LinkedResource> resources = new List<LinkedResource>();
            while (true)
            {
                searchIndex = body.IndexOf("<img", searchIndex, StringComparison.OrdinalIgnoreCase);
                if (searchIndex == -1)
                    break;

                int srcIndex = body.IndexOf("src", searchIndex, StringComparison.OrdinalIgnoreCase);
                if (srcIndex > -1)
                {
                    int quotesIndex = srcIndex + 5;
                    int endQuotesIndex = body.IndexOf("\"", quotesIndex, StringComparison.OrdinalIgnoreCase);
                    if (endQuotesIndex > -1)
                    {
                        string uriPath = body.Substring(quotesIndex, endQuotesIndex - quotesIndex);
                        // The id uses the src position, so each image in the body gets a distinct
                        // content id; only this tag's src is replaced.
                        string id = "pic" + srcIndex;
                        // Example: a src starting at index 120 turns this tag's value into
                        // "cid:pic120", keeping the text before the opening quote and from the
                        // closing quote onward.
                        body = body.Substring(0, quotesIndex) + "cid:" + id + body.Substring(endQuotesIndex);
                        // physicalPath is joined by plain concatenation, so it needs a trailing
                        // folder separator; every image is declared image/jpeg whatever its
                        // extension.
                        LinkedResource embeddedImage = new LinkedResource(physicalPath + Path.GetFileName(uriPath), "image/jpeg");
                        embeddedImage.ContentId = id;
                        resources.Add(embeddedImage);
                    }
                }
                searchIndex = searchIndex + 1;
            }

            AlternateView avHtml = default(AlternateView);
            // The rewritten body becomes the text/html view, and each collected image is attached
            // to it under its content id.
            avHtml = AlternateView.CreateAlternateViewFromString(body, null, "text/html");

            foreach (LinkedResource lr in resources)
            {
                avHtml.LinkedResources.Add(lr);
            }

            return avHtml;
        }

    }
}
