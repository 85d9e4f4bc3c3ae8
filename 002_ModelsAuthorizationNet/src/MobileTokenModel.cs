/*
 * Links a token string to a security user code and records its creation date, which is
 * non-nullable.
 */
using System;


namespace Models.Authorization_Net
{
    public class MobileTokenModel
    {
        public int MobileTokenCode { get; set; }
        public int SecurityUserCode { get; set; }
        public string Token { get; set; }
        public DateTime CreationDate { get; set; }

    }
}
