using System.Collections.Generic;

namespace SMCommon
{
    /// <summary>
    /// String table of SMCommon: the literals its code reads by offset.
    /// </summary>
    internal static class StringTable
    {
        private static readonly Dictionary<int, string> m_strings = new Dictionary<int, string>
        {
            { 1314, "Value" },
            { 1328, "propertyExpression" },
            { 1368, "The expression is not a member access expression." },
            { 1470, "The member access expression does not access a property." },
            { 1586, "The referenced property is a static property." },
            { 1680, "AppDB" },
            { 8972, " " },
            { 9626, "TUDs" },
            { 10310, "application/json" },
            { 12348, "ProductName" },
            { 12550, " : " },
            { 12560, "SELECT * FROM Win32_OperatingSystem" },
            { 12634, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion" },
            { 12726, "CSDVersion" },
            { 12750, "Microsoft" },
            { 12772, "Microsoft " },
            { 14192, " PostRequest failed for " },
            { 14244, "POST" },
            { 14256, " Request error: " },
            { 14292, "TUD.ini" },
            { 14310, "TUD.cab" },
            { 14328, "TUDs.zip" },
            { 14384, "Caption" },
        };

        public static string Get(int offset)
        {
            return m_strings[offset];
        }
    }
}
