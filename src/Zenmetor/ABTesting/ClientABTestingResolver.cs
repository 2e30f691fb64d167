/*
 * Resolves the A/B test on the client from the test file on the content host, tried at each URL in
 * turn:
 *   <ABTesting><Variant id="A" weight="50"><Param key="GLUON_CGSID" value="..."/></Variant>...</ABTesting>
 * The device's random id (0-99) picks a variant by the share of the weights. When no file can be
 * read, the last committed resolution holds, else the defaults.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.Utils;

namespace Zenmetor.ABTesting
{
	public class ClientABTestingResolver : IABTestingResolver
	{
		private Dictionary<string, string> _defaults;
		private string[] _urls;

		public ClientABTestingResolver(Dictionary<string, string> defaults, string[] urls)
		{
			_defaults = defaults;
			_urls = urls;
		}

		public ABTestingResolution Resolve()
		{
			ABTestingResolution resolution = new ABTestingResolution(_defaults);
			new CoroutineStarter().StartCoroutine(DoResolve(resolution));
			return resolution;
		}

		private IEnumerator DoResolve(ABTestingResolution resolution)
		{
			foreach (string url in _urls)
			{
				WWW www = new WWW(url);
				yield return www;
				if (string.IsNullOrEmpty(www.error) && Apply(www.text, resolution.Data))
				{
					resolution.Ready = true;
					yield break;
				}
			}
			Hashtable committed = EW3Json.jsonDecode(PlayerPrefs.GetString(ABTestingResolution.CommittedKey, "")) as Hashtable;
			if (committed != null)
				foreach (DictionaryEntry e in committed)
					resolution.Data[(string)e.Key] = e.Value as string;
			resolution.Ready = true;
		}

		private static bool Apply(string xml, Dictionary<string, string> data)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException)
			{
				return false;
			}
			XmlNodeList variants = doc.DocumentElement.SelectNodes("Variant");
			int total = 0;
			foreach (XmlElement v in variants)
				total += int.Parse(v.GetAttribute("weight"));
			int point = ABTesting.parameters[ABTesting.RandomIdKey] * total / 100;
			foreach (XmlElement v in variants)
			{
				point -= int.Parse(v.GetAttribute("weight"));
				if (point >= 0)
					continue;
				data["VariantId"] = v.GetAttribute("id");
				foreach (XmlElement p in v.SelectNodes("Param"))
					data[p.GetAttribute("key")] = p.GetAttribute("value");
				break;
			}
			return true;
		}
	}
}
