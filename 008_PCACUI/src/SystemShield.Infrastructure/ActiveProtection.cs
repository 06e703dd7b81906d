/*
 * Wraps one real-time protection engine object over its lifetime. Init creates, initializes and
 * hooks it, and Dispose unhooks it, uninitializes it and drops it. The properties read and write
 * the engine's scanning mode and settings, and each checks for a missing engine first, so before
 * Init or after Dispose writes are ignored. The detection handler reads the stored first action
 * from the user database and builds a model with the AVScanBase helpers. It then hands that model
 * to the VirusDetected callback and writes a history row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using vsecapi;
using SM.SystemShield.ViewModels;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.Controller;
using talnenia.Resources.Resources;
namespace SM.SystemShield
{
    public partial class ActiveProtection : AVScanBase, IDisposable
    {
        /// <summary>
        /// Null until Init succeeds and null again after Dispose; every member below tests it
        /// before use.
        /// </summary>
        private CVSEActiveProtection protection = null;
        static public OnAVDetectionEvent AVDetectionEvent = null;
        /// <summary>
        /// Stored by Init and called with the model built for each detection; its int result is not
        /// used here.
        /// </summary>
        public Func<SSModel, int> VirusDetected;
        public Action SettingChange;
        #region Active Protection APIs
        /// <summary>
        /// True for any scanning mode other than none. An engine exception reads as false, and a
        /// failed write is dropped without notice.
        /// </summary>
        public bool RTPEnabled
        {
            get
            {
                bool ret = false;
                if (protection != null)
                {
                    try
                    {
                        ret = protection.ScanningMode != tagActiveProtectionScanningMode.eScanningModeNone;
                    }
                    catch
                    {
                    }
                }
                return ret;
            }
            set
            {
                if (protection != null)
                {
                    try
                    {
                        if (value)
                        {
                            // Turning protection on uses the mode derived from the stored
                            // first-action index, so the mode follows the user's chosen action.
                            protection.ScanningMode = talnenia.Infrastructure.SystemShieldUtil.GetScanningMode();
                        }
                        else
                        {
                            protection.ScanningMode = tagActiveProtectionScanningMode.eScanningModeNone;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The engine keeps each list as one '|'-separated string, and split drops empty entries,
        /// so "a||b|" gives ["a","b"] and "" gives an empty list. The result is null, not empty,
        /// when there are no settings, the read throws or the type matches no case.
        /// </summary>
        private List<string> GetExlusionList(Exlusion type)
        {
            List<string> ret = null;
            if (protection?.Settings != null)
            {
                try
                {
                    switch (type)
                    {
                        case Exlusion.Ext:
                            ret = protection.Settings.ExcludedExtensions.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                            break;
                        case Exlusion.File:
                            ret = protection.Settings.ExcludedFiles.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                            break;
                        case Exlusion.Folder:
                            ret = protection.Settings.ExcludedDirs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                            break;
                    }
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Inverse of GetExlusionList: ["a","b"] is written as "a|b", and a null list writes "",
        /// which clears that exclusion. Without an engine nothing is written.
        /// </summary>
        private void SetExlusionList(Exlusion type, List<string> list)
        {
            string strList = "";
            if (list != null)
            {
                strList = string.Join("|", list.ToArray());
            }
            if (protection?.Settings != null)
            {
                try
                {
                    switch (type)
                    {
                        case Exlusion.Ext:
                            protection.Settings.ExcludedExtensions = strList;
                            break;
                        case Exlusion.File:
                            protection.Settings.ExcludedFiles = strList;
                            break;
                        case Exlusion.Folder:
                            protection.Settings.ExcludedDirs = strList;
                            break;
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Reads as false without settings. Unlike RTPEnabled it has no try/catch, so engine
        /// exceptions reach the caller.
        /// </summary>
        public bool ScanAll
        {
            get
            {
                return protection?.Settings?.ScanAll ?? false;
            }
            set
            {
                if (protection?.Settings != null)
                {
                    protection.Settings.ScanAll = value;
                }
            }
        }

		/// <summary>
		/// Inverted flag: true while bit 8192 of the ignore mask is clear. With no settings the
		/// mask reads as 0, so this returns true even though ScanAll and ScanPacked return false.
		/// Setting true clears the macro ignore bit, and setting false sets it.
		/// </summary>
		public bool DetectMacro
		{
			get
			{
				return ((int)(protection?.Settings?.IgnoreDetectionTypes ?? 0) & 8192) == 0;
			}
			set
			{
				if(protection?.Settings != null)
				{
					if(value)
					{
                        protection.Settings.IgnoreDetectionTypes &= ~tagIgnoreDetectionType.eIgnoreDetectionMacro;
                    }
                    else
					{
                        protection.Settings.IgnoreDetectionTypes |= tagIgnoreDetectionType.eIgnoreDetectionMacro;
                    }
				}
			}
		}

		/// <summary>
		/// Not inverted, unlike DetectMacro: true when the remote-template-injection ignore bit is
		/// set, and false without settings. Setting true adds it to the ignored types.
		/// </summary>
		public bool IgnoreRemoteTemplate
		{
			get
			{
				return ((int)(protection?.Settings?.IgnoreDetectionTypes ?? 0) & (int)tagIgnoreDetectionType.eIgnoreDetectionRemoteTemplateInjection) > 0;
			}
			set
			{
				if (protection?.Settings != null)
				{
					if (value)
					{
						protection.Settings.IgnoreDetectionTypes |= tagIgnoreDetectionType.eIgnoreDetectionRemoteTemplateInjection;
					}
					else
					{
						protection.Settings.IgnoreDetectionTypes &= ~tagIgnoreDetectionType.eIgnoreDetectionRemoteTemplateInjection;
					}
				}
			}
		}

		public bool ScanPacked
        {
            get
            {
                return protection?.Settings?.ScanPacked ?? false;
            }
            set
            {
                if (protection?.Settings != null)
                {
                    protection.Settings.ScanPacked = value;
                }
            }
        }

        /// <summary>
        /// Each get splits the current setting into a new list, so editing the returned list
        /// changes nothing until it is assigned back.
        /// </summary>
        public List<string> ExcludedExt
        {
            get
            {
                return GetExlusionList(Exlusion.Ext);
            }
            set
            {
                SetExlusionList(Exlusion.Ext, value);
            }
        }
        public List<string> ExcludedFile
        {
            get
            {
                return GetExlusionList(Exlusion.File);
            }
            set
            {
                SetExlusionList(Exlusion.File, value);
            }
        }

        public List<string> ExcludedFolder
        {
            get
            {
                return GetExlusionList(Exlusion.Folder);
            }
            set
            {
                SetExlusionList(Exlusion.Folder, value);
            }
        }

        /// <summary>
        /// Returns false at once, touching nothing, when the entitlement is not System Shield.
        /// Otherwise any exception, including one from reading Version for the log line, runs
        /// Dispose and returns false. The callbacks stay assigned after such a failure.
        /// </summary>
        public bool Init(Func<SSModel, int> virusDetect, Action settingChange)
        {
            if(!EntitlementController.IsSystemShield)
            {
                return false;
            }

            bool ret = false;
            try
            {
                VirusDetected = virusDetect;
                SettingChange = settingChange;
                protection = new CVSEActiveProtection();
                protection.Initialize();
                HookEvents(protection);
                var version = protection.Version;
                CommonUtil.Log(CommonUtil.GetCurrentMethodName() + "Active protection version: " + version.DatVersion);
                ret = true;
            }
            catch (Exception ex)
            {
                Dispose();
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
            return ret;
        }
        /// <summary>
        /// With no engine the call throws, and like any other error it is logged rather than passed
        /// on.
        /// </summary>
        private void ReloadDatFiles()
        {
            try
            {
                protection.ReloadDatFiles();
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
        /// <summary>
        /// A second call does nothing because the engine is already null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (protection != null)
                {
                    UnhookEvents(protection);
                    protection.UnInitialize();
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
            // Cleared even when unhooking or uninitializing threw, so later calls behave as
            // uninitialized.
            protection = null;
        }
        #endregion

        #region Events
        private void Protection_OnSettingsChange()
        {
            SettingChange?.Invoke();
        }

        /// <summary>
        /// For a stored index of 3, GetActionString gives the blocked text rather than quarantined
        /// because this is active protection. ActionTaken then swaps in the failure text if the
        /// engine reports a failed or clean-failed result. The callback runs before the history
        /// insert, so an exception in the callback also skips the history row; any exception is
        /// only logged.
        /// </summary>
        private void Protection_OnDetect(CVSEObject avObject, CVSEDetection iDetect)
        {
            try
            {
                var Action = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSFirstActionComboBoxIdx));
                var act = ActionTaken(avObject, GetActionString(Action, true));
                var model = OnDetect(avObject, iDetect, act);
                VirusDetected?.Invoke(model);
                // The event id is the current time's tick count written as a string.
                var eventid = Utils.DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertHistory(ControllerConstants.SystemShieldToolId, act, "1", Resources.SS_RealTimeProtection, eventid, model.ScanResult);
            }
            catch (Exception ex)
            {
                CommonUtil.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
        #endregion
    }

}
