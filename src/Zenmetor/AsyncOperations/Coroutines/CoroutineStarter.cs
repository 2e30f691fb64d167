/*
 * Runs coroutines on one static host created on first use, kept across scene loads and disabled;
 * its coroutines still run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations.Coroutines.Internals;

namespace Zenmetor.AsyncOperations.Coroutines
{
	public class CoroutineStarter : ICoroutineStarter
	{
		private static CoroutineHost _host;
		private static string hostName = "_Zenmetor.Coroutines.CoroutineStarter";
		
		private static CoroutineHost host
		{
			get
			{
				// Unity's null check is also true for a destroyed host, so a destroyed host is
				// replaced with a new one.
				if (_host == null)
				{
					GameObject hostGo = new GameObject(hostName);
					GameObject.DontDestroyOnLoad(hostGo);
					_host = hostGo.AddComponent<CoroutineHost>();
					_host.enabled = false;
					_host.useGUILayout = false;
				}
				return _host;
			}
		}
		
		public object StartCoroutine(IEnumerator enumerator)
		{
			return host.StartCoroutine(enumerator);
		}
	}
}
