using System.IO;

using Microsoft.Practices.Prism.Logging;

using talnenia.Common;
using StringProtection;

namespace SystemMechanic
{
	/// <summary>The program's logger (Prism logger facade): writes to the program's log file in the logs folder</summary>
	public class LoggerAdapter : ILoggerFacade
	{
		public void Log( string message, Category category, Priority priority )
		{
			CommonUtil.Log( category + " " + priority + ": " + message, "", Path.Combine( AppProperties.Instance.LogsFolder, StringTable.Get( 90 ) ) );
		}
	}
}
