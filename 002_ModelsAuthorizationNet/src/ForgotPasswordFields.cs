namespace Models.Authorization_Net
{
    // Fields that the forgot-password e-mail template reads through Razor.
    public class ForgotPasswordFields
    {
        public string UserName { get; set; }
        public string VercationCode { get; set; }
    }
}
