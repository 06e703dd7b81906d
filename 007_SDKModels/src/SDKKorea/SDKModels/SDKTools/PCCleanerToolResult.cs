/*
 * Wraps a PC cleaner result whose child results, held in Tools, do the real history and storage
 * work. This class passes each call on to every non-null child.
 */
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    #region Result class

    public class PCCleanerToolResult : ToolResultModelBase
    {

        public PCCleanerToolResult(object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, parent)
        {
            
        }

        public override void Deserialize()
        {
            base.Deserialize();
        }

        public override void RecordHistory(string historyType)
        {
            foreach (ToolResultModelBase tool in this.Tools)
            {
                tool?.RecordHistory(historyType);
            }
        }

        public override void StoreToolResult(string DBTable, string keyPrefix = "")
        {
            foreach (ToolResultModelBase tool in this.Tools)
            {
                if (tool != null)
                {
                    // Only the undo child of a clean action, with its per-tool SaveUndo user
                    // setting on, gets an extra copy under the safety-net prefix. It is then
                    // stored again below without a prefix, like every other child. The setting is
                    // read for every child before the action and tool checks.
                    if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo+tool.ToolID) && Action == ActionEnum.EN_ACT_CLEAN && tool.ToolID == ToolEnum.EN_TOOLID_UNDO)
                    {
                        tool.StoreToolResult(DBTable, ControllerConstants.SafetyNetPrefix);
                    }                   
                    tool.StoreToolResult(DBTable);
                    
                }
            }
        }
    }


    #endregion
}
