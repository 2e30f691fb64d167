/*
 * Four log levels ordered from debug up to error, so their underlying values rise from 0 to 3.
 */
namespace zenmetor.Telbeto
{
	public enum LogLevel
	{
		LOG_LEVEL_DEBUG,
		LOG_LEVEL_INFO,
		LOG_LEVEL_WARN,
		LOG_LEVEL_ERROR
	}
}
