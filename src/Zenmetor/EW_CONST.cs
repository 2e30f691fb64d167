/*
 * The framework's view of the game constants it may change: the request timeout set from the
 * server post is the game's own EW_CONST value, which every request reads.
 */
namespace zenmetor
{
	public static class EW_CONST
	{
		public static float GLUON_REQUEST_TIMEOUT
		{
			get { return global::EW_CONST.GLUON_REQUEST_TIMEOUT; }
			set { global::EW_CONST.GLUON_REQUEST_TIMEOUT = value; }
		}
	}
}
