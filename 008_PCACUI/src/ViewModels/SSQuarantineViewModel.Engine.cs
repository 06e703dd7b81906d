using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using talnenia.Common;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Logging;
using vsecapi;

namespace SM.SystemShield.ViewModels
{
    public partial class SSQuarantineViewModel
    {
        /// <summary>
        /// Engine quarantine id of each listed item
        /// </summary>
        private Dictionary<SSQuarantineModel, string> m_QuarantineIds = new Dictionary<SSQuarantineModel, string>();

        #region Engine quarantine

        /// <summary>
        /// Lists the engine's quarantine: Name = where the file was found, Reason = detection, SizeH/SizeL = size words
        /// </summary>
        private void StartAVQuarantine()
        {
            List<SSQuarantineModel> models = new List<SSQuarantineModel>();
            Dictionary<SSQuarantineModel, string> ids = new Dictionary<SSQuarantineModel, string>();
            try
            {
                CVSEQuarantine quarantine = new CVSEQuarantine();
                foreach (CVSEQuarantineItem item in quarantine.GetItems())
                {
                    SSQuarantineModel model = new SSQuarantineModel()
                    {
                        Name = item.OriginalPath,
                        Reason = item.DetectionName,
                        Date = item.QuarantineDate,
                        SizeH = (int)(item.Size >> 32),
                        SizeL = unchecked((int)item.Size),
                        SelectionEvent = SelectionHandler
                    };
                    ids[model] = item.Id;
                    models.Add(model);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }

            m_QuarantineIds = ids;
            m_SelectedItemCount = 0;
            IsItemSelected = false;
            SSModels = new ObservableCollection<SSQuarantineModel>(models);
        }

        /// <summary>
        /// Deletes the quarantined file for good, or puts it back where it was found
        /// </summary>
        private bool QuarantineItem(SSQuarantineModel model, QuarantineActions action)
        {
            string id;
            if (model == null || !m_QuarantineIds.TryGetValue(model, out id))
            {
                return false;
            }

            try
            {
                CVSEQuarantine quarantine = new CVSEQuarantine();
                return (action == QuarantineActions.Delete) ? quarantine.Delete(id) : quarantine.Restore(id);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return false;
        }

        #endregion
    }
}
