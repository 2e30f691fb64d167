/*
 * Exceptions for content requested before it was cached; the interstitial variant carries the
 * placement location as its message.
 */
using System;

namespace Zenmetor.ChartBoost
{
	public class NotCachedException : Exception
	{
		public NotCachedException()
		{
		}

		public NotCachedException(string message) : base(message)
		{
		}
	}

	public class InterstitialNotCachedException : NotCachedException
	{
		public InterstitialNotCachedException(string location) : base(location)
		{
		}
	}

	public class MoreAppsNotCachedException : NotCachedException
	{
		public MoreAppsNotCachedException()
		{
		}
	}
}
