/*
 * Holds the home page result as a container of sub-tool results. Storing and history recording are
 * handed to each child, and repair credit is looked up per child by tool id. UpdateHomePageResult
 * reduces the child list to one entry per tool id.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.SDK.Interop;

using talnenia.Controller;

namespace talnenia.SDKModels
{
    public class HomePageToolResult : ToolResultModelBase
    {
        #region Constructors
        /// <summary>
        /// The parent argument is ignored; the base always receives null as its parent.
        /// </summary>
        public HomePageToolResult(Object RawResult, ToolResultModelBase parent = null)
            : base(RawResult, null)
        {
        }
        #endregion

        public DateTime SavedTime => TimeStamp;

        public int GetHomePageRepairCredit(int toolId)
        {
            // A tool id with no child makes the indexer yield null, so the credit falls back to 0.
            return Tools[(ToolEnum)toolId]?.RepairCredit ?? 0;
        }

        public override void RecordHistory(string historyType = "")
        {
            // The container records no history of its own; only its children write entries.
            foreach (var tool in this.Tools)
            {
                tool.RecordHistory(historyType);
            }
        }

        public override void StoreToolResult(string DBTable, string keyPrefix = "")
        {
            // Children are stored into the same table before the container's own row.
            foreach (var subTool in Tools)
            {
                subTool.StoreToolResult(DBTable);
            }
            base.StoreToolResult(DBTable);
        }


        public void UpdateHomePageResult()
        {
            var tools = new ToolResultList();
            try
            {
                foreach (var t in this.Tools)
                {
                    // The first result seen for each ToolID is kept and marked selected, and any
                    // nonzero error on it is replaced by ERR_PARENT_TOOL.
                    if (tools.Any((re) => re.ToolID == t.ToolID) == false)
                    {
                        if (t.ErrorCode != 0)
                            t.ErrorCode = ErrorEnum.ERR_PARENT_TOOL;

                        var homePageTool = tools[t.ToolID];

                        if (homePageTool == null)
                        {
                            t.IsSelected = true;
                            tools.Add(t);
                        }
                        else
                        {
                            var credits = GetHomePageRepairCredit((int)t.ToolID);
                            Utils.HideTool((int)t.ToolID, credits, true);
                        }

                    }
                }

                // Tools is replaced only when something was kept. An exception leaves the original
                // list in place because this assignment comes last.
                if (tools.Count > 0)
                {
                    Tools = tools;
                }
            }
            catch
            {
            }
        }
    }
}
