/*
 * Gathers string names and keys, store identifiers, compression thresholds and an AES key array
 * shared across the client. The compression values drive Compression.IsCompressionNeeded.
 */
namespace zenmetor.Telbeto
{
	public static class Constants
	{
		// LoginTypes
		public const string TransientGroupType = "SESSION_DURATION";

        // Connection constants
        public const string LastLoginTypeString = "LastLoginType";
        public const string FacebookString = "Facebook";
        public const string EmailString = "Email";
        public const string EncryptedLoginEmailPasswordString = "EmailHash";
        public const string GluonLoginIdString = "GluonLoginId";
        public const string heartbeatString = "heartbeat";
        public const string SessionString = "Session";
        public const string FacebookIdString = "FacebookId";
        public const string FacebookNameString = "FacebookName";
        public const string EmailAddressString = "EmailAddress";

        public const string PlayerIdString = "PlayerId";
        public const string PlayerIdHeaderName = "playerId";

        /* For Client.cs */
        public const string AppStoreString = "APP_STORE";
        public const string MacStoreString = "MAC_STORE";
        public const string GooglePlayString = "GOOGLE_PLAY";
        public const string AmazonAppStoreAndroidString = "AMAZON_APP_STORE_FOR_ANDROID";
        public const string UnknownStoreString = "UNKNOWN";

        /* For Compression.cs */
        public const int MinimumCompressionSize = 200;              // in bytes
        /// <summary>
        /// Compared against original size divided by compressed size, so compression counts as
        /// worthwhile only when the output is at most about 91% of the input (1 / 1.10 ≈ 0.909).
        /// </summary>
        public const float MinimumCompressionRatio = 1.10f;         // 10% or better

        /* transport security - AES */
        public static byte[] AesKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    }
}
