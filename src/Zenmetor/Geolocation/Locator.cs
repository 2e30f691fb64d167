/*
 * Asks the geolocation service where the device is (from its IP); the answer is kept for the
 * analytics events that follow.
 */
using System.Collections;
using UnityEngine;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.Utils;

namespace Zenmetor.Geolocation
{
	public class Locator
	{
		/// <summary>The last answer of the service (its JSON fields), or null.</summary>
		public static Hashtable Location { get; private set; }

		private string _url;

		public Locator(string url)
		{
			_url = url;
		}

		public void Start()
		{
			new CoroutineStarter().StartCoroutine(DoLocate());
		}

		private IEnumerator DoLocate()
		{
			WWW www = new WWW(_url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
				Location = EW3Json.jsonDecode(www.text) as Hashtable;
		}
	}
}
