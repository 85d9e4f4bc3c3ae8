// Stand-in for the EASendMail package, which is not served: only the members that
// ExtentionMethods.SenEmailByPort465 calls. The licence check stays in force: no licence
// code is accepted, so SendMail always refuses and sends nothing.
using System;
using System.Collections.Generic;

namespace EASendMail
{
    [Flags]
    public enum ImportHtmlBodyOptions
    {
        ImportLocalPictures = 1,
        ImportCss = 2
    }

    public enum SmtpConnectType
    {
        ConnectSSLAuto
    }

    public class SmtpMail
    {
        public SmtpMail(string licenseCode)
        {
            LicenseCode = licenseCode;
        }

        public string LicenseCode { get; }
        public string From { get; set; }
        public List<string> To { get; } = new List<string>();
        public List<string> Cc { get; } = new List<string>();
        public List<string> Bcc { get; } = new List<string>();
        public string Subject { get; set; }
        public string HtmlBody { get; private set; }
        public Dictionary<string, byte[]> Attachments { get; } = new Dictionary<string, byte[]>();

        public void AddAttachment(string fileName, byte[] content)
        {
            Attachments[fileName] = content;
        }

        /// <summary>
        /// Keeps the HTML as given and ignores basePath and options, so no local pictures or CSS
        /// are embedded, unlike EASendMail, whose ImportHtml can import both.
        /// </summary>
        public void ImportHtml(string html, string basePath, ImportHtmlBodyOptions options)
        {
            HtmlBody = html;
        }
    }

    public class SmtpServer
    {
        public SmtpServer(string server)
        {
            Server = server;
        }

        public string Server { get; }
        public string User { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public SmtpConnectType ConnectType { get; set; }
    }

    public class SmtpClient
    {
        public void SendMail(SmtpServer server, SmtpMail mail)
        {
            throw new InvalidOperationException($"The trial licence \"{mail.LicenseCode}\" is not accepted; no mail was sent.");
        }
    }
}
