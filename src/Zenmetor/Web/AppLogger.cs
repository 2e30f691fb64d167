/*
 * The application's own logger.
 */
namespace Zenmetor.Web
{
	public class AppLogger : LoggerSingleton<AppLogger>
	{
		public AppLogger()
		{
			SetLoggerName("App");
		}
	}
}
