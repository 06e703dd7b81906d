/*
 * Base class for scanners; ActiveProtection derives from it. UpdateSettings fills a scanner
 * settings object from the user's heuristic choice and from the real-time protection engine's
 * exclusions and flags, so both follow the same configuration. OnDetect turns an engine detection
 * into an SSModel. GetActionString and ActionTaken supply the action text that the model carries.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using SM.SystemShield.ViewModels;
using System;
using vsecapi;

namespace SM.SystemShield
{
    public class AVScanBase
    {
        public AVScanBase()
        {

        }
        #region Common
        /// <summary>
        /// A null settings object is ignored. The heuristic level is 5 when the user's checkbox is
        /// set and -1 otherwise. Recursion is switched on and link following is switched off.
        /// </summary>
        protected void UpdateSettings(CVSESettings settings)
        {
            if (settings == null)
            {
                return;
            }

            try
            {
				if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSUseArtificialIntelligenceIsChecked))
				{
					settings.HeuristicLevel = 5;
				}
				else
				{
					settings.HeuristicLevel = -1;
				}

				settings.ScanRecursive = true;
                settings.FollowLinks = false;

                CVSEActiveProtection protection = new CVSEActiveProtection();
                if (protection != null)
                {
                    // The six values are copied in order from a separate engine instance. If one
                    // read throws, the values before it are already applied and the rest keep
                    // their earlier values.
                    try
                    {
                        protection.Initialize();
                        settings.ExcludedDirs = protection.Settings.ExcludedDirs;
                        settings.ExcludedExtensions = protection.Settings.ExcludedExtensions;
                        settings.ExcludedFiles = protection.Settings.ExcludedFiles;
                        settings.ScanAll = protection.Settings.ScanAll;
                        settings.ScanPacked = protection.Settings.ScanPacked;
						settings.IgnoreDetectionTypes = protection.Settings.IgnoreDetectionTypes;
                    }
                    catch
                    {
                    }

                    protection = null;
                }
            }
			catch (Exception ex)
			{
				talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
			}
		}

        /// <summary>
        /// Three separate try blocks, so a failure reading one property does not blank the others.
        /// Anything unread stays "".
        /// </summary>
        protected SSModel OnDetect(CVSEObject avObject, CVSEDetection iDetect, string action)
        {
            string ScanResult = "";
            string objectName = "";
            string objectArcName = "";
            string detectName = "";
            string detectType = "";

            try
            {
                ScanResult = avObject.ScanResult.ToString();
                objectName = avObject.Name;
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName() + " objectName: ", ex, Category.Exception, Priority.Low);
            }

            try
            {
                objectArcName = avObject.ArchiveName;
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName() + " objectArcName: ", ex, Category.Exception, Priority.Low);
            }

            try
            {
                detectName = iDetect.Name;
                detectType = iDetect.Type.ToString();
                // Strips the enum prefix, so a member named eDetectionTypeX gives "X". A shorter
                // name makes Substring throw, and then detectType keeps the full enum name set on
                // the line above.
                detectType = detectType.Substring("eDetectionType".Length);
                var ct = iDetect.ComponentType;
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName() + " detectName: ", ex, Category.Exception, Priority.Low);
            }
			return new SSModel()
			{
				FileName = objectName,
				ArchiveName = objectArcName,
				DetectName = detectName,
				DetectionType = detectType,
				ActionTaken = action,
				ScanResult = ScanResult
			};
        }

        /// <summary>
        /// The outcome of a detection: the configured action, unless the engine failed to carry it out
        /// </summary>
        protected static string ActionTaken(CVSEObject avObject, string action)
        {
            // For a failed or clean-failed result the text reads as failed, whatever action was
            // configured.
            return avObject.ScanResult == tagScanResult.eScanResultCleanFailed || avObject.ScanResult == tagScanResult.eScanResultFailed
                ? Resources.SS_Action_Failed : action;
        }

        /// <summary>
        /// Uses the same index meaning as GetScanningMode. Index 3 reads as quarantined, or as
        /// blocked for active protection, and any unknown index gives the failed text.
        /// </summary>
        protected string GetActionString(int action, bool isActiveProtection = false)
        {
			string StringId = "";
			switch (action)
            {
                case 3:
                    StringId = (Resources.SS_Action_Quarantined);
                    if (isActiveProtection)
                    {
                        StringId = (Resources.SS_Action_Blocked);
                    }
                    break;
                case 0:
                    StringId = (Resources.SS_Action_Disinfect_Quarantine);
                    break;
                case 2:
                    StringId = (Resources.SS_Action_Deleted);
                    break;
                case 1:
                    StringId = (Resources.SS_Action_Disinfected);
                    break;
                default:
                    StringId = (Resources.SS_Action_Failed);
                    break;
            }
            return StringId;
        }

        #endregion
    }
}
