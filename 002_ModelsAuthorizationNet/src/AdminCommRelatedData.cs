/*
 * Data holder with two lists of AuthorityM and three separate authority codes; nothing here ties
 * the lists to the codes.
 */
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class AdminCommRelatedData
    {
        public List<AuthorityM> UserAuthorityLst { get; set; }
        public List<AuthorityM> UserAuthorities { get; set; }
        public int UserAuthorityCode { get; set; }
        public int ACAuthorityCode { get; set; }
        public int CEOAuthorityCode { get; set; }
    }
}
