/*
 * Models a home page tool that stands over a set of sub-tools. Reading its result rebuilds the
 * child list from each sub-tool's own read and totals their counts and space. Repairing first
 * deletes the stored results of selected children from this tool's table, then runs the base
 * repair.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using talnenia.SDK.Interop;
using talnenia.Controller;
using SMCommon;

namespace talnenia.SDKModels
{
    public class HomePageTool : ToolModelBase
    {
        #region Constructors
        public HomePageTool(string profileName = "deep")
          :base(ToolEnum.TOOL_HOMEPAGE, profileName, null)
        {
        }
        #endregion Constructors

        public override object Repair(ToolResultModelBase analysisResult, bool saveResult = false, string historyType = "")
        {
            foreach (ToolResultModelBase subTool in analysisResult.Tools)
            {
                // Only children with some selection lose their stored rows; unselected children
                // keep theirs.
                if (subTool.IsAnySelected)
                {
                    subTool.DeleteToolResult(this.DBTable);
                }
            }
            return base.Repair(analysisResult, saveResult, historyType);
        }

        public override ToolResultModelBase ReadToolResult(ActionEnum action, string profile)
        {
            ToolResultModelBase toolResult = base.ReadToolResult(action, profile);
            if (toolResult == null) return toolResult;
            toolResult.Tools = new ToolResultList();
            toolResult.ItemsFound = 0;
            toolResult.SpaceOccupied = 0;
            foreach (ToolModelBase tool in this.Tools)
            {
                // Each child is read with its own profile name, not the profile passed in, and a
                // null child is left out of both the list and the totals.
                var subTool = tool.ReadToolResult(action, tool.ProfileName);
                if (subTool == null) continue;
                // For example, children reporting 3 items/100 bytes and 5 items/50 bytes give 8
                // items and 150 bytes.
                toolResult.ItemsFound += subTool.ItemsFound;
                toolResult.SpaceOccupied += subTool.SpaceOccupied;
                toolResult.Tools.Add(subTool);
            }
            return toolResult;
        }
    }
}
