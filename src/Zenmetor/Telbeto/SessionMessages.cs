using System;

namespace zenmetor.Telbeto
{
	// The connection handshake (public key, new session), server time, and what the edge server sends
	// on its own about the session. GluonClient reads each of these.

	public class GetPublicKeyRequest : AbstractGluonMessage
	{
		public GetPublicKeyRequest(string clientSdkVersion)
		{
			this.clientSdkVersion = clientSdkVersion;
		}

		public string clientSdkVersion { get; set; }
	}

	/// <summary>
	/// p is the server's RSA public key, base64 of its DER SubjectPublicKeyInfo.
	/// </summary>
	public class GetPublicKeyResponse : AbstractGluonResponseMessage
	{
		public string p { get; set; }
	}

	/// <summary>
	/// s is the client's AES session key encrypted with the server's public key, in base64.
	/// </summary>
	public class NewSessionRequest : AbstractGluonMessage
	{
		public NewSessionRequest(string clientSdkVersion, string s)
		{
			this.clientSdkVersion = clientSdkVersion;
			this.s = s;
		}

		public string clientSdkVersion { get; set; }
		public string s { get; set; }
	}

	/// <summary>
	/// t is the server time; e and c say whether the server allows encryption and compression.
	/// </summary>
	public class NewSessionResponse : AbstractGluonResponseMessage
	{
		public DateTime t { get; set; }
		public bool e { get; set; }
		public bool c { get; set; }
	}

	public class GetCurrentUTCTimeRequest : AbstractGluonMessage
	{
		public GetCurrentUTCTimeRequest()
		{
		}

		public GetCurrentUTCTimeRequest(string passthrough)
		{
			this.passthrough = passthrough;
		}
	}

	public class GetCurrentUTCTimeResponse : AbstractGluonResponseMessage
	{
		public DateTime time { get; set; }
	}

	public class ServiceAttached : AbstractGluonMessage
	{
		public ServiceType serviceType { get; set; }
	}

	public class SessionNotification : AbstractGluonMessage
	{
		public string session { get; set; }
	}

	public class PlayerAuthorized : AbstractGluonMessage
	{
		public string playerId { get; set; }
		public string edgeServerAddress { get; set; }
	}

	/// <summary>
	/// Sent before the server closes the connection; reason is shown in the disconnect callback.
	/// </summary>
	public class DisconnectionNotification : AbstractGluonMessage
	{
		public string reason { get; set; }
	}

	/// <summary>
	/// The server's answer to a request it would not process (such as a duplicate); the client ignores it.
	/// </summary>
	public class ErrorResponse : AbstractGluonResponseMessage
	{
	}

	/// <summary>
	/// The header of every protocol 2 frame, ahead of the body it describes.
	/// </summary>
	public class GluonHeader
	{
		public string signature { get; set; }
		public int messageType { get; set; }
		public bool encrypted { get; set; }
		public bool compressed { get; set; }
	}
}
