// Stand-in for the vendor's native tool engine (the COM type library talnenia.SDK.Interop): the interfaces the tool models
// call (ToolManager, ITool) and implement (IToolProgressSink, the outgoing interface a tool's connection point calls).
using System.Runtime.InteropServices;

namespace talnenia.SDK.Interop
{
    [Guid("5C1F7E0A-3B8D-4C2E-9A61-7D0E2B4F9A10")]
    public interface ToolManager
    {
        string GetToolConfig(int ToolID);

        void UpdateToolConfig(int ToolID, string Config);

        object GetTool(int ToolID);

        string Locale { set; }

        byte[] Profiles { set; }

        string MetaData { get; }
    }

    [Guid("5C1F7E0A-3B8D-4C2E-9A61-7D0E2B4F9A11")]
    public interface ITool
    {
        int SetActiveProfile(string Profile, string Param);

        void PerformAction(int Action, string Param, object Reserved);

        string Result { get; }
    }

    [Guid("5C1F7E0A-3B8D-4C2E-9A61-7D0E2B4F9A12")]
    public interface IToolProgressSink
    {
        void ActionBegin(int Index, int Level, int ToolID, int Action, string Text);

        void ActionEnd(int Index, int Level, int ToolID, int Action, string Text, int ErrorCode);

        void ActionProgress(int Index, int Level, int ToolID, int Action, int Completed, int Total, string Text, int Reserved);

        void CustomData(int Index, int Level, int ToolID, int Action, CustomDataType DataType, string Text);

        void ItemFound(int Index, int Level, int ToolID, int Action, int ItemID, string ItemPath, int ErrorCode);

        bool QueryCancel(int Index, int Level, int ToolID);

        void ResetCancel(int Index, int Level, int ToolID);

        void UpdatePath(int Index, int Level, int ToolID, string Text);
    }
}
