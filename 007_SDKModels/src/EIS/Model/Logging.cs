/*
 * Static logging front end over a Prism ILoggerFacade, which must be assigned through Logger
 * first; until then each log call returns 1 and writes nothing. Messages pass only when high
 * priority, exception category or debug logging applies, and high-priority entries also file a bug
 * report.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.Prism.Logging;

namespace talnenia.SDKModels
{
    public class Logging
    {
        private static ILoggerFacade logger = null;

        public static ILoggerFacade Logger
        {
            private get { return logger; }
            set { logger = value; }
        }

        /// <summary>
        /// Integers are cast without range checks, so out-of-range values become undefined enum
        /// members.
        /// </summary>
        public static int ExternalLog(string message, int category, int priority)
        {
            return Logging.Log(message, (Category)category, (Priority)priority);
        }

        public static int ExternalExceptionLog(string message, Exception ex, int category, int priority, bool isSilent = true)
        {
            return Logging.Log(message, ex, (Category)category, (Priority)priority, isSilent);
        }

        public static int Log(string message, Category category, Priority priority)
        {
            if (Logger == null)
            {
                return 1;
            }

            // Other messages are dropped unless debug logging is on; empty messages are dropped
            // even at high priority.
            if (priority == Priority.High || Controller.Controller.IsDebugLog || category == Category.Exception)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    Logger.Log(message, category, priority);

                    if (priority == Priority.High)
                    {
                        // High priority here reports a new Exception built from the message,
                        // tagged with the source name AppDebugLog.
                        Controller.ProductBugReport.CreateBugReport(new Exception(message), message, "AppDebugLog", true);
                    }
                }
            }

            return 0;
        }

        public static int Log(string message, Exception ex)
        {
            return Log(message, ex, Category.Exception, Priority.Low);
        }

        public static int Log(string message, Exception ex, Category category, Priority priority, bool isSilent = true)
        {
            if (Logger == null)
            {
                return 1;
            }

            if (ex == null)
            {
                // A null exception is replaced so the logging below never dereferences null; its
                // StackTrace is null, which LogWithoutReport skips.
                ex = new Exception("Exception is null");
            }

            // Disconnected-RPC errors are ignored entirely and return 2, with nothing logged or
            // reported.
            if (ex.Message.Contains("RPC_E_DISCONNECTED"))
            {
                return 2;
            }

            LogWithoutReport(message, category, priority);
            LogWithoutReport(ex.Message, category, priority);
            LogWithoutReport(ex.StackTrace, category, priority);

            if (priority == Priority.High)
            {
                StackTrace stackTrace = new StackTrace(ex, true);
                // Frame 0 is where the exception was thrown; its reflected type names the report
                // source, falling back to the method text, or empty without a frame.
                StackFrame frame = stackTrace.GetFrame(0);
                if (frame != null && frame.GetMethod().ReflectedType != null)
                {
                    Controller.ProductBugReport.CreateBugReport(ex, message, frame.GetMethod().ReflectedType.FullName, isSilent);
                }
                else
                {
                    Controller.ProductBugReport.CreateBugReport(ex, message, frame != null ? frame.GetMethod().ToString() : string.Empty, isSilent);
                }
            }

            return 0;
        }

        private static void LogWithoutReport(string message, Category category, Priority priority)
        {
            if ((priority == Priority.High || Controller.Controller.IsDebugLog || category == Category.Exception) && !string.IsNullOrEmpty(message))
            {
                Logger.Log(message, category, priority);
            }
        }
    }
}
