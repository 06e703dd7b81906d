/*
 * Shared constant values: one 16-byte array and, nested in MessageKey, the strings that tag
 * request and error messages, plus GUID strings that identify products, applications and ecomm
 * IDs. Every field is static but neither readonly nor const, so each read returns whatever value
 * was last assigned to it.
 */
namespace talnenia.EntitlementDefinitions
{
    public static class Constants
    {
        /// <summary>
        /// A single 16-byte buffer shared through the static field, so a caller that changes its
        /// elements changes them for every other reader.
        /// </summary>
        public static byte[] salt = new byte[16]; // supply the real salt

        /// <summary>
        /// Groups message key strings with product, application and ecomm GUID strings;
        /// ErrorResponseMessage takes ERROR_RESPONSE_KEY from here as its key.
        /// </summary>
        public class MessageKey
        {
            /// <summary>
            /// Request keys all begin with "request.", and the single error key begins with
            /// "response.".
            /// </summary>
            public static string ENTITLEMENT_REQUEST_KEY = "request.entitlement";
            public static string GET_SN_REQUEST_KEY       = "request.getSerialNumber";
            public static string CREATE_SN_REQUEST_KEY    = "request.createSerialNumber";
            public static string GET_REGISTRATION_REQUEST_TOKEN = "request.getRegistration";
            public static string GET_ECOMMID              = "request.getEcommId";
            public static string GET_SDKPROFILE_KEY = "request.getSDKProfile";
            public static string UNINSTALL_KEY = "request.uninstall";
            public static string TUD_REQUEST_KEY = "request.TUDs";
            public static string ENTITLEMENT_BY_APPID_REQUEST_KEY = "request.entitlementByAppId";
            public static string GET_SN_BY_APPID_REQUEST_KEY      = "request.getSerialNumberByAppId";
            public static string CREATE_SN_BY_APPID_REQUEST_KEY   = "request.createSerialNumberByAppId";
            public static string ENTITLEMENT_BY_PRODUCT_REQUEST_KEY = "request.entitlementByProduct";
            public static string GET_SN_BY_PRODUCT_REQUEST_KEY      = "request.getSerialNumberByProduct";
            public static string GET_SN_AND_ENTITLEMENT_REQUEST_KEY = "request.getSerialAndEntitlement";
            public static string ERROR_RESPONSE_KEY = "response.error";

            ////Freemium ProductIDs ////
            public static string FREEMIUM_PRODUCT = "B3672FFB-0109-40ED-8A1A-4BE123F08ED1";
            public static string PG_FREEMIUM_PRODUCT = "63CC3745-CAE3-4D1B-BCF3-9996753617B6";
            public static string MK_FREEMIUM_PRODUCT = "58737E36-3C4D-4F79-A3E6-A7934B903EED";
            public static string BP_FREEMIUM_PRODUCT = "D59CC353-E8E4-4F42-AD5A-F3B4BDC9034A";
            public static string SMP_FREEMIUM_PRODUCT = "6BF8C527-DA33-4001-97E1-4E2070BEA84F";
            
            /// <summary>
            /// GUIDs are held as upper-case strings, not Guid values, while Guid.ToString() gives
            /// lower case, so matching one against a Guid needs Guid.Parse or a case-insensitive
            /// comparison.
            /// </summary>
            public static string MELBETIX_PRODUCT             = "A50DE83F-EFEC-48D0-B4DC-3E98620FC509";
            
            //SCAN product ID
            public static string SCAN_PRODUCT             = "6EC3EEC9-B4EF-4291-A80D-904A077BC89C";

            ////Application IDs ////
            public static string DEFAULT_APPLICATION       = "F6EC5BC3-D8EC-45E3-8218-BB63E9B36D6C";
            /// <summary>
            /// The value is copied when the static fields initialize in textual order, so
            /// reassigning DEFAULT_APPLICATION later does not change this field.
            /// </summary>
            public static string MELBETIX_APPLICATION          = DEFAULT_APPLICATION;
            public static string SMX_APPLICATIONID = "6B79DA8B-3832-4591-A523-F958682D26EB";
            public static string PG_APPLICATIONID = "BF87F2E4-E140-42ED-B9F0-4FA2C2E6683F";
            public static string MK_APPLICATIONID = "8F8941C3-2A41-4220-99C7-8555990A09C2";
            public static string BP_APPLICATIONID = "2B47E9B4-4FEB-4431-8DD6-C06E3AB9542D";
            public static string NUP_APPLICATIONID = "BF5F12A5-6C7E-4DF6-947A-466224844C40";
           
            ////LANRAVEX ecomm IDs ////
            public static string LANRAVEX_ECOMMID = "DC655FF4-7029-49CD-BDFF-C7E1F1E5ADE5";
            public static string AOLUK_ECOMMID = "775DC055-3EB0-41A8-898A-934FAA12C7E4";
            public static string AOLDE_ECOMMID = "66535584-F04A-4683-90E6-7330CFB18AFF";
            
            //// Misc ////
            public static string ENTITLEMENTS     = "Entitlements";

            /// <summary>
            /// PRO_PRODUCTNAME is the display name paired with PRO_PRODUCTID; STD_PRODUCTID has no
            /// name constant beside it.
            /// </summary>
            public static string PRO_PRODUCTID = "88A8C50E-B46F-4067-B6D0-771DC3CCD0BE";
            public static string PRO_PRODUCTNAME = "System Mechanic Pro";
            public static string STD_PRODUCTID = "5488CB36-BE62-4606-B07B-2EE938868BD1";

		}
    }
}
