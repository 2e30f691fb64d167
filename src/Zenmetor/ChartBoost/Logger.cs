/*
 * Logger singleton that tags its output with its own package name.
 */
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.Web;

namespace Zenmetor.ChartBoost
{
	public class Logger : LoggerSingleton<Logger>
	{
		public Logger() {
      SetLoggerName("Package.ChartBoost");
    }
	}
}
