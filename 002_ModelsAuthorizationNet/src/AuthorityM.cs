namespace Models.Authorization_Net
{
    public class AuthorityM
    {
        public int AuthorityCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        // Null for delegated authorities, whose query does not select it.
        public bool? IsDefault { get; set; }
        public string AuthoritySerial { get; set; }
        public int AuthorityKind { get; set; }
        public string ExternalAuthoritySerial { get; set; }
        public bool IsDelegate { get; set; }
    }
}
