using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Logging;
using SM.SystemShield.ViewModels;
using System;
using vsecapi;

namespace SM.SystemShield
{
    /// <summary>
    /// On-demand scan: the engine's scanner with the user's settings and first action; reports each scanned object and
    /// each detection, and writes a history row per detection
    /// </summary>
    public class AVScanner : AVScanBase, IDisposable
    {
        private CVSEScanner scanner = null;
        private Func<string, int, int, int, int> m_ScanStatus = null;
        private string m_ActionTaken = null;
        private int m_Scanned = 0;
        private int m_Detected = 0;
        private int m_Neutralized = 0;

        public event OnAVDetectionEvent AVDetectionEvent;

        #region Scanner APIs
        public bool Init(Func<string, int, int, int, int> scanStatus)
        {
            bool ret = false;
            try
            {
                m_ScanStatus = scanStatus;
                scanner = new CVSEScanner();
                UpdateSettings(scanner.Settings);
                var Action = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSFirstActionComboBoxIdx));
                m_ActionTaken = GetActionString(Action);
                scanner.ScanningMode = SystemShieldUtil.GetScanningMode();
                scanner.OnScanObject += Scanner_OnScanObject;
                scanner.OnDetect += Scanner_OnDetect;
                ret = true;
            }
            catch (Exception ex)
            {
                Dispose();
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
            return ret;
        }

        /// <summary>
        /// Scans the folder (or file); returns when it is done or stopped
        /// </summary>
        public void ScanDirectory(string path)
        {
            CVSEScanner current = scanner;
            if (current == null)
            {
                return;
            }

            try
            {
                current.ScanPath(path);
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName() + " " + path, ex, Category.Exception, Priority.Low);
            }
        }

        public void StopScan()
        {
            CVSEScanner current = scanner;
            if (current != null)
            {
                current.StopScan();
            }
        }

        public void Dispose()
        {
            CVSEScanner current = scanner;
            scanner = null;
            if (current != null)
            {
                current.OnScanObject -= Scanner_OnScanObject;
                current.OnDetect -= Scanner_OnDetect;
            }
        }
        #endregion

        #region Events
        private void Scanner_OnScanObject(string name)
        {
            m_Scanned++;
            m_ScanStatus?.Invoke(name, m_Scanned, m_Detected, m_Neutralized);
        }

        private void Scanner_OnDetect(CVSEObject avObject, CVSEDetection iDetect)
        {
            try
            {
                string action = ActionTaken(avObject, m_ActionTaken);
                var model = OnDetect(avObject, iDetect, action);
                m_Detected++;
                if (avObject.ScanResult == tagScanResult.eScanResultQuarantined || avObject.ScanResult == tagScanResult.eScanResultDeleted)
                {
                    m_Neutralized++;
                }
                var eventid = Utils.DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertHistory(ControllerConstants.SystemShieldToolId, action, "1", Resources.Scan, eventid, model.ScanResult);
                m_ScanStatus?.Invoke(model.FileName, m_Scanned, m_Detected, m_Neutralized);
                AVDetectionEvent?.Invoke(model);
            }
            catch (Exception ex)
            {
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
            }
        }
        #endregion
    }
}
