/*
 * Forwards a message to the common logging utility, dropping the category and priority arguments.
 */
namespace talnenia.Controller
{
    public class ControllerLogging
    {
        public void Log(string message, LogCategory category, LogPriority priority)
        {
            talnenia.Common.CommonUtil.Log(message, "","");
            
        }
    }
}
