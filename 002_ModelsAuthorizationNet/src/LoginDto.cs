namespace Models.Authorization_Net
{
    /// <summary>
    /// User login credentials
    /// </summary>
    public class LoginDto
    {
        /// <summary>
        /// Username for authentication
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password for authentication
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// FCM token for push notifications
        /// </summary>
        public string FcmToken { get; set; }
    }
}
