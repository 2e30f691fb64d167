/*
 * Declares async operation contracts: a base with a completion flag, cancellation, a captured
 * exception and an enumerator. The base is extended with progress, a result, or both. Two further
 * contracts cover main-thread callbacks and coroutine starting.
 */
namespace Zenmetor.AsyncOperations
{
    public interface IAsyncOperation
    {
        bool isFinished { get; }

        void Cancel();

        /// <summary>
        /// The returned enumerator can be handed to ICoroutineStarter.StartCoroutine, and this
        /// method alone makes foreach over an operation compile.
        /// </summary>
        System.Collections.IEnumerator GetEnumerator();

        System.Exception exception { get; }
    }

    public interface IAsyncAction<OperationProgress> : IAsyncOperation
    {
        OperationProgress progress { get; }
    }

    public interface IAsyncFunc<OperationResult> : IAsyncOperation
    {
        OperationResult result { get; }
    }

    public interface IAsyncFunc<OperationProgress, OperationResult> : IAsyncOperation
    {
        OperationProgress progress { get; }

        OperationResult result { get; }
    }

    public interface IMainThreadCallbackPump
    {
        void CallOnMainThread(System.Action callback);
    }
}

namespace Zenmetor.AsyncOperations.Coroutines
{
    public interface ICoroutineStarter
    {
        object StartCoroutine(System.Collections.IEnumerator enumerator);
    }
}
