using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace zenmetor.Telbeto
{
	/// <summary>
	/// An HTTP request (the load balancer query) started at once on a worker thread, sent where the
	/// engine's settings point http URLs. The callback gets this object back with text holding the
	/// response body, or null when no response came.
	/// </summary>
	public class WebRequest
	{
		static readonly HttpClient client = new HttpClient();

		public string text;

		public WebRequest(string method, string url, Dictionary<string, string> headers, Action<WebRequest> callback)
		{
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), UnityEngine.EngineSettings.RewriteUrl(url));
			foreach (KeyValuePair<string, string> header in headers)
			{
				request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await client.SendAsync(request))
					{
						text = await response.Content.ReadAsStringAsync();
					}
				}
				catch (Exception ex)
				{
					GluonClient.Instance.LogMessage("[WebRequest] " + url + " failed: " + ex.Message, LogLevel.LOG_LEVEL_WARN);
					text = null;
				}
				callback(this);
			});
		}
	}
}
