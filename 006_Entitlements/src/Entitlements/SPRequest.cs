/*
 * A list of users, each with a uuid, email, premium flag and deal type.
 */
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class SPUser
    {
        public string uuid { get; set; }

        public string email { get; set; }

        public bool premium { get; set; }

        public string dealType { get; set; }
    }

    public class SPRequestList
    {
        public List<SPUser> users { get; set; }
    }
}
