/*
 * Exception for a cancelled asynchronous operation, with a default message.
 */
using System;

namespace Zenmetor.AsyncOperations
{
	public class AsyncOperationCancelledException : Exception
	{
		public AsyncOperationCancelledException(string message) : base(message) {}
		public AsyncOperationCancelledException() : base("AsyncOperation was cancelled") {}
	}
}
