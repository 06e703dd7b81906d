/*
 * Static events let SDK models tell listeners about Windows updates and pending actions, and query
 * or set an all-tools-selected state, without holding references to those listeners.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    #region Global events

    public static class GlobalSDKEvents
    {
        public static event WindowsUpdatedHandler WindowsUpdatedEvent;
        public static event PendingActionHandler PendingActionEvent;
        public static event ToolsSelectedAllHandler ToolsSelectedAllEvent;


        public static void FireWindowsUpdatedEvent(ToolEnum toolId)
        {
            // With no subscriber, the Fire and Set methods do nothing.
            if (WindowsUpdatedEvent != null)
                WindowsUpdatedEvent(toolId);
        }

        public static bool GetToolsSelectedAllEvent()
        {
            // Null is passed as the argument. With no subscriber the result is false. With several
            // subscribers, the last handler invoked supplies the result.
            return ToolsSelectedAllEvent?.Invoke(null) ?? false;

        }

        public static void SetToolsSelectedAllEvent(bool? isSelected)
        {
            if (ToolsSelectedAllEvent != null)
                ToolsSelectedAllEvent(isSelected);

        }

        public static void FirePendingActionEvent(ToolEnum toolId, ActionEnum action, bool pending)
        {
            if (PendingActionEvent != null)
                PendingActionEvent(toolId, action, pending);
        }
    }


    #endregion
}
