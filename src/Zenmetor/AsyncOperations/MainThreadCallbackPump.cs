/*
 * Lets any thread queue callbacks to run on the thread that built the pump. A coroutine started in
 * the constructor empties the locked queue into a second list once per frame, then runs each
 * callback and swallows its exceptions. Calls made on the main thread run at once and are never
 * queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AsyncOperations
{
    public class MainThreadCallbackPump : IMainThreadCallbackPump
	{
		private Thread _mainThread;
		private IList<Action> _callbacks = new List<Action>();
		private IList<Action> _callbacksInProgress = new List<Action>();
		
		public MainThreadCallbackPump(ICoroutineStarter host)
		{
			_mainThread = Thread.CurrentThread;
			host.StartCoroutine(CallbackPump());
		}
		
		private IEnumerator CallbackPump()
		{
			while(true)
			{
				lock(_callbacks)
				{
					for(int i = 0; i < _callbacks.Count; ++i)
					{
						_callbacksInProgress.Add(_callbacks[i]);
					}
					
					_callbacks.Clear();
				}
				
				// Callbacks run outside the lock, so a slow callback never blocks other threads
				// from queueing.
				for(int i = 0; i < _callbacksInProgress.Count; ++i)
				{
					try
					{
						_callbacksInProgress[i]();
					}
					catch (Exception e)
					{
						// Don't bubble up exceptions in callbacks
					}
				}

				_callbacksInProgress.Clear();
				yield return null;
			}
		}
		
		public void CallOnMainThread(Action callback)
		{
			if(_mainThread == Thread.CurrentThread)
			{
				callback();
			}
			else
			{
				lock(_callbacks)
				{	
					if(callback != null)
					{
						_callbacks.Add(callback);
					}
				}
			}
		}
	}
}
