using System;
using System.Net;

namespace zenmetor.Telbeto
{
	/// <summary>Describes the result of an asynchronous DNS lookup</summary>
	public class EdgeConnectionResolveState
	{

		public String hostNameInput; // what we originally asked for
		public int portInput;

		public IPHostEntry resolvedIPs;
		

		public EdgeConnectionResolveState(String host, int port)
		{
			this.hostNameInput = host;
			this.portInput = port;
		}
	}
}
