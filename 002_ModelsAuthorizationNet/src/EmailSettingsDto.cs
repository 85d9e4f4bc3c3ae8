/*
 * Data holder for SMTP connection settings: host, port, SSL flag, sender address and display name,
 * and login user name and password.
 */
namespace Models.Authorization_Net
{
    public class EmailSettingsDto
    {
        public string HostName { get; set; }
        public string FromAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int PortNumber { get; set; }
        public string DisplayName { get; set; }
        public bool EnableSsl { get; set; }
    }
}
