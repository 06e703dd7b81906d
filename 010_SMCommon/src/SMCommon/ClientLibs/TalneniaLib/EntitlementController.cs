using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using talnenia.Resources.Resources;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Data.SqlTypes;

namespace talnenia.Controller
{
    public class EntitlementController
    {
        /// <summary>
        /// One client shared by every call, created in the static constructor.
        /// </summary>
        static EntitlementClient _entitlementClient;

        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so the instance constructor, and its cache-only
        /// Initialize, runs once even with concurrent first callers.
        /// </summary>
        static readonly Lazy<EntitlementController> _instance = new Lazy<EntitlementController>(() => new EntitlementController());

        /// <summary>
        /// The controller as ActiveBridge uses it: initialized from the local cache when first asked.
        /// </summary>
        public static EntitlementController Instance => _instance.Value;

        /// <summary>
        /// Loads from the local cache only; nothing is fetched from the server here.
        /// </summary>
        EntitlementController()
        {
            Initialize();
        }

        /// <summary>
        /// Null until InitLicense has run, and whenever the selected component has no product.
        /// </summary>
        public static Product ActiveProduct;
        public static Products Products;

        public static Component SystemMechanic;
        public static Component PrivacyGuardian;
        public static Component MalwareKiller;
        public static Component ByePass;
        public static Component SystemShield;
        public static Component DriveScrubber;
        public static Component SearchAndRecover;

        public static bool IsFirstTimeUse;
        public static bool IsInitialized;

        /// <summary>
        /// Set just before this process signals the global event so the listener thread can tell
        /// its own signal apart; that thread clears it after each wake.
        /// </summary>
        static bool _entitlementUpdatedThreadWait;

        /// <summary>
        /// Runs once, before the first use of any static member, so the client exists and the
        /// listener thread is running before any entitlement call.
        /// </summary>
        static EntitlementController()
        {
            _entitlementClient = new EntitlementClient();
            StartEventHandlingThread();
        }

        #region Internal members
        static void InitializeEntitlementsFromResources()
        {
            byte[] bytes = SMCommon.Properties.Resources.AppDB;
            AppDBController.Instance.SaveEntitlementData(bytes);
        }

        /// <summary>
        /// Rebuilds Products and every component from the cached data and makes the SM3 product
        /// active. Returns false when the cache is empty or has no Entitlements, leaving the
        /// components and ActiveProduct as they were. The components must exist before
        /// SetActiveProduct reads them, and the registry is written last because it copies from
        /// ActiveProduct.
        /// </summary>
        static bool InitLicense()
        {
            dynamic objectFromString = AppDBController.Instance.GetEntitlementData();
            Products = new Products(objectFromString?.Entitlements);
            if (Products.Count() == 0)
                return false;

            var cs = Products.Select((prod, index) => new
                   {
                       index,
                       prod
                   }).
                   Where((p) => p.prod.ApplicationId.ToLower() == ApplicationConstants.SMX_ApplicationId.ToString() && p.prod.IsActivePaidVersion());

            // The same lowercase rule holds for SMUD_ApplicationId here and in every other
            // comparison against it.
            var b = Products.Select((prod, index) => new
                {
                    index,
                    prod
                }).
                Where((p) => p.prod.ApplicationId.ToLower() == ApplicationConstants.SMUD_ApplicationId && p.prod.IsActiveTrialVersion());

            // When an active paid SMX product and an active SMUD trial both exist, the first such
            // trial is dropped before the components are built. Only one entry is removed, and its
            // index was taken from the list before any removal, so it still points at that trial.
            if (cs.Count() > 0 && b.Count() > 0)
            {
                var index = b.First().index;
                Products.RemoveAt(index);
            }
            SystemMechanic = new Component(EntitlementFeatureType.SM3);
            PrivacyGuardian = new Component(EntitlementFeatureType.PG);
            MalwareKiller = new Component(EntitlementFeatureType.MK);
            ByePass = new Component(EntitlementFeatureType.BP);

            SystemShield = new Component(EntitlementFeatureType.SS);
            DriveScrubber = new Component(EntitlementFeatureType.DS);
            SearchAndRecover = new Component(EntitlementFeatureType.SR);



            SetActiveProduct(EntitlementFeatureType.SM3);
            UpdateRegistry();
            return true;
        }

        /// <summary>
        /// Writes only when the product key already exists: OpenSubKey returns null otherwise and
        /// the ?. calls are skipped. With no active product each value is written as an empty
        /// string. Any failure, such as missing write access to HKLM, is swallowed.
        /// </summary>
        static void UpdateRegistry()
        {
            try
            {
                // The 64-bit view makes 32-bit and 64-bit processes read and write the same key.
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey productKey = hklm.OpenSubKey(ApplicationConstants.EntitlementRootPath + CommonConstants.SystemMechanic, true))
                {
                    productKey?.SetValue(EntConst.Ent_SerialNumber, ActiveProduct?.SerialNumber ?? "");
                    productKey?.SetValue(EntConst.Ent_BrandId, ActiveProduct?.BrandId ?? "");
                    productKey?.SetValue(EntConst.Ent_Email, ActiveProduct?.EmailAddress ?? "");
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A missing, unreadable or empty value is always replaced by the built-in default. A value
        /// that is not a string makes its cast throw; anything read before that point is kept.
        /// </summary>
        static void GetValuesFromRegistry(out string EcommId, out string ProductId)
        {
            EcommId = string.Empty;
            ProductId = string.Empty;
            try
            {
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey productKey = hklm.OpenSubKey(ApplicationConstants.EntitlementRootPath + CommonConstants.SystemMechanic, false))
                {
                    EcommId = (string)productKey?.GetValue(EntConst.Ent_ECommId);
                    ProductId = (string)productKey?.GetValue(EntConst.Ent_ProductId);
                }
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(EcommId))
                EcommId = ApplicationConstants.talneniaECommId;
            if (string.IsNullOrEmpty(ProductId))
                ProductId = ApplicationConstants.SMUDProductId;
        }
        #endregion

        #region Entitlement methods

        public static event EntitlementUpdatedHandler EntitlementUpdated;

        public static string ProductName => ActiveProduct?.ProductName;

        public static string BaseUpdateUrl => ActiveProduct?.BaseUpdateUrl;

        /// <summary>
        /// ActiveBridge Ecomm identifier
        /// </summary>
        public static string ECommId => ActiveProduct?.ECommId ?? ApplicationConstants.talneniaECommId;

        /// <summary>
        /// ActiveBridge product identifier
        /// </summary>
        public static string ProductId => ActiveProduct?.ProductId ?? ApplicationConstants.SMUDProductId;

        /// <summary>
        /// Email address of the active product
        /// </summary>
        public static string EmailAddress => ActiveProduct?.EmailAddress;

        /// <summary>
        /// Product version, provided by ActiveBridge.
        /// </summary>
        public static string ProductVersion => ActiveProduct?.ProductVersion;

        /// <summary>
        /// Language in xx-XX format
        /// </summary>
        public static string Language => Settings.AppData.Language;

        /// <summary>
        /// User device or computer name.
        /// </summary>
        public static string DeviceName => Environment.MachineName;

        /// <summary>
        /// Expiration date of product
        /// </summary>
        public static DateTime ExpirationDate => ActiveProduct?.ExpirationDate ?? DateTime.MinValue;

        /// <summary>
        /// Serial Number for product.
        /// </summary>
        public static string SerialNumber => ActiveProduct?.SerialNumber;

        /// <summary>
        /// Segment Id for affiliates and other OEMs. If no segment then id is zero.
        /// </summary>
        public static int SegmentId => ActiveProduct?.SegmentId ?? 0;

        /// <summary>
        /// This will be set if trial is expired and offline
        /// and cannot contact Entitlement server within 
        /// Entitlement lifespan
        /// </summary>
        public static bool OfflineTrialExpired { get; private set; } = false;

        /// <summary>
        /// Active bridge ECommID + ProductID License state
        /// </summary>
        public static LicenseState LicenseState
        {
            get
            {
                try
                {
                    // A missing entitlement gives the enum's default value, not Keyless; Keyless
                    // results only from an exception.
                    return GetFeatureValue<LicenseState>(EntitlementFeatureType.LicenseState);
                }
                catch
                {
                    return LicenseState.Keyless;
                }
            }
        }


        /// <summary>
        /// Serial Number State if for the active bridge product ECommID + ProductID
        /// </summary>
        public static bool IsSNValid { get { return true; } }


        /// <summary>
        /// returns state of show SM3 recommendation on PG SM3 active button
        /// </summary>
        public static bool ShowPGRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsPGRecommended);
            }
        }




        /// <summary>
        /// returns state of hide free SM3 recommendation on PG SM3 active button
        /// </summary>
        public static bool ShowPGFreeRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsPGFreeRecommended);
            }
        }


        /// <summary>
        /// returns state of show SM3 recommendation on MK SM3 active button
        /// </summary>
        public static bool ShowMKRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsMKRecommended);
            }
        }

        /// <summary>
        /// returns state of hide free SM3 recommendation on MK SM3 active button
        /// </summary>
        public static bool ShowMKFreeRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsMKFreeRecommended);
            }
        }


        /// <summary>
        /// returns state of show SM3 recommendation on BP SM3 active button
        /// </summary>
        public static bool ShowBPRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsBPRecommended);
            }
        }

        /// <summary>
        /// returns state of hide free SM3 recommendation on BP SM3 active button
        /// </summary>
        public static bool ShowBPFreeRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsBPFreeRecommended);
            }
        }

        /// <summary>
        /// returns state of show SM3 recommendation on  SS SM3 active button
        /// </summary>
        public static bool ShowSSRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsSSRecommended);
            }
        }

        /// <summary>
        /// returns state of show SMUD recommendation
        /// </summary>
        public static bool ShowSMUDRecommendation
        {
            get
            {
                return GetFeatureValue<bool>(EntitlementFeatureType.IsSMUDRecommended);
            }
        }

        /// <summary>
        /// Allows Email/IFN activation 
        /// </summary>
        public static bool IsEmailActivation
        {
            get { return GetFeatureValue<bool>(EntitlementFeatureType.EnableEmailActivation); }
        }

        /// <summary>
        /// Allows UI to load specific Theme
        /// </summary>
        public static string DefaultTheme
        {
            get { return GetFeatureValue<string>(EntitlementFeatureType.DefaultTheme); }
        }

        /// <summary>
        /// Skip activation page
        /// </summary>
        public static bool IsAOL { get { return GetFeatureValue<bool>(EntitlementFeatureType.EnableEmailActivation); } }



        /// <summary>
        /// initializes license using entitlement server, then reloads it from the local cache.
        /// </summary>
        /// <returns></returns>
        static bool InitializeOnline()
        {
            string rEcommId, rProductId;
            GetValuesFromRegistry(out rEcommId, out rProductId);
            InitializeEntitlementsOnline(rEcommId, rProductId);
            // Success is judged by whether the cache holds products afterwards, not by the
            // server's error code, so a failed request still returns true while older cached
            // products exist.
            return InitLicense();
        }

        /// <summary>
        /// initializes license from local cache or using entitlement 
        /// server if InitOnline flag is set to true and fallback to 
        /// resources if connection fails.
        /// </summary>
        /// <param name="InitOnline">Set to true if initialize from entitlement server.</param>
        /// <returns>State of license.</returns>
        public static bool Initialize(bool InitOnline = false)
        {
            // Order matters. The cache is tried first. The server is asked only when online is
            // requested and the cache is empty or holds no activated product. The bundled resource
            // data is the last resort. Without InitOnline an empty cache simply returns false.
            bool res = InitLicense();
            if (InitOnline)
            {
                if (res == false || !IsAnyProductActivated())
                    res = InitializeOnline();

                if (!res)
                {
                    // Overwrites the local cache with the data bundled in the application's
                    // resources before reloading it.
                    InitializeEntitlementsFromResources();
                    res = InitLicense();
                }
            }

            return res;
        }

        /// <summary>
        /// Get the ProductName
        /// </summary>
        /// <returns></returns>
        public static string GetProductName()
        {
            return ProductName;
        }

        /// <summary>
        /// Get the ProductName associated with ApplicationId 
        /// </summary>
        /// <param name="AppID"></param>
        /// <returns></returns>
        public static string GetProductName(string AppID)
        {
            // AppID and Products must not be null; the comparison ignores case on both sides.
            Product Current = Products.Find((s) => s.ApplicationId.ToLower() == AppID.ToLower());
            if (Current != null) return Current.ProductName;
            return "";
        }

        /// <summary>
        /// Set active, SM3, PG or BP
        /// </summary>
        /// <param name="component"></param>
        public static void SetActiveProduct(EntitlementFeatureType component)
        {
            // Any other feature type leaves ActiveProduct unchanged. A component without a product
            // sets ActiveProduct to null, after which every feature getter returns its default.
            switch (component)
            {
                case EntitlementFeatureType.SM3:
                    ActiveProduct = SystemMechanic.Product;
                    break;
                case EntitlementFeatureType.SS:
                    ActiveProduct = SystemShield.Product;
                    break;
                case EntitlementFeatureType.SR:
                    ActiveProduct = SearchAndRecover.Product;
                    break;
                case EntitlementFeatureType.DS:
                    ActiveProduct = DriveScrubber.Product;
                    break;
                case EntitlementFeatureType.PG:
                    ActiveProduct = PrivacyGuardian.Product;
                    break;
                case EntitlementFeatureType.MK:
                    ActiveProduct = MalwareKiller.Product;
                    break;
                case EntitlementFeatureType.BP:
                    ActiveProduct = ByePass.Product;
                    break;
            }
        }

        /// <summary> 
        /// Features
        /// </summary>
        public static bool Dashboard => GetFeatureValue<bool>(EntitlementFeatureType.Dashboard);

        /// <summary>
        /// Tools & Advise Window
        /// </summary>
        public static bool Tools => GetFeatureValue<bool>(EntitlementFeatureType.Tools);

        /// <summary>
        /// Active Care Window
        /// </summary>
        public static bool ActiveCare => GetFeatureValue<bool>(EntitlementFeatureType.ActiveCare);

        /// <summary>
        /// Internet Security Window
        /// </summary>
        public static bool InternetSecurity => GetFeatureValue<bool>(EntitlementFeatureType.InternetSecurity);

        /// <summary>
        /// Live Boost Window
        /// </summary>
        public static bool LiveBoost => GetFeatureValue<bool>(EntitlementFeatureType.LiveBoost);

        /// <summary>
        /// Reports Window
        /// </summary>
        public static bool Reports => GetFeatureValue<bool>(EntitlementFeatureType.Reports);

        /// <summary>
        /// Is Drive scrubber tool available.
        /// </summary>
        public static bool IsDriveScrubber => GetFeatureValue<bool>(EntitlementFeatureType.IsDriveScrubber);

        /// <summary>
        /// Is SearchRecovery tool available.
        /// </summary>
        public static bool IsSearchRecovery => GetFeatureValue<bool>(EntitlementFeatureType.IsSearchRecover);
        public static bool
IsScanProduct => GetFeatureValue<bool>(EntitlementFeatureType.IsScanProduct);

        public static bool IsPaidVersionProduct
        => GetFeatureValue<bool>(EntitlementFeatureType.IsPaid);

        public static bool IsRetailProduct => GetFeatureValue<bool>(EntitlementFeatureType.IsRetailProduct);

        /// <summary>
        /// Bug report alert is shown.
        /// </summary>
        public static bool SendBugReport => GetFeatureValue<bool>(EntitlementFeatureType.SendBugReport);

        /// <summary>
        /// Show toaster title and message near the notification area
        /// </summary>
        public static int ToasterDisplaySeconds => GetFeatureValue<int>(EntitlementFeatureType.ToasterDisplaySeconds);

        /// <summary>
        /// TUDs post checkbox availability.
        /// </summary>
        public static bool IsTudsPostEnabled => GetFeatureValue<bool>(EntitlementFeatureType.EnableTUDPost);

        /// <summary>
        /// Toaster Alerts availability.
        /// </summary>
        public static bool IsToasterEnabled => GetFeatureValue<bool>(EntitlementFeatureType.EnableToaster);

        /// <summary>
        /// This is used to check if every tabs requires services to connect to entitlement servers.
        /// </summary>
        public static bool CheckForSerialNumber { get { return false; } }

        /// <summary>
        /// Is RunOnStart currently enabled.
        /// </summary>
        public static bool RunOnStart => GetFeatureValue<bool>(EntitlementFeatureType.RunOnStart);

        /// <summary>
        /// Entitlement data Lifespan.
        /// </summary>
        public static int EntitlementTimeToLive => GetFeatureValue<int>(EntitlementFeatureType.EntitlementTimeToLive);

        /// <summary>
        /// Product Update availability.
        /// </summary>
        public static bool IsProductUpdateEnabled => GetFeatureValue<bool>(EntitlementFeatureType.EnableProdUpdate);

        /// <summary>
        /// TUDS Available
        /// </summary>
        public static bool IsTUDsUpdateEnabled => GetFeatureValue<bool>(EntitlementFeatureType.EnableTUDS);

        /// <summary>
        /// ToolBox Windows Clean Up Entitloement
        /// </summary>
        public static bool IsToolBoxClean => GetFeatureValue<bool>(EntitlementFeatureType.ToolBoxClean);

        /// <summary>
        /// ToolBox Speed Up Entitlement
        /// </summary>
        public static bool IsToolBoxSpeedUp => GetFeatureValue<bool>(EntitlementFeatureType.ToolBoxSpeedUp);

        /// <summary>
        /// ToolBox Protect Entitlement
        /// </summary>
        public static bool IsToolBoxProtect => GetFeatureValue<bool>(EntitlementFeatureType.ToolBoxProtect);

        /// <summary>
        /// Is Telemetry Crash Reporting Enabled.
        /// </summary>
        public static bool IsTelemetryCrashReportingEnabled => GetFeatureValue<bool>(EntitlementFeatureType.IsTelemetryCrashReportingEnabled);

        /// <summary>
        /// Is SM family product.
        /// </summary>
        public static bool IsSMFamily => GetFeatureValue<bool>(EntitlementFeatureType.IsSMFamily);

        /// <summary>
        /// IS PAID BYE PASS VERSION
        /// </summary>
        public static bool IsPaidByePass => false;

        /// <summary>
        /// Is Speed Optimizor available.
        /// </summary>
        public static bool IsNetBooster => GetFeatureValue<bool>(EntitlementFeatureType.NetBooster);

        /// <summary>
        /// Is Privacy GuardianAvailable. IFN - SM3 Only
        /// </summary>
        public static bool IsPrivacyGuardian => GetFeatureValue<bool>(EntitlementFeatureType.IsPrivacyGuardian);

        /// <summary>
        /// Is Malware killer Available. IFN - SM3 Only
        /// </summary>
        public static bool IsMalwareKiller => GetFeatureValue<bool>(EntitlementFeatureType.IsMalwareKiller);








        /// <summary>
        /// TOOLBOX RECOVER  ENTITLEMENT
        /// </summary>
        public static bool IsToolBoxRecover => GetFeatureValue<bool>(EntitlementFeatureType.ToolBoxRecover);

        /// <summary>
        /// Is AdvancedUninstaller EncapsulateEntitlement.
        /// </summary>
        public static bool IsAdvanceduninstaller => GetFeatureValue<bool>(EntitlementFeatureType.IsAdvancedUnintaller);

        /// <summary>
        /// TOOLBOX MANAGE ENTITLEMENT
        /// </summary>
        public static bool IsToolBoxManage => GetFeatureValue<bool>(EntitlementFeatureType.ToolBoxManage);

        /// <summary>
        /// SUPER CONTROL PAINEL
        /// </summary>
        public static bool IsSuperControlPanel => GetFeatureValue<bool>(EntitlementFeatureType.SuperControlPanel);

        /// <summary>
        /// RegistryCleanup.
        
        /// </summary>
        public static bool IsRegistryCleanup => GetFeatureValue<bool>(EntitlementFeatureType.RegistryCleanup);

        /// <summary>
        /// Allow User to switch language.
        /// </summary>
        public static bool DisplayLanguageSelector => GetFeatureValue<bool>(EntitlementFeatureType.ApplicationLanguage);

        /// <summary>
        /// Show Red warning Hints for items.
        /// </summary>
        public static bool DisplayHints => GetFeatureValue<bool>(EntitlementFeatureType.ShowWarningHints);

        /// <summary>
        /// Display NAG to Install on another computer
        /// </summary>
        public static bool InstallOnAnotherComputer => GetFeatureValue<bool>(EntitlementFeatureType.InstallOnAnotherComputer);

        public static bool DisplayTabs => GetFeatureValue<bool>(EntitlementFeatureType.DisplayTabs);

        /// <summary>
        /// Checks for serial number against entitlement.
        /// </summary>
        public static bool IsSerialNumberExist { get { return true; } }

        /// <summary>
        /// Is repair allowed.
        /// </summary>
        public static bool Repair => IsRepairAllowed();

        /// <summary>
        /// Checks for System Shield Product Active.
        /// </summary>
        public static bool IsSystemShield => SystemShield.State == ComponentState.Full || SystemShield.State == ComponentState.Trial;

        /// <summary>
        /// Checks for PK/Negative Serial Numbers
        /// </summary>
        public static bool IsPerpetualKey => (bool)(ExpirationDate == SqlDateTime.MinValue) && IsSNValid;

        /// <summary>
        /// Check for Expiry
        /// </summary>
        public static bool IsServiceExpired => (GetFeatureValue<bool>(EntitlementFeatureType.IsPaid) &&
                                                LicenseState == LicenseState.Expired) || LicenseState == LicenseState.TrialHasPast;

        /// <summary>
        /// Check if trial has past
        /// </summary>
        public static bool IsTrialExpiredState => LicenseState == Common.LicenseState.TrialHasPast;

        /// <summary>
        /// Checks if trial or trial has past
        /// </summary>
        public static bool IsTrialState => LicenseState == Common.LicenseState.Trial || LicenseState == Common.LicenseState.TrialHasPast;


        /// <summary>
        /// Checks if Trial has past
        /// </summary>
        public static bool IsSMUDTrialExpiredState
        {
            get
            {
                var state = Products.Select((prod, index) => new { index, prod }).
                             Where((p) => p.prod.ApplicationId.ToLower() == ApplicationConstants.SMUD_ApplicationId).
                             Select((p) => p.prod).
                             FirstOrDefault();

                // With no SMUD product at all, both this and IsSMUDTrialState report true.
                if (state == null) return true;
                return state.LicenseState == Common.LicenseState.TrialHasPast;
            }
        }


        /// <summary>
        /// Checks if trial or trial has past
        /// </summary>
        public static bool IsSMUDTrialState
        {
            get
            {
                var state = Products.Select((prod, index) => new { index, prod }).
                             Where((p) => p.prod.ApplicationId.ToLower() == ApplicationConstants.SMUD_ApplicationId).
                             Select((p) => p.prod).
                             FirstOrDefault();

                if (state == null) return true;
                return state.LicenseState == Common.LicenseState.Trial || state.LicenseState == Common.LicenseState.TrialHasPast;
            }
        }


        public static bool IsOfferTrial => GetFeatureValue<bool>(EntitlementFeatureType.MMCOfferTrialRequest);


        static bool IsRepairAllowed()
        {
            return SystemMechanic.State.In(ComponentState.Full, ComponentState.Trial, ComponentState.Free);
        }


        public static TrialReminderState TrialReminder
        {
            get
            {
                // An expired trial state takes priority over the day count.
                if (IsTrialExpiredState)
                    return TrialReminderState.Expired;

                // The checks assume TrialPeriodRedDays is not above TrialPeriodOrangeDays. A
                // negative count turns the reminder off. Counts from Red up to Orange inclusive
                // give Orange, fewer give Red, and more give Off. For example, with Orange at 7
                // and Red at 3, 5 days is Orange and 2 is Red.
                int days = TrialDaysLeft;
                if (days < 0) return TrialReminderState.Off;

                if (days <= ControllerConstants.TrialPeriodOrangeDays &&
                    days >= ControllerConstants.TrialPeriodRedDays)
                    return TrialReminderState.Orange;

                if (days < ControllerConstants.TrialPeriodRedDays)
                    return TrialReminderState.Red;

                return TrialReminderState.Off;
            }
        }
        public static int TrialDaysLeft
        {
            get
            {
                // With no active product or no expiry the result is -1, which the reminder treats
                // as off.
                if (ExpirationDate == DateTime.MinValue)
                    return -1;
                try
                {
                    var expiryDate = ExpirationDate;

                    // The trial start is stored as DateTime ticks in text; a missing or unparsable
                    // value gives -1.
                    if (long.TryParse(Utils.GetSavedTrialStartPeriod(), out long TicksStart))
                    {
                        DateTime dateStart = new DateTime(TicksStart);
                        // Measured from the saved trial start to the expiry date. The cast drops
                        // the fraction, so 13.9 days gives 13.
                        TimeSpan ts = expiryDate - dateStart;
                        return (int)ts.TotalDays;
                    }
                    return -1;
                }
                catch { return -1; }
            }

        }
        public static bool IsKeylessState => ((GetFeatureValue<bool>(EntitlementFeatureType.IsPaid))
            && (LicenseState == LicenseState.Keyless));


        /// <summary>
        /// Returns the Activation URL
        /// </summary>
        /// <returns></returns>
        public static string GetBPActivationURL()
        {
            try
            {
                return GetFeatureValue<string>(EntitlementFeatureType.EnableBPSerialActivation);
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        public static bool IsToolAllInOnePCCleanup => true;
        public static bool IsInternetCleanup => true;
        public static bool IsWindowsCleanup => true;
        public static bool IsDS => true;

        /// <summary>
        /// Is Security Optimizer available.
        /// </summary>
        public static bool IsSecurityOptimizer => GetFeatureValue<bool>(EntitlementFeatureType.SecurityOptimizer);





        /// <summary>
        /// Is Privacy Shield available.
        /// </summary>
        public static bool IsPrivacyShield => GetFeatureValue<bool>(EntitlementFeatureType.PrivacyShield);

        public static bool IsConfigureSystemRestore => GetFeatureValue<bool>(EntitlementFeatureType.IsConfigureSystemRestore);

        public static bool IsSystemRestore => true;

        public static bool IsSystemTrubleshooter => true;

        public static bool IsStartupOptimizer => true;

        public static bool IsMemoryMechanic => true;

        public static bool IsProgramAccelerator => true;

        public static bool IsDiskDefrag => true;

        public static string GetFixNowLink()
        {
            return GetUrl(AppUrls.PageFixNow, "");
        }

        public static string GetAddTimeLink(string serialNumber = "")
        {
            return GetUrl(AppUrls.PageAddTime, serialNumber);
        }

        public static string GetHelpLink()
        {
            return GetUrl(AppUrls.PageContactUs, "");
        }
        public static string NeedHelpEnteringActivationKey()
        {
            return GetUrl(AppUrls.NeedHelpEnteringActivationKey, "");
        }
        public static string NoFirewallInstalled()
        {
            return GetUrl(AppUrls.NoFirewallInstalled, "");
        }
        public static string NoAntivirusInstalled()
        {
            return GetUrl(AppUrls.NoAntivirusInstalled, "");
        }

        public static string GetPrivacyPolicy()
        {
            return AppUrls.PrivacyPolicy;
        }

        public static string GetFeedbackUrl()
        {
            return GetUrl(AppUrls.PageYourFeedback, "");
        }

        public static string GetUpgradeUrl()
        {
            return GetUrl(AppUrls.PageUpgradeFromTrialNow, "");
        }

        public static string GetAddTimeUrl(string AppId)
        {

            // Trial and past-trial states get the upgrade page instead of the add-time page.
            if (IsTrialState)
                return GetUrl(AppUrls.PageUpgradeFromTrialNow, AppId);
            return GetUrl(AppUrls.PageAddTime, AppId);
        }

        public static string GetUrl(string pageId, string AppId = "")
        {
            // An empty AppId means the SMUD product. When nothing matches, SMUD and then SMX are
            // tried. If none is found, the request still goes out with null product fields. AppId
            // must not be null.
            if (AppId == "") AppId = ApplicationConstants.SMUD_ApplicationId;
            string url = string.Empty;
            var Current = Products.Where(s => s.ApplicationId.ToLower() == AppId.ToLower()).FirstOrDefault();
            if (Current == null)
                Current = Products.Where(s => s.ApplicationId.ToLower() == ApplicationConstants.SMUD_ApplicationId).FirstOrDefault();
            if (Current == null)
                Current = Products.Where(s => s.ApplicationId.ToLower() == ApplicationConstants.SMX_ApplicationId.ToString()).FirstOrDefault();
            url = AppUrls.CommonUrl;
            var common = JObject.FromObject(new
            {
                ePID = Current?.ProductId,
                brandID = Current?.BrandId,
                pageID = pageId,
                serial = Current?.SerialNumber,
                pversion = ProductVersion,
                platform = Environment.Is64BitProcess ? AppUrls.Platform64 : AppUrls.Platform32
            });
            return Utils.PostToURL(url, common.ToString(), AppUrls.MediaKey);
        }

        #endregion

        #region Entitlements implementation

        /// <summary>
        /// Checks if the SMUD product has a valid serial number.
        /// </summary>
        /// <returns></returns>
        public static bool IsSMUDActivated()
        {
            Product Current = Products.Find((s) => s.ApplicationId.ToLower() == ApplicationConstants.SMUD_ApplicationId);
            if (Current == null) return false;
            return Current.IsSNValid;
        }

        /// <summary>
        /// Checks if any product has a valid serial number.
        /// </summary>
        /// <returns></returns>
        public static bool IsAnyProductActivated()
        {
            foreach (Product Item in Products)
            {
                if (Item.IsSNValid)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if any product has a valid serial number and a normal or trial license.
        /// </summary>
        /// <returns></returns>
        public static bool IsAnyProductValid()
        {
            foreach (Product Item in Products)
            {
                if (Item.IsSNValid)
                {
                    // Expired and past-trial licenses do not count, even with a valid serial.
                    if (Item.LicenseState == Common.LicenseState.Normal || Item.LicenseState == Common.LicenseState.Trial)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns Product associated with appID
        /// </summary>
        /// <returns></returns>
        public static AboutInfo GetAboutInfo(string AppID)
        {
            // Only a product with a valid serial is described; otherwise null is returned. AppID
            // must not be null.
            Product Current = Products.Find((s) => s.ApplicationId.ToLower() == AppID.ToLower() && s.IsSNValid);
            if (Current == null) return null;
            AboutInfo info = new AboutInfo();

            string expiryDateTime = "";
            // Expiry dates at or before the smallest SQL date leave the ticks text empty. That
            // skips the date fields and routes to the status branches below.
            if (Current.ExpirationDate > SqlDateTime.MinValue)
            {
                long ticks = Current.ExpirationDate.Ticks;
                expiryDateTime = ticks.ToString();
            }


            if (!string.IsNullOrEmpty(expiryDateTime))
                info.ExpiryDate = Utils.GetDateString(expiryDateTime);
            info.ExpiryDateTicks = expiryDateTime;
            info.SerialNumber = Current.SerialNumber;
            info.IsOngoing = false;

            DateTime expiry = Utils.ConvertToDate(expiryDateTime);
            TimeSpan remaining = expiry - Utils.DateTimeNow;
            // TimeSpan.Days drops the fraction, so 0.9 days left gives 0 and counts as expired,
            // and 1.5 days gives 1.
            info.DaysRemaining = remaining.Days;
            info.IsExpired = (remaining.Days <= 0);

            if (!string.IsNullOrEmpty(expiryDateTime))
            {
                if (!info.IsExpired)
                {
                    info.TimeRemaining = (remaining.Days).ToString();
                }
                else
                {
                    if (!string.IsNullOrEmpty(info.SerialNumber))
                    {
                        info.TimeRemaining = Resources.Resources.Resources.Expired;
                    }
                    else
                    {
                        info.TimeRemaining = Resources.Resources.Resources.FreeProduct;
                    }
                }

                // Compares calendar years only: an expiry more than 50 years ahead is shown as
                // ongoing.
                if (expiry.Year - Utils.DateTimeNow.Year > 50)
                {
                    info.IsOngoing = true;
                }
            }


            else if (!IsSNValid && IsSerialNumberExist)
            {
                info.IsOngoing = true;
                info.ServiceStatus = Resources.Resources.Resources.Product_License_Error;
            }

            else if (string.IsNullOrEmpty(expiryDateTime) && !IsSerialNumberExist)
            {
                info.ServiceStatus = Resources.Resources.Resources.Ongoing;
                info.IsOngoing = true;
            }
            else if (IsTrialState)
            {
                info.ServiceStatus = Resources.Resources.Resources.Product_TrialVersion;
                info.IsOngoing = true;
            }
            return info;
        }


        /// <summary>
        /// Is the active product free.
        /// </summary>
        public static bool IsFreeProduct => GetFeatureValue<bool>(EntitlementFeatureType.IsFree);

        /// <summary>
        /// Application id of the active product.
        /// </summary>
        public static Guid AppId
        {
            get
            {
                Guid id;
                // A missing or unparsable id leaves Guid.Empty.
                Guid.TryParse(ActiveProduct?.ApplicationId, out id);
                return id;
            }
        }

        public static string GetProductName(Guid AppID)
        {
            return GetProductName(AppID.ToString());
        }

        public static int GetFeatureInt(EntitlementFeatureType feature)
        {
            return GetFeatureValue<int>(feature);
        }

        public static string GetFeature(EntitlementFeatureType feature)
        {
            return GetFeatureValue<string>(feature);
        }

        /// <summary>
        /// Brings the entitlements up to date: from the cache or the server, then validated online.
        /// </summary>
        public void AutoUpdateEntitlement()
        {
            // Validation runs only when initialization succeeded and at least one product has a
            // valid serial.
            if (Initialize(true) && IsAnyProductActivated())
                ValidateLicense();
        }

        /// <summary>
        /// Activates the serial number: returns the serial the server issued when it accepted, else the server's error code.
        /// </summary>
        public Task<string> CheckSerialNumber(string serial, string email)
        {
            return Task.Run(() =>
            {
                EntitlementErrorCode error = ActivateLicense(serial, email, out string issued);
                // On success the issued serial is returned; otherwise the error code as its
                // decimal integer text.
                return error == EntitlementErrorCode.None ? issued : ((int)error).ToString();
            });
        }

        /// <summary>
        /// Removes the application's key under HKLM entinf and returns the applications still registered there.
        /// </summary>
        public string[] UnRegisterApplication(string executableName)
        {
            try
            {
                using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey entinf = hklm.OpenSubKey(ApplicationConstants.EntitlementRootPath, true))
                {
                    ApplicationInfo info;
                    // A missing root key yields an empty array rather than an exception.
                    if (entinf == null)
                        return new string[0];
                    // An unknown executable name leaves the registry as it is but still returns
                    // the remaining subkey names. The false argument makes a missing subkey no
                    // error.
                    if (ApplicationConstants.ApplicationIdList.TryGetValue(executableName.ToLower(), out info))
                        entinf.DeleteSubKeyTree(info.AppFolderName, false);
                    return entinf.GetSubKeyNames();
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
                return new string[0];
            }
        }

        /// <summary>
        /// Returns default(T) when there is no active product, the feature is absent, or its Data
        /// holds another type. Unboxing must match exactly: a feature stored as a boxed long and
        /// read as int throws inside the try and yields 0.
        /// </summary>
        public static T GetFeatureValue<T>(EntitlementFeatureType feature)
        {
            T value = default(T);
            try
            {
                var entitlement = ActiveProduct?.Entitlements?[feature];
                if (entitlement != null)
                    return (T)entitlement.Data;
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Sends an InitializeEntitlements request to the server and merges the returned products 
        /// into the local product list.
        /// </summary>
        /// <param name="ECommId">Sent to ActiveBridge to determine which license to be initialized.</param>
        /// <param name="ProductId">Sent to ActiveBridge to determine which license to be initialized.</param>
        /// <returns>EntitlementErrorCode</returns>
        public static EntitlementErrorCode InitializeEntitlementsOnline(string ECommId, string ProductId)
        {
            string macAddress = Utils.GetMACAddress();
            JObject req = JObject.FromObject(new
            {
                mac = macAddress,
                ecom = ECommId,
                ePID = ProductId,
                appID = ApplicationConstants.SMUD_ApplicationId,
                device = DeviceName,
                pversion = Utils.GetCurrentProductVersion()
            });


            EntitlementErrorCode error = EntitlementErrorCode.None;
            string responseData = _entitlementClient.InitializeEntitlements(req);

            #region parse JSON data

            dynamic result = JsonConvert.DeserializeObject(responseData);
            // The error code is read only when DataArray is a JSON array; any other shape counts
            // as an empty response.
            if (result?.DataArray is JArray)
                error = (EntitlementErrorCode)result.Error;
            else
                error = EntitlementErrorCode.EmptyResponse;


            Controller.Log(string.Format(AppLogStrings.InitializeEntitlementsOnlineMsg, error, macAddress), LogCategory.Info, LogPriority.Low);
            if (error == EntitlementErrorCode.None)
            {
                IEnumerable<dynamic> productDatas = result?.DataArray;
                foreach (var pdata in productDatas)
                {
                    // Products are matched by ePID. Unknown ones are appended and known ones are
                    // updated in place. The list is saved only when the server reported no error.
                    var Current = Products?.GetProduct((string)pdata.ePID);
                    if (Current == null)
                    {
                        Current = new Product(pdata);
                        Products.Add(Current);
                        Controller.Log(AppLogStrings.InitializeEntitlementsOnlineMsgError + Current.ProductId, LogCategory.Info, LogPriority.Low);
                    }
                    else
                    {
                        Current.Update(pdata);
                    }
                }
                SaveEntitlements();
            }
            #endregion
            return error;
        }

        /// <summary>
        /// validate the license of every product using ActiveBridge
        /// </summary>
        public static void ValidateLicense()
        {
            // Holds the fields common to every product; the per-product fields are added to this
            // same object inside the loop.
            dynamic clientInfo = JObject.FromObject(new
            {
                mac = Utils.GetMACAddress(),
                lang = Language,
                device = DeviceName,
                pversion = Utils.GetCurrentProductVersion(),
                timezone =Utils.GetTimeZone()
            });

            EntitlementErrorCode error = EntitlementErrorCode.None;


            // One request per product. The same clientInfo object is reused, so each pass must
            // overwrite every product field. The loop stops at the first empty response, and the
            // products after it keep their previous LastError and LastCheck.
            foreach (Product Item in Products)
            {
                clientInfo.SerialNumber = Item.SerialNumber;
                clientInfo.EmailAddress = Item.EmailAddress;
                clientInfo.ECommId = Item.ECommId;
                clientInfo.ProductId = Item.ProductId;
                clientInfo.ApplicationId = Item.ApplicationId;
                string result = _entitlementClient.ValidateLicense(clientInfo);
                dynamic dycsResult = JsonConvert.DeserializeObject(result);


                if (string.IsNullOrEmpty(result))
                {
                    error = EntitlementErrorCode.EmptyResponse;
                    Item.LastError = (int)error;
                    break;
                }

                error = (EntitlementErrorCode)dycsResult.Error;
                Item.LastError = (int)error;
                Item.LastCheck = DateTime.Now;
                Item.Update(dycsResult);
            }
            //this requires that we got an entitlement update because it is a real serial number
            //or refers back to the cached entitlements.
            OfflineTrialExpired = false;
            // error holds only the last processed product's result. When offline or after an empty
            // response, OfflineTrialExpired becomes true once the last successful update is older
            // than EntitlementTimeToLive. Otherwise the update time is refreshed.
            if (error == EntitlementErrorCode.EmptyResponse || !CommonUtil.IsInternetAvailable())
            { //Init from cache
                OfflineTrialExpired = !(Utils.IsDateWithinRange(Settings.AppData.EntitlementUpdateTime, EntitlementTimeToLive));
            }
            else
            {
                Settings.AppData.ReloadData();
                Settings.AppData.EntitlementUpdateTime = System.DateTime.Now;
            }

            // Runs whether or not the server answered, so the cache is rewritten and reloaded even
            // offline. Listeners are notified only after the reload.
            SaveEntitlements();
            InitLicense();
            NotifyEntitlementUpdate();
        }

        /// <summary>
        /// Activates the license using ActiveBridge
        /// </summary>
        /// <param name="serial">User serial number</param>
        /// <param name="email">User membership key 
        ///(email address used for sending System Mechanic ActiveBridge subscription info)</param>
        /// <returns>EntitlementErrorCode</returns>
        public static EntitlementErrorCode ActivateLicense(string serial, string email, out string issued)
        {
            issued = null;
            // An empty serial goes to the trial path unless email activation is enabled for the
            // active product.
            if (string.IsNullOrEmpty(serial) && !IsEmailActivation)
            {
                return ActivateTrial(email, out issued);
            }


            dynamic clientInfo = JObject.FromObject(new
            {
                serial,
                mail = email,
                mac = Utils.GetMACAddress(),
                ecom = ECommId,
                pversion = ProductVersion,
                lang = Language,
                device = DeviceName
            });
            EntitlementErrorCode error = EntitlementErrorCode.None;
            string result = _entitlementClient.ActivateLicense(clientInfo);

            dynamic dycsResult = JsonConvert.DeserializeObject(result);


            #region Parse JSON
            if (string.IsNullOrEmpty(result))
            {
                error = EntitlementErrorCode.EmptyResponse;
            }
            else
            {
                error = (EntitlementErrorCode)dycsResult.Error;
            }
            #endregion
            #region Update Products

            if (error == EntitlementErrorCode.None)
            {
                var Current = Products?.GetProduct((string)dycsResult.ePID);

                if (Current == null)
                {
                    Current = new Product(dycsResult);
                    Products.Add(Current);
                }
                else
                {
                    Current.Update(dycsResult);
                }
                // The serial of the created or updated product; it is null when the server's data
                // carried none.
                issued = Current.SerialNumber;
                SaveEntitlements();
                // Save, then reload: InitLicense rebuilds Products from the saved cache, so the
                // listeners notified next see the reloaded objects.
                InitLicense();
                NotifyEntitlementUpdate();
            }
            else
            {
                Controller.Log(
                    string.Format(AppLogStrings.ActivateLicenseMsgError,
                    serial, (int)error), LogCategory.Info, LogPriority.Low);
            }

            #endregion
            return error;
        }

        public static EntitlementErrorCode ActivateTrial(string email, out string issued)
        {
            issued = null;
            dynamic clientInfo = JObject.FromObject(new
            {
                email,
                ePID = ProductId,
                appID = ActiveProduct?.ApplicationId ?? ApplicationConstants.SMUD_ApplicationId,
                mac = Utils.GetMACAddress(),
                ecom = ECommId,
                pversion = ProductVersion,
                lang = Language,
                device = DeviceName,
            });
            EntitlementErrorCode error = EntitlementErrorCode.None;
            string result = _entitlementClient.ActivateTrial(clientInfo);
            dynamic dycsResult = JsonConvert.DeserializeObject(result);



            #region Parse JSON
            if (string.IsNullOrEmpty(result))
            {
                error = EntitlementErrorCode.EmptyResponse;
            }
            else
            {
                error = (EntitlementErrorCode)dycsResult.Error;
            }
            #endregion
            #region Update Products
            if (error == EntitlementErrorCode.None)
            {
                var Current = Products?.GetProduct((string)dycsResult.ePID);

                if (Current == null)
                {
                    Current = new Product(dycsResult);
                    Products.Add(Current);
                }
                else
                {
                    Current.Update(dycsResult);
                }
                issued = Current.SerialNumber;
                // The trial start is stored only after a successful trial activation;
                // TrialDaysLeft reads it back.
                Utils.SaveTrialStartPeriod();
                SaveEntitlements();
                InitLicense();
                NotifyEntitlementUpdate();
            }
            else
            {
                Controller.Log(
                    string.Format(AppLogStrings.ActivateTrialMsgError,
                   (int)error), LogCategory.Info, LogPriority.Low);
            }

            #endregion
            return error;
        }

        public static void SaveEntitlements()
        {
            // An empty list is never saved, so an earlier non-empty cache is not replaced by an
            // empty one.
            if (Products.Count() == 0) return;
            object result = JObject.FromObject(new
            {
                Entitlements = new
                {
                    Products = from P in Products.ToList<Product>()
                               select JObject.FromObject(P)
                }
            });

            AppDBController.Instance.SaveEntitlementData(result);
        }

        #endregion

        #region Events

        /// <summary>
        /// Signals the machine-wide named event so that other processes sharing it reload their
        /// entitlements, then raises EntitlementUpdated here on the caller's thread.
        /// </summary>
        static void NotifyEntitlementUpdate()
        {
            //On Non-Windows-Services Scenario (SMxy),
            //NotifyEntitlementUpdated will need to throw a global event.
            EventWaitHandle entitlementWaitHandle =
                new EventWaitHandle(false, EventResetMode.AutoReset,
                    CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);
            // The flag must be set before the event is signalled. The listener thread reads it
            // after waking, and setting it afterwards would let that thread take this process's
            // own signal for one from another process and reload a second time.
            _entitlementUpdatedThreadWait = true;
            entitlementWaitHandle.Set();

            EntitlementUpdated?.Invoke();
        }

        private static void StartEventHandlingThread()
        {
            try
            {
                // The try covers only creating and starting the thread; an exception thrown later
                // inside EventHandler is not caught here.
                Thread thread = new Thread(delegate ()
                {
                    EventHandler();
                });
                // A background thread, so the endless wait loop never keeps the process alive at
                // shutdown.
                thread.IsBackground = true;

                thread.Start();
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex, "", "");
            }
        }

        /// <summary>
        /// Runs for the life of the process. After each wake the flag is cleared and the event is
        /// reset explicitly, so the next WaitOne blocks until a fresh signal.
        /// </summary>
        private static void EventHandler()
        {
            while (true)
            {
                //Create the wait handle...
                EventWaitHandle entitlementWaitHandle =
                    new EventWaitHandle(false, EventResetMode.ManualReset,
                        CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);

                // Blocks until any process signals the named event, this one included through
                // NotifyEntitlementUpdate.
                entitlementWaitHandle.WaitOne();

                // If value was set by NotifyEntitlementUpdate then the signal came from this process.
                // Otherwise refresh the entitlements and cause listeners waiting for entitlement update to wake up.
                if (!_entitlementUpdatedThreadWait)
                {
                    // EntitlementUpdated is raised on this background thread, so handlers that
                    // touch UI must marshal the call themselves.
                    OnEntitlementUpdated();
                }

                // In the event we receive a signal from here, ignore it.
                _entitlementUpdatedThreadWait = false;
                // Reset for the next event
                entitlementWaitHandle.Reset();
            }

        }
        // refreshes the entitlements and triggers the callback
        private static void OnEntitlementUpdated()
        {
            //Init From cache
            InitLicense();

            EntitlementUpdated?.Invoke();
        }

        #endregion
    }
}
