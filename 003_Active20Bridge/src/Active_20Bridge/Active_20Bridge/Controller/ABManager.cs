/*
 * Holds the process-wide licensing operations behind a lazily created singleton. Initialize routes
 * the controller library's logging through CommonUtil and initialises that library for the named
 * application. GetEntitlementState refreshes stored entitlement data and reads a feature value for
 * the current application id. ActivateKey checks a serial number, records the outcome in user
 * settings and then signals the named licensing event that ABController waits on.
 * GetActivationErrorCode reads that recorded outcome back.
 */
using System;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using System.Threading;

namespace MELBETIX.ABController
{
    public class ABManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the single instance once, on first access, even
        /// with concurrent callers.
        /// </summary>
        public static ABManager Instance { get { return lazy.Value; } }

        private static readonly Lazy<ABManager> lazy = new Lazy<ABManager>(() => ABManager.CreateInstance());
        private static ABManager CreateInstance()
        {
            return (new ABManager());
        }

        /// <summary>
        /// The two logger delegates are assigned first, so they are already set when the library's
        /// Initialize runs.
        /// </summary>
        public void Initialize(string applicationName)
        {
            talnenia.Controller.Controller.ExternalLogger = new Func<string, int, int, int>(CommonUtil.ExternalLog);
            talnenia.Controller.Controller.ExternalExceptionLogger = new Func<string, Exception, int, int, bool, int>(CommonUtil.ExternalExceptionLog);
            talnenia.Controller.Controller.Instance.Initialize(applicationName, true);
        }

        /// <summary>
        /// Reloads entitlement and user data and runs the automatic update, then reads
        /// PG_ClientSupport when the PG product and application id both match, otherwise
        /// MK_WorkstationSupport for MK. Returns Unlicensed when neither matches or any step
        /// throws. The feature integer is cast without a range check, so a value outside 0 to 3
        /// becomes an unnamed EntitlementState.
        /// </summary>
        public EntitlementState GetEntitlementState()
        {
            EntitlementState state = EntitlementState.Unlicensed;

            try
            {
                AppDBController.Instance.ReloadEntitlement();
                UserDBController.Instance.PrepareUserData();
                EntitlementController.Instance.AutoUpdateEntitlement();

                if (EntitlementController.IsPrivacyGuardian && AppProperties.Instance.ApplicationId.Equals(ApplicationConstants.PG_ApplicationId))
                {
                    state = (EntitlementState)(EntitlementController.GetFeatureInt(talnenia.EntitlementDefinitions.Entitlements.EntitlementFeatureType.PG_ClientSupport));
                }
                else if (EntitlementController.IsMalwareKiller && AppProperties.Instance.ApplicationId.Equals(ApplicationConstants.MK_ApplicationId))
                {
                    state = (EntitlementState)(EntitlementController.GetFeatureInt(talnenia.EntitlementDefinitions.Entitlements.EntitlementFeatureType.MK_WorkstationSupport));
                }
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
            }

            return state;
        }

        /// <summary>
        /// Blocks on the asynchronous serial check through .Result. A result fails when it parses
        /// as a positive integer or is shorter than ten characters: "3" stores code 3, "abc" fails
        /// to parse and stores NoKeyExistsForProduct (2), and "-5" stores -5. A non-numeric result
        /// of ten or more characters counts as success: it stores 0 and runs the automatic
        /// entitlement update.
        /// </summary>
        public bool ActivateKey(string serialNumber, string emailAddress)
        {
            try
            {
                // Create Event for Notification
                EventWaitHandle ActivationEvent = new EventWaitHandle(false, EventResetMode.AutoReset, CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);
                string result = EntitlementController.Instance.CheckSerialNumber(serialNumber, emailAddress).Result;

                bool success = true;
                int errCode = 0;

                if ((int.TryParse(result, out errCode) && errCode > 0) || result.Length < 10)
                {
                    talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName() + " ErrorCode : " + result, LogCategory.Information, LogPriority.Medium);
                    if (errCode == 0)
                    {
                        errCode = (int)EntitlementErrorCode.NoKeyExistsForProduct;
                    }
                    success = false;
                }

                if (success)
                {
                    errCode = 0;
                    EntitlementController.Instance.AutoUpdateEntitlement();
                }

                // The code is stored before the event is set, so listeners woken by the signal
                // read the new value.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ActivationErrorCode, errCode, true);
                ActivationEvent.Set();

                return success;
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
                // On an exception nothing is stored and the event is not signalled.
                return false;
            }
        }

        /// <summary>
        /// Returns -1 when the setting is absent or not an integer, or when reading throws;
        /// ActivateKey stores 0 after a success.
        /// </summary>
        public int GetActivationErrorCode()
        {
            try
            {
                UserDBController.Instance.PrepareUserData();

                int errCode = -1;
                if (!int.TryParse(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.ActivationErrorCode), out errCode))
                {
                    errCode = -1;
                }

                return errCode;
            }
            catch (Exception ex)
            {
                talnenia.Controller.Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Medium, true);
                return -1;
            }
        }

        /// <summary>
        /// Builds the URL from pageGuid with an empty second argument and opens it in the browser
        /// selected by WebBrowsers.IE.
        /// </summary>
        public void OpenBrowser(string productGuid, string pageGuid)
        {
            string browserUrl = EntitlementController.GetUrl(pageGuid, "");
            CommonUtil.StartBrowserProcess(browserUrl, WebBrowsers.IE);
        }
    }
}
