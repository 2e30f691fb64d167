namespace zenmetor.Telbeto
{
	/// <summary>Indicates the target Gluon server to contact for all subsequent requests.</summary>
	public enum Endpoint
	{
		/// <summary>
		/// The members match the edgeUri and edgeDistribtorUri constants in Config, apart from
		/// SUBMISSION, which matches the "lb.sub" prefix.
		/// </summary>
		LOCAL,
		STAGE1,
		STAGE2,
		PREPROD,
		DEV,
		TEST,
		LOAD,
		CERT,
		SUBMISSION,
		PROD
	}
}
