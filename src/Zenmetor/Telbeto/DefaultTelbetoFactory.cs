namespace zenmetor.Telbeto
{
	public class DefaultTelbetoFactory : TelbetoFactory
	{
		#region TelbetoFactory implementation

		/// <summary>
		/// Every access returns the shared TelbetoImpl singleton, never a new instance.
		/// </summary>
		public Telbeto Telbeto { get{ return TelbetoImpl.Instance; } }

		#endregion
	}
}
